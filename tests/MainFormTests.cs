/*
 * Drives MainForm through its controls and public methods to check opening and saving projects,
 * editing the pair list, sync runs, loop runs, settings and log files. Every test that shows a
 * MainForm first creates an AppFolder, so each form starts from an empty config beside the
 * program, and the config and Log folder are removed when the test ends. Show, AddPair and Log
 * wrap three steps the tests repeat: showing a form, adding a pair through btnAdd and the editor
 * boxes, and reading the log list. Temporary folders and files come from Disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Torrinex.AF.IO.File;
using Torrinex.FileSyncer;
using Torrinex.FileSyncer.Entity;
using Torrinex.FileSyncer.Forms;
using Xunit;

namespace Torrinex.Tests
{
    /// <summary>
    /// A fresh FileSyncer.cfg beside the running program, removed with its Log folder afterwards.
    /// </summary>
    internal sealed class AppFolder : IDisposable
    {
        /// <summary>
        /// Path of the config that MainForm and Configs read in these tests; it is written with an
        /// empty root element, so no key is set when a form starts.
        /// </summary>
        public readonly string Cfg = Application.StartupPath + "/FileSyncer.cfg";
        /// <summary>
        /// Folder that runs with SaveLog on write numbered log files into; Dispose deletes it with
        /// its contents.
        /// </summary>
        public readonly string LogDir = Application.StartupPath + "/Log/";

        public AppFolder()
        {
            // Overwrites any existing config so a setting left by an earlier test, such as
            // LoadLastProj, cannot reach the next form.
            File.WriteAllText(Cfg, "<root></root>");
        }

        public string Get(string key)
        {
            // Reads one key back through ConfigFile, so assertions compare stored strings such as
            // "True" or a path.
            return ConfigFile.GetConfig(Cfg, key);
        }

        public void Dispose()
        {
            File.Delete(Cfg);
            // The Log folder exists only after a run with saving on, so it is checked for before
            // the recursive delete.
            if (Directory.Exists(LogDir))
                Directory.Delete(LogDir, true);
        }
    }

    public class MainFormTests
    {
        /// <summary>
        /// Creates and shows the form so its startup work has run before any assertion reads its
        /// state.
        /// </summary>
        static MainForm Show()
        {
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        static void AddPair(MainForm form, string name, string src, string trg)
        {
            // Clicking btnAdd first gives a new pair to edit; the text box writes that follow go
            // into that pair, as the tests later read them back from Project.ListItems.
            form.btnAdd.PerformClick();
            form.txtItemName.Text = name;
            form.txtSourcePath.Text = src;
            form.txtTargetPath.Text = trg;
        }

        static string[] Log(MainForm form)
        {
            // Log lines are held as strings in lstLog, so Cast<string> throws if any other object
            // is added.
            return form.lstLog.Items.Cast<string>().ToArray();
        }

        [Fact]
        public void StartOpensTheLastProjectOnlyWhenAsked()
        {
            using (AppFolder app = new AppFolder())
            {
                // The project is saved to a temp file and the first form is disposed, so the later
                // forms start only from the config.
                string file = Disk.NewDir() + "last.xml";
                using (MainForm first = Show())
                {
                    first.txtProjName.Text = "home";
                    AddPair(first, "docs", "/a/", "/b/");
                    first.SaveProject(file);
                }
                // With LoadLastProj unset the form starts empty, even though saving has recorded
                // the file as the last project.
                using (MainForm off = Show())
                    Assert.Empty(off.Project.ListItems);

                // Both keys are written straight into the config to check that startup reads them
                // into the menu checks, the pair list, the name box and a caption ending in the
                // project name.
                ConfigFile.SetConfig(app.Cfg, "LoadLastProj", true);
                ConfigFile.SetConfig(app.Cfg, "SaveLog", true);
                using (MainForm on = Show())
                {
                    Assert.True(on.mnuLoadLastProj.Checked);
                    Assert.True(on.mnuSaveLog.Checked);
                    Assert.Equal("docs", on.Project.ListItems[0].ItemName);
                    Assert.Equal("home", on.txtProjName.Text);
                    Assert.EndsWith("home", on.Text);
                }
            }
        }

        [Fact]
        public void NewOpenAndSaveKeepTheProjectAndTheLastFileName()
        {
            using (AppFolder app = new AppFolder())
            using (MainForm form = Show())
            {
                string dir = Disk.NewDir();
                form.txtProjName.Text = "work";
                AddPair(form, "docs", "/a/", "/b/");
                form.SaveProject(dir + "work.xml");
                // Saving records the full file path as LastProjFileName.
                Assert.Equal(dir + "work.xml", app.Get("LastProjFileName"));
                Assert.EndsWith("work", form.Text);

                // New clears both the pair list and the project name box.
                form.mnuNew.PerformClick();
                Assert.Empty(form.Project.ListItems);
                Assert.Equal("", form.txtProjName.Text);

                // A file that is not project XML is opened; the form must stay usable, so adding
                // one pair afterwards leaves exactly one item.
                File.WriteAllText(dir + "bad.xml", "not a project");
                form.OpenProject(dir + "bad.xml");
                form.btnAdd.PerformClick();
                Assert.Single(form.Project.ListItems);

                // Reopening the good file restores its pair and name and records it again as the
                // last project.
                form.OpenProject(dir + "work.xml");
                Assert.Equal("docs", form.Project.ListItems[0].ItemName);
                Assert.Equal("work", form.txtProjName.Text);
                Assert.Equal(dir + "work.xml", app.Get("LastProjFileName"));
            }
        }

        [Fact]
        public void ListAddsDeletesMovesAndFollowsCheckStates()
        {
            using (new AppFolder())
            using (MainForm form = Show())
            {
                // Empty paths are enough here, since only names, order and check states are
                // checked.
                foreach (string name in new[] { "a", "b", "c" })
                    AddPair(form, name, "", "");
                Assert.Equal(new object[] { "a", "b", "c" }, form.lstItems.Items.Cast<object>());
                // New pairs start checked.
                Assert.True(form.lstItems.GetItemChecked(2));

                // Unchecking a list row writes Unchecked into the ListItem at the same index.
                form.lstItems.SetItemChecked(1, false);
                Assert.Equal(CheckState.Unchecked, form.Project.ListItems[1].IsSyncItem);

                // Trace: b is selected at index 1; the first Up gives b,a,c, the second Up at the
                // top changes nothing, and b keeps its unchecked state as it moves. Down then
                // gives a,b,c with b at index 1, Delete removes b leaving a,c, and the selection
                // stays at index 1.
                form.lstItems.SelectedIndex = 1;
                form.btnUp.PerformClick();
                form.btnUp.PerformClick();
                Assert.Equal("bac", string.Concat(form.lstItems.Items.Cast<string>()));
                Assert.False(form.lstItems.GetItemChecked(0));
                form.btnDown.PerformClick();
                form.btnDelete.PerformClick();
                Assert.Equal("ac", string.Concat(form.Project.ListItems.Cast<ListItem>().Select(li => li.ItemName)));
                Assert.Equal(1, form.lstItems.SelectedIndex);

                // With nothing selected, Delete and Up leave both pairs in place and the editor
                // group is disabled.
                form.lstItems.SelectedIndex = -1;
                form.btnDelete.PerformClick();
                form.btnUp.PerformClick();
                Assert.Equal(2, form.Project.ListItems.Count);
                Assert.False(form.grpItem.Enabled);
            }
        }

        [Fact]
        public void EditorWritesThePairAndSaveKeepsIt()
        {
            using (new AppFolder())
            using (MainForm form = Show())
            {
                string file = Disk.NewDir() + "p.xml";
                // The editor controls are changed right after the pair is added, so they apply to
                // it; a save and reopen then shows each value in both the ListItem and the
                // controls. ChangeAllow is never set, so it is expected to default to true.
                AddPair(form, "photos", "/src/", "/trg/");
                form.chkCreateAllow.Checked = false;
                form.chkDeleteAllow.Checked = true;
                // Index 2 becomes SyncType 2, the value SyncerTests uses for the date-range copy.
                form.cmbSyncType.SelectedIndex = 2;
                form.dtpSDate.Value = new DateTime(2021, 3, 1);
                form.dtpEDate.Value = new DateTime(2021, 3, 31);
                form.chkEDateToday.Checked = true;
                form.SaveProject(file);
                form.OpenProject(file);

                ListItem li = form.Project.ListItems[0];
                Assert.Equal("photos", (string)form.lstItems.Items[0]);
                Assert.Equal("/src/", li.SourcePath);
                Assert.Equal("/trg/", form.txtTargetPath.Text);
                Assert.False(li.CreateAllow);
                Assert.True(li.ChangeAllow && li.DeleteAllow && li.SyncEDateToday);
                Assert.Equal(2, li.SyncType);
                Assert.Equal(new DateTime(2021, 3, 1), li.SyncSDate);
                Assert.Equal(new DateTime(2021, 3, 31), form.dtpEDate.Value);
            }
        }

        [Fact]
        public void RunCopiesShowsCountersAndLogsAFailedRun()
        {
            using (new AppFolder())
            using (MainForm form = Show())
            {
                string src = Disk.NewDir(), trg = Disk.NewDir();
                Disk.Write(src + "a.txt", "a", DateTime.Now);
                AddPair(form, "p", src, trg);

                form.btnRun.PerformClick();

                Assert.Equal("a", File.ReadAllText(trg + "a.txt"));
                // The counters label and the log show one copy, with source and target paths
                // separated by a tab.
                Assert.Contains("SYR 1", form.lblCounters.Text);
                Assert.Contains("파일 복사 : " + src + "a.txt\t" + trg + "a.txt", Log(form));

                // Pointing the pair at a folder that does not exist makes the run fail; the
                // failure is logged with the path and Run is enabled again.
                form.txtSourcePath.Text = src + "missing/";
                form.btnRun.PerformClick();
                Assert.Contains(Log(form), line => line.Contains("missing"));
                Assert.True(form.btnRun.Enabled);

                form.txtSourcePath.Text = src;
                form.btnRun.PerformClick();
                // Each of the three runs, the failed one included, adds one end line to the log.
                Assert.Equal(3, Log(form).Count(line => line == "싱크 종료"));
            }
        }

        [Fact]
        public void LoopRunRepeatsUntilStop()
        {
            using (new AppFolder())
            using (MainForm form = Show())
            {
                AddPair(form, "p", Disk.NewDir(), Disk.NewDir());
                // With loop run on, the Run click keeps going until Stop, so the test only
                // finishes if this timer's Tick fires while the click is still running.
                form.mnuLoopRun.PerformClick();
                bool runDisabled = false;
                Timer timer = new Timer { Interval = 500 };
                timer.Tick += (s, e) =>
                {
                    // The timer is stopped first so Tick cannot fire again; it records whether Run
                    // was disabled mid-loop and then clicks Stop.
                    timer.Stop();
                    runDisabled = !form.btnRun.Enabled;
                    form.btnStop.PerformClick();
                };
                timer.Start();

                form.btnRun.PerformClick();

                Assert.True(runDisabled);
                Assert.True(form.btnRun.Enabled);
                // More than one end line shows the loop went round at least twice before Stop took
                // effect.
                Assert.True(Log(form).Count(line => line == "싱크 종료") > 1);
            }
        }

        [Fact]
        public void SettingsAreSavedWhenSetAndWhenTheWindowCloses()
        {
            using (AppFolder app = new AppFolder())
            {
                // No using block here, because closing the form is part of what is tested.
                MainForm form = Show();
                form.mnuLoadLastProj.PerformClick();
                Assert.Equal("True", app.Get("LoadLastProj"));
                // The config is reset after the click, so the values read afterwards come from
                // closing the form: it writes LoadLastProj as True and SaveLog as False.
                File.WriteAllText(app.Cfg, "<root></root>");
                form.Close();
                Assert.Equal("True", app.Get("LoadLastProj"));
                Assert.Equal("False", app.Get("SaveLog"));
            }
        }

        [Fact]
        public void SaveLogWritesEachRunToTheNextNumberedFile()
        {
            using (AppFolder app = new AppFolder())
            using (MainForm form = Show())
            {
                AddPair(form, "p", Disk.NewDir(), Disk.NewDir());
                // With SaveLog on, the log list after the first run matches 1.log line for line,
                // the second run goes to 2.log, and LastCnt holds the last number used.
                form.mnuSaveLog.PerformClick();
                form.btnRun.PerformClick();
                string[] firstRun = Log(form);
                form.btnRun.PerformClick();

                Assert.Equal(firstRun, File.ReadAllLines(app.LogDir + "1.log"));
                Assert.Contains("싱크 종료", File.ReadAllLines(app.LogDir + "2.log"));
                Assert.Equal("2", app.Get("LastCnt"));
            }
        }

        [Fact]
        public void ConfigsKeepLastCntAndLastProjFileName()
        {
            using (new AppFolder())
            {
                // A config with no stored project gives an empty LastProjFileName.
                Configs configs = new Configs();
                Assert.Equal("", configs.LastProjFileName);
                // LastCnt starts at 0 here, so adding 4 stores 4; SaveConfig writes both values,
                // and a new Configs reads them back.
                configs.SetLastCnt(configs.GetLastCnt() + 4);
                configs.SaveConfigLastProjFileName("/p.xml");
                configs.SaveConfig();

                Configs again = new Configs();
                Assert.Equal(4, again.LastCnt);
                Assert.Equal("/p.xml", again.LastProjFileName);
            }
        }

        [Fact]
        public void VisualizerCaptionIsTheObjectText()
        {
            // The visualizer call returns only after its dialog closes, so a timer takes the
            // newest open form, keeps its caption and closes it.
            string caption = null;
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                Form dialog = Application.OpenForms[Application.OpenForms.Count - 1];
                caption = dialog.Text;
                dialog.Close();
            };
            timer.Start();

            Visualizer1.TestShowVisualizer(new Uri("http://localhost/pair"));

            Assert.Equal("http://localhost/pair", caption);
        }
    }
}
