/*
 * Keeps the program's settings in memory and moves them to and from a ConfigFile at FileSyncer.cfg
 * in the application's startup folder. The constructor opens that file and calls LoadConfig to
 * fill every cached field. The property setters change only the cached values. SaveConfig writes
 * four of the five keys back. LastProjFileName is written only by SaveConfigLastProjFileName.
 * SetLastCnt and GetLastCnt move the count to or from the ConfigFile on their own, without
 * touching the other keys.
 */
using System.Windows.Forms;
using Torrinex.AF.IO.File;
using Torrinex.AF.IO.Dir;

namespace Torrinex.FileSyncer
{
    class Configs
    {
        //プログラムの設定ファイル
        public string ConfigFilePath = Application.StartupPath + "\\FileSyncer.cfg";
        //ConfigFile
        ConfigFile cfg;

        #region 読みだした項目
        //最後に開いたプロジェクトを開く
        private bool _LoadLastProj = false;
        /// <summary>
        /// 最後に開いたプロジェクトを開くか
        /// </summary>
        public bool LoadLastProj
        {
            get { return _LoadLastProj; }
            // Changes only the cached value; the ConfigFile gets it only when SaveConfig runs.
            set { _LoadLastProj = value; }
        }
        //ログの保存
        private bool _SaveLog = false;
        public bool SaveLog
        {
            get { return _SaveLog; }
            set { _SaveLog = value; }
        }
        //最後に使用したプロジェクトファイル
        private string _LastProjFileName = "";
        public string LastProjFileName
        {
            get { return _LastProjFileName; }
            // SaveConfig does not write this key, so a path set here is kept only after
            // SaveConfigLastProjFileName is called.
            set { _LastProjFileName = value; }
        }
        //ループ実行
        private bool _LoopRun = false;
        public bool LoopRun
        {
            get { return _LoopRun; }
            set { _LoopRun = value; }
        }
        //ファイルログの最終番数
        private int _LastCnt = 0;
        public int LastCnt
        {
            get { return _LastCnt; }
            // Unlike SetLastCnt, this does not reach the ConfigFile, and a later GetLastCnt
            // replaces it with the stored count.
            set { _LastCnt = value; }
        }
        #endregion

        #region Constructor
        public Configs()
        {
            // cfg has to exist before LoadConfig runs, because every read in LoadConfig goes
            // through it.
            cfg = new ConfigFile(ConfigFilePath);
            LoadConfig();
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// プログラムの設定ファイルを読み込む
        /// </summary>
        public void LoadConfig()
        {
            //プログラムの設定
            _LoadLastProj = cfg.GetConfig("LoadLastProj", false);
            // This is the only key read without a default argument.
            _LastProjFileName = cfg.GetConfig("LastProjFileName");
            _LoopRun = cfg.GetConfig("LoopRun", false);
            _SaveLog = cfg.GetConfig("SaveLog", false);
            _LastCnt = cfg.GetConfig("LastCnt", 0);
        }
        /// <summary>
        /// プログラムの設定ファイルを書き出す。
        /// </summary>
        public void SaveConfig()
        {
            //プログラムの設定
            cfg.SetConfig("LoadLastProj", _LoadLastProj);
            cfg.SetConfig("LoopRun", _LoopRun);
            cfg.SetConfig("SaveLog", _SaveLog);
            // LastProjFileName is left out here; it has its own save methods.
            cfg.SetConfig("LastCnt", _LastCnt);
        }
        /// <summary>
        /// プログラムの設定ファイルの「LastCnt」のみを書き出す
        /// </summary>
        /// <param name="cnt"></param>
        public void SetLastCnt(int cnt)
        {
            // Keeps the cached _LastCnt in step, so a later SaveConfig does not write the old count back.
            _LastCnt = cnt;
            cfg.SetConfig("LastCnt", cnt);
        }
        /// <summary>
        /// プログラムの設定ファイルの「LastCnt」のみを取得する
        /// </summary>
        /// <returns></returns>
        public int GetLastCnt()
        {
            // Rereads the stored count and overwrites the cache, so a value given only through the
            // LastCnt setter is lost. For example, if the file holds 5 and LastCnt was set to 9,
            // this returns 5.
            _LastCnt = cfg.GetConfig("LastCnt", 0);
            return LastCnt;
        }
        /// <summary>
        /// ファイルを設定する
        /// </summary>
        /// <param name="path">実行するファイルパス</param>
        public void SaveConfigLastProjFileName(string path)
        {
            _LastProjFileName = path;
            // Stores the path in the cache first, so the overload below writes the new value.
            SaveConfigLastProjFileName();
        }
        /// <summary>
        /// ファイル名を保存する。
        /// </summary>
        public void SaveConfigLastProjFileName()
        {
            cfg.SetConfig("LastProjFileName", _LastProjFileName);
        }

        #endregion
    }
}
