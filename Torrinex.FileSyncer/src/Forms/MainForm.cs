/*
 * Edits a project's list of sync pairs and runs them through a Syncer, showing the syncer's
 * messages in a log list and, when enabled, in a numbered log file. The project lives in the
 * ProjectLoder's SyncProj, and the checked list box mirrors SyncProj.ListItems row for row.
 * FillList and ShowItem copy item values into the controls while the shared _Loading flag is set.
 * WriteItem and lstItems_ItemCheck write control changes back only while that flag is clear.
 * Settings menus go straight into Configs, which is saved on each menu click and again on closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Torrinex.AF.IO.File;
using Torrinex.FileSyncer.Entity;

namespace Torrinex.FileSyncer.Forms
{
    /// <summary>
    /// メイン画面: プロジェクトの編集と同期の実行
    /// </summary>
    public class MainForm : Form
    {
        #region 要素
        //プログラムの設定
        private Configs _Configs;
        //プロジェクトのローダー
        private ProjectLoder _Loader;
        //同期処理
        private Syncer _Syncer;
        //実行中のログファイル (SaveLog が無効なら null)
        private LogWriter _LogWriter;
        //画面へ値を読み込み中か (編集イベントを書き戻さない)
        private bool _Loading = false;

        /// <summary>
        /// 選択中のアイテム (未選択なら null)
        /// </summary>
        internal ListItem SelectedItem
        {
            get
            {
                // The row index is used directly as the ListItems index, which holds because
                // FillList rebuilds the rows from ListItems in the same order; -1 means no row is
                // selected.
                int index = lstItems.SelectedIndex;
                return index < 0 ? null : _Loader.SyncProj.ListItems[index];
            }
        }

        /// <summary>
        /// 開いているプロジェクト
        /// </summary>
        internal SyncProject Project
        {
            get { return _Loader.SyncProj; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// 設定を読み込み、必要なら最後のプロジェクトを開く
        /// </summary>
        public MainForm()
        {
            // The controls must exist before the menu checks are set and before OpenProject or
            // NewProject fill them.
            InitializeComponent();

            _Configs = new Configs();
            _Loader = new ProjectLoder();
            _Syncer = new Syncer();
            // Every message event goes to AddLog, and only the search-update event refreshes the
            // counter label.
            _Syncer.OnSearchStart += AddLog;
            _Syncer.OnSearchUpdate += ShowCounters;
            _Syncer.OnSearchFinish += AddLog;
            _Syncer.OnSyncStart += AddLog;
            _Syncer.OnSyncUpdate += AddLog;
            _Syncer.OnSyncFinish += AddLog;
            _Syncer.OnSyncerError += AddLog;

            // Checks are set from the loaded settings; setting Checked in code raises no Click, so
            // mnuSetting_Click does not save here.
            mnuLoadLastProj.Checked = _Configs.LoadLastProj;
            mnuSaveLog.Checked = _Configs.SaveLog;
            mnuLoopRun.Checked = _Configs.LoopRun;

            // Falls back to an empty project when the option is off or the remembered file no
            // longer exists, so startup only reads a path that exists.
            if (_Configs.LoadLastProj && System.IO.File.Exists(_Configs.LastProjFileName))
                OpenProject(_Configs.LastProjFileName);
            else
                NewProject();
        }
        #endregion

        #region プロジェクト
        /// <summary>
        /// 空のプロジェクトを作る
        /// </summary>
        internal void NewProject()
        {
            // A fresh loader discards the current project, and EnsureItems gives it a list before
            // ShowProject counts it.
            _Loader = new ProjectLoder();
            EnsureItems();
            ShowProject();
        }

        /// <summary>
        /// プロジェクトファイルを開く
        /// </summary>
        internal void OpenProject(string path)
        {
            // On a failed read EnsureItems still supplies an empty item list when none was read,
            // so the window shows an empty project instead of failing.
            bool isLoaded = _Loader.LoadFromFile(path);
            EnsureItems();
            //読めなかったファイルは最後のプロジェクトとして覚えない
            if (isLoaded)
                _Configs.SaveConfigLastProjFileName(path);
            else
                AddLog("Cannot read project : " + path);
            ShowProject();
        }

        /// <summary>
        /// 入力されたプロジェクト名でファイルに保存する
        /// </summary>
        internal void SaveProject(string path)
        {
            // The project name is read from its text box only here, because txtProjName has no
            // change handler; the path is remembered only when the save reports success.
            if (_Loader.SaveToFile(path, txtProjName.Text))
            {
                _Configs.SaveConfigLastProjFileName(path);
            }
            // Refreshing reselects the first item, or none when the list is empty.
            ShowProject();
        }

        //読めなかったプロジェクトにも追加できるよう、空のアイテムリストを持たせる
        private void EnsureItems()
        {
            // Only a null list is replaced, and an existing list, even an empty one, is kept;
            // ShowProject and FillList read Count and enumerate ListItems, so both need it
            // non-null.
            if (_Loader.SyncProj.ListItems == null)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<SyncProject/>");
                _Loader.LoadFromXML(doc.DocumentElement);
            }
        }

        //プロジェクト名とアイテムリストを表示する
        private void ShowProject()
        {
            ProjectConfig config = _Loader.SyncProj.ProjConfig;
            // A project without ProjConfig shows an empty name, and the title then ends with the
            // bare prefix.
            txtProjName.Text = config == null ? "" : config.ProjectName;
            this.Text = "Torrinex FileSyncer - " + txtProjName.Text;
            // Selects the first item when there is one; -1 makes ShowItem disable the editor
            // group.
            FillList(_Loader.SyncProj.ListItems.Count > 0 ? 0 : -1);
        }
        #endregion

        #region アイテム操作
        /// <summary>
        /// 新しいアイテムを追加して選択する
        /// </summary>
        internal void AddItem()
        {
            // The new item is added at the end, so Count - 1 selects it: with three items, index
            // 3.
            _Loader.AddItem(new ListItem());
            FillList(_Loader.SyncProj.ListItems.Count - 1);
        }

        /// <summary>
        /// 選択中のアイテムを削除する
        /// </summary>
        internal void DeleteItem()
        {
            int index = lstItems.SelectedIndex;
            if (index < 0)
                return;
            _Loader.DeleteItem(index);
            // After a delete the same index holds the next item, and Math.Min keeps it in range:
            // deleting index 2 of three selects 1, and deleting the only item selects -1.
            FillList(Math.Min(index, _Loader.SyncProj.ListItems.Count - 1));
        }

        /// <summary>
        /// 選択中のアイテムを一つ上(up)または下へ移す
        /// </summary>
        internal void MoveItem(bool up)
        {
            int index = lstItems.SelectedIndex;
            if (index < 0)
                return;
            // The list is rebuilt only when the project reports a move, and the selection follows
            // the moved item to its new index.
            if (up ? _Loader.SyncProj.OrderUP(index) : _Loader.SyncProj.OrderDN(index))
                FillList(up ? index - 1 : index + 1);
        }

        //アイテムリストを作り直して index を選択する
        private void FillList(int index)
        {
            // _Loading is held during the rebuild so check events raised while rows are added are
            // not written back into ListItems.
            _Loading = true;
            lstItems.BeginUpdate();
            lstItems.Items.Clear();
            foreach (ListItem li in _Loader.SyncProj.ListItems)
            {
                lstItems.Items.Add(li.ItemName, li.IsSyncItem);
            }
            lstItems.EndUpdate();
            // _Loading is cleared before the selection changes because ShowItem sets and clears it
            // itself. ShowItem is also called directly, because setting an unchanged index, such
            // as -1 on a cleared list, raises no SelectedIndexChanged.
            _Loading = false;
            lstItems.SelectedIndex = index;
            ShowItem();
        }

        //選択中のアイテムを編集欄に表示する
        private void ShowItem()
        {
            ListItem li = SelectedItem;
            // With nothing selected the editor is disabled, since there is no item to write to.
            grpItem.Enabled = li != null;
            if (li == null)
                return;

            // Setting each control fires its change handler. With _Loading set, WriteItem returns
            // at once instead of writing half-loaded values, such as the new name with the
            // previous item's paths.
            _Loading = true;
            txtItemName.Text = li.ItemName;
            txtSourcePath.Text = li.SourcePath;
            txtTargetPath.Text = li.TargetPath;
            chkCreateAllow.Checked = li.CreateAllow;
            chkChangeAllow.Checked = li.ChangeAllow;
            chkDeleteAllow.Checked = li.DeleteAllow;
            // An out-of-range SyncType shows no selection instead of throwing: a stored 5 against
            // three entries gives -1.
            cmbSyncType.SelectedIndex = li.SyncType >= 0 && li.SyncType < cmbSyncType.Items.Count ? li.SyncType : -1;
            dtpSDate.Value = li.SyncSDate;
            dtpEDate.Value = li.SyncEDate;
            chkEDateToday.Checked = li.SyncEDateToday;
            _Loading = false;
        }

        //編集欄の値を選択中のアイテムへ書き戻す
        private void WriteItem(object sender, EventArgs e)
        {
            // Every editor control shares this handler, so each change writes back all fields, not
            // only the one that changed.
            ListItem li = SelectedItem;
            if (_Loading || li == null)
                return;

            li.ItemName = txtItemName.Text;
            li.SourcePath = txtSourcePath.Text;
            li.TargetPath = txtTargetPath.Text;
            li.CreateAllow = chkCreateAllow.Checked;
            li.ChangeAllow = chkChangeAllow.Checked;
            li.DeleteAllow = chkDeleteAllow.Checked;
            // -1 means nothing is chosen, and keeping the stored SyncType preserves a value that
            // ShowItem could not show.
            if (cmbSyncType.SelectedIndex >= 0)
                li.SyncType = cmbSyncType.SelectedIndex;
            li.SyncSDate = dtpSDate.Value;
            li.SyncEDate = dtpEDate.Value;
            li.SyncEDateToday = chkEDateToday.Checked;

            // The row text is replaced only when the name differs. Replacing the row object can
            // reset its check, so IsSyncItem is applied again while _Loading stops
            // lstItems_ItemCheck from storing it a second time.
            if (!li.ItemName.Equals(lstItems.SelectedItem))
            {
                _Loading = true;
                lstItems.Items[lstItems.SelectedIndex] = li.ItemName;
                lstItems.SetItemCheckState(lstItems.SelectedIndex, li.IsSyncItem);
                _Loading = false;
            }
        }

        private void lstItems_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // e.NewValue is the state about to be applied; rebuilds skip this through _Loading so
            // the list's own updates are not stored.
            if (!_Loading)
                _Loader.SyncProj.ListItems[e.Index].IsSyncItem = e.NewValue;
        }
        #endregion

        #region 同期
        /// <summary>
        /// 同期を実行する。LoopRun が有効なら Stop まで繰り返す
        /// </summary>
        internal void RunProject()
        {
            // Returns at once while a run is in progress, so a second Run click starts nothing.
            if (_Syncer.IsWorking)
                return;
            // Run is disabled and Stop enabled during the run; both are restored afterwards, also
            // after an exception.
            btnRun.Enabled = false;
            btnStop.Enabled = true;
            OpenLog();
            try
            {
                // Each pass syncs the whole item list. With LoopRun on, the loop repeats while the
                // syncer still reports working, and LoopRun is read again before each repeat.
                do
                {
                    _Syncer.RunSync(_Loader.SyncProj.ListItems, _Configs.LoopRun);
                    ShowCounters();
                } while (_Configs.LoopRun && _Syncer.IsWorking);
                _Syncer.StopProcess();
            }
            catch (Exception ex)
            {
                // A failure is logged and the syncer reset, and the buttons are still restored
                // below.
                AddLog(ex.Message);
                _Syncer.ReSet();
            }
            // Dropping the writer keeps later messages, such as a failed project open, out of this
            // run's log file.
            _LogWriter = null;
            btnRun.Enabled = true;
            btnStop.Enabled = false;
        }

        //SaveLog が有効なら、Log フォルダに次の番号のログファイルを用意する
        private void OpenLog()
        {
            // Cleared first so a run with SaveLog off writes to no earlier run's file.
            _LogWriter = null;
            if (!_Configs.SaveLog)
                return;
            // The counter is raised and stored before the file is named, so each run gets the next
            // number: a stored 41 gives Log\42.log under the startup folder.
            int cnt = _Configs.GetLastCnt() + 1;
            _Configs.SetLastCnt(cnt);
            _LogWriter = new LogWriter(Application.StartupPath + "\\Log\\" + cnt + ".log");
        }

        //ログを画面とログファイルに出す
        private void AddLog(string msg)
        {
            lstLog.Items.Add(msg);
            // Setting TopIndex to the last row keeps the newest message in view.
            lstLog.TopIndex = lstLog.Items.Count - 1;
            if (_LogWriter != null)
                _LogWriter.WriteLog(msg);
        }

        //カウンターを表示する
        private void ShowCounters()
        {
            // Shows the seven syncer counters under their short labels, with a bar between the
            // first four and the last three.
            lblCounters.Text = string.Format("SET {0}  SEN {1}  SEU {2}  SED {3}  |  SYT {4}  SYR {5}  SYE {6}",
                _Syncer.CntSET, _Syncer.CntSEN, _Syncer.CntSEU, _Syncer.CntSED, _Syncer.CntSYT, _Syncer.CntSYR, _Syncer.CntSYE);
        }
        #endregion

        #region 設定
        private void mnuSetting_Click(object sender, EventArgs e)
        {
            // The three settings menus share this handler, so every click copies all their checks
            // into Configs and saves them together.
            _Configs.LoadLastProj = mnuLoadLastProj.Checked;
            _Configs.SaveLog = mnuSaveLog.Checked;
            _Configs.LoopRun = mnuLoopRun.Checked;
            _Configs.SaveConfig();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Stops any sync and saves the settings before the base method raises FormClosing.
            _Syncer.StopProcess();
            _Configs.SaveConfig();
            base.OnFormClosing(e);
        }
        #endregion

        #region ダイアログ
        private void mnuOpen_Click(object sender, EventArgs e)
        {
            // using disposes the dialog after it closes; the project opens only on OK.
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = ProjectFilter;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    OpenProject(dlg.FileName);
            }
        }

        private void mnuSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = ProjectFilter;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    SaveProject(dlg.FileName);
            }
        }

        /// <summary>
        /// Two filter pairs, project XML first, which is the dialogs' initial choice, then all
        /// files.
        /// </summary>
        private const string ProjectFilter = "Sync project (*.xml)|*.xml|All files (*.*)|*.*";
        #endregion

        #region Controls
        internal MenuStrip mnuMain;
        internal ToolStripMenuItem mnuNew, mnuOpen, mnuSave, mnuLoadLastProj, mnuSaveLog, mnuLoopRun;
        internal TextBox txtProjName, txtItemName, txtSourcePath, txtTargetPath;
        internal CheckedListBox lstItems;
        internal Button btnAdd, btnDelete, btnUp, btnDown, btnRun, btnStop;
        internal GroupBox grpItem;
        internal CheckBox chkCreateAllow, chkChangeAllow, chkDeleteAllow, chkEDateToday;
        internal ComboBox cmbSyncType;
        internal DateTimePicker dtpSDate, dtpEDate;
        internal Label lblCounters;
        internal ListBox lstLog;

        /// <summary>
        /// Builds every control in code. Through the helpers, the editors inside grpItem are wired
        /// to WriteItem; the list's selection is wired to ShowItem and its checks to
        /// lstItems_ItemCheck.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            //メニュー
            mnuNew = new ToolStripMenuItem("&New", null, (s, e) => NewProject()) { Name = "mnuNew" };
            mnuOpen = new ToolStripMenuItem("&Open...", null, mnuOpen_Click) { Name = "mnuOpen" };
            mnuSave = new ToolStripMenuItem("&Save...", null, mnuSave_Click) { Name = "mnuSave" };
            mnuLoadLastProj = NewSetting("mnuLoadLastProj", "Open last project at start");
            mnuSaveLog = NewSetting("mnuSaveLog", "Save log");
            mnuLoopRun = NewSetting("mnuLoopRun", "Loop run");
            mnuMain = new MenuStrip { Name = "mnuMain" };
            mnuMain.Items.Add(new ToolStripMenuItem("&File", null, mnuNew, mnuOpen, mnuSave) { Name = "mnuFile" });
            mnuMain.Items.Add(new ToolStripMenuItem("S&ettings", null, mnuLoadLastProj, mnuSaveLog, mnuLoopRun) { Name = "mnuSettings" });

            //プロジェクトとアイテムリスト
            NewLabel(this, "Project name", 8, 36);
            txtProjName = NewTextBox(this, "txtProjName", 100, 32, 300);
            lstItems = new CheckedListBox { Name = "lstItems", Location = new Point(8, 64), Size = new Size(240, 304), IntegralHeight = false };
            lstItems.SelectedIndexChanged += (s, e) => ShowItem();
            lstItems.ItemCheck += lstItems_ItemCheck;
            this.Controls.Add(lstItems);
            btnAdd = NewButton("btnAdd", "Add", 8, 374, (s, e) => AddItem());
            btnDelete = NewButton("btnDelete", "Delete", 68, 374, (s, e) => DeleteItem());
            btnUp = NewButton("btnUp", "Up", 128, 374, (s, e) => MoveItem(true));
            btnDown = NewButton("btnDown", "Down", 188, 374, (s, e) => MoveItem(false));

            //アイテムの編集欄
            grpItem = new GroupBox { Name = "grpItem", Text = "Sync pair", Location = new Point(260, 60), Size = new Size(492, 310) };
            this.Controls.Add(grpItem);
            NewLabel(grpItem, "Name", 10, 26);
            txtItemName = NewTextBox(grpItem, "txtItemName", 110, 22, 370);
            NewLabel(grpItem, "Source folder", 10, 56);
            txtSourcePath = NewTextBox(grpItem, "txtSourcePath", 110, 52, 370);
            NewLabel(grpItem, "Target folder", 10, 86);
            txtTargetPath = NewTextBox(grpItem, "txtTargetPath", 110, 82, 370);
            chkCreateAllow = NewCheckBox(grpItem, "chkCreateAllow", "Create", 110, 112);
            chkChangeAllow = NewCheckBox(grpItem, "chkChangeAllow", "Change", 210, 112);
            chkDeleteAllow = NewCheckBox(grpItem, "chkDeleteAllow", "Delete", 310, 112);
            NewLabel(grpItem, "Sync type", 10, 148);
            cmbSyncType = new ComboBox { Name = "cmbSyncType", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 144), Size = new Size(250, 24) };
            cmbSyncType.Items.AddRange(new object[] { "0: Add only", "1: Add and delete", "2: Copy files written in the date range" });
            cmbSyncType.SelectedIndexChanged += WriteItem;
            grpItem.Controls.Add(cmbSyncType);
            NewLabel(grpItem, "Start date", 10, 182);
            dtpSDate = NewDatePicker("dtpSDate", 178);
            NewLabel(grpItem, "End date", 10, 212);
            dtpEDate = NewDatePicker("dtpEDate", 208);
            chkEDateToday = NewCheckBox(grpItem, "chkEDateToday", "End is today", 110, 240);

            //実行とログ
            btnRun = NewButton("btnRun", "Run", 8, 410, (s, e) => RunProject());
            btnStop = NewButton("btnStop", "Stop", 68, 410, (s, e) => _Syncer.StopProcess());
            btnStop.Enabled = false;
            lblCounters = NewLabel(this, "", 136, 416);
            lblCounters.Name = "lblCounters";
            lstLog = new ListBox { Name = "lstLog", Location = new Point(8, 444), Size = new Size(744, 140), IntegralHeight = false, HorizontalScrollbar = true };
            this.Controls.Add(lstLog);

            this.Controls.Add(mnuMain);
            this.MainMenuStrip = mnuMain;
            this.Name = "MainForm";
            this.ClientSize = new Size(760, 592);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ToolStripMenuItem NewSetting(string name, string text)
        {
            // CheckOnClick lets a click flip the check, and mnuSetting_Click then saves the
            // states.
            ToolStripMenuItem item = new ToolStripMenuItem(text) { Name = name, CheckOnClick = true };
            item.Click += mnuSetting_Click;
            return item;
        }

        private Label NewLabel(Control parent, string text, int x, int y)
        {
            Label label = new Label { Text = text, Location = new Point(x, y), AutoSize = true };
            parent.Controls.Add(label);
            return label;
        }

        private TextBox NewTextBox(Control parent, string name, int x, int y, int width)
        {
            TextBox box = new TextBox { Name = name, Location = new Point(x, y), Width = width };
            // Only text boxes inside the editor group write back to the item.
            if (parent == grpItem)
                box.TextChanged += WriteItem;
            parent.Controls.Add(box);
            return box;
        }

        private CheckBox NewCheckBox(Control parent, string name, string text, int x, int y)
        {
            CheckBox box = new CheckBox { Name = name, Text = text, Location = new Point(x, y), AutoSize = true };
            box.CheckedChanged += WriteItem;
            parent.Controls.Add(box);
            return box;
        }

        private DateTimePicker NewDatePicker(string name, int y)
        {
            DateTimePicker picker = new DateTimePicker { Name = name, Location = new Point(110, y), Width = 250, Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm" };
            picker.ValueChanged += WriteItem;
            grpItem.Controls.Add(picker);
            return picker;
        }

        private Button NewButton(string name, string text, int x, int y, EventHandler click)
        {
            Button button = new Button { Name = name, Text = text, Location = new Point(x, y), Size = new Size(56, 26) };
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }
        #endregion
    }
}
