/*
 * Plans and then carries out a one-way sync from source folders to target folders. GetSyncList
 * walks every checked ListItem and fills checkList with SyncItem steps (create folder, copy file,
 * delete folder, delete file), counting what it saw. syncProcess then runs those steps in list
 * order and counts successes and failures; RunSync chains the two. The _IsWorking flag is shared
 * by every loop: RunSync sets it, StopProcess clears it, and each scan and run step checks it to
 * end early. Progress and errors go out through events, each followed by Application.DoEvents.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Torrinex.FileSyncer.Entity;

namespace Torrinex.FileSyncer
{
    /// <summary>
    /// 파일, 디렉토리 워커를 총괄 컨트롤함
    /// </summary>
    internal class Syncer
    {
        #region Delegate
        /// <summary>
        /// 메세지가 있는 품명 Event 대리자
        /// </summary>
        /// <param name="msg">응용 메세지</param>
        public delegate void StateMsgEvent(string msg);
        /// <summary>
        /// 품명 Event 대리자
        /// </summary>
        public delegate void StateEvent();
        #endregion

        #region Events
        #region Search
        /// <summary>
        /// Private backing delegates behind the public add/remove accessors below, so only this
        /// class can raise them, through the protected raisers further down.
        /// </summary>
        private event StateMsgEvent OnSearchStartEvent;    //디렉토리가 스캔 될 때 발생하는 이벤트
        private event StateEvent OnSearchUpdateEvent;      //디렉토리가 스캔 될 때 발생하는 이벤트
        private event StateMsgEvent OnSearchFinishEvent;    //디렉토리가 스캔 될 때 발생하는 이벤트

        public event StateMsgEvent OnSearchStart
        {
            add { OnSearchStartEvent += value; }
            remove { OnSearchStartEvent -= value; }
        }
        public event StateEvent OnSearchUpdate
        {
            add { OnSearchUpdateEvent += value; }
            remove { OnSearchUpdateEvent -= value; }
        }
        public event StateMsgEvent OnSearchFinish
        {
            add { OnSearchFinishEvent += value; }
            remove { OnSearchFinishEvent -= value; }
        }
        #endregion

        #region Sync
        private event StateMsgEvent OnSyncStartEvent;      //싱크 될 때 발생하는 이벤트
        private event StateMsgEvent OnSyncUpdateEvent;     //싱크 될 때 발생하는 이벤트
        private event StateMsgEvent OnSyncFinishEvent;     //싱크 될 때 발생하는 이벤트
        /// <summary>
        /// Carries the exception message whenever a folder listing, copy, delete or folder creation
        /// throws.
        /// </summary>
        private event StateMsgEvent OnSyncerErrorEvent;     //싱크 될 때 발생하는 에러메세지

        public event StateMsgEvent OnSyncStart
        {
            add { OnSyncStartEvent += value; }
            remove { OnSyncStartEvent -= value; }
        }
        public event StateMsgEvent OnSyncUpdate
        {
            add { OnSyncUpdateEvent += value; }
            remove { OnSyncUpdateEvent -= value; }
        }
        public event StateMsgEvent OnSyncFinish
        {
            add { OnSyncFinishEvent += value; }
            remove { OnSyncFinishEvent -= value; }
        }
        public event StateMsgEvent OnSyncerError
        {
            add { OnSyncerErrorEvent += value; }
            remove { OnSyncerErrorEvent -= value; }
        }
        #endregion
        #endregion

        #region Methods
        #region Search, Sync
        /// <summary>
        /// Each raiser does nothing when no handler is attached. Otherwise it calls the handlers
        /// and then Application.DoEvents, which processes pending window messages so a form can
        /// repaint and react to input (for example a call to StopProcess) while the work runs on
        /// the UI thread.
        /// </summary>
        protected void SearchStart()
        {
            if (this.OnSearchStartEvent != null)
            {
                this.OnSearchStartEvent("검색 시작");
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Raised with no text after each subfolder and after each folder's walk, so a handler can
        /// refresh the public counters.
        /// </summary>
        protected void SearchUpdate()
        {
            if (this.OnSearchUpdateEvent != null)
            {
                this.OnSearchUpdateEvent();
                Application.DoEvents();
            }
        }
        protected void SearchFinish()
        {
            if (this.OnSearchFinishEvent != null)
            {
                this.OnSearchFinishEvent("검색 종료");
                Application.DoEvents();
            }
        }
        protected void SyncStart()
        {
            if (this.OnSyncStartEvent != null)
            {
                this.OnSyncStartEvent("싱크 시작");
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Raised once per executed plan step with the message built in syncProcess.
        /// </summary>
        protected void SyncUpdate(string msg)
        {
            if (this.OnSyncUpdateEvent != null)
            {
                this.OnSyncUpdateEvent(msg);
                Application.DoEvents();
            }
        }
        protected void SyncFinish()
        {
            if (this.OnSyncFinishEvent != null)
            {
                this.OnSyncFinishEvent("싱크 종료");
                Application.DoEvents();
            }
        }
        protected void SyncerError(string msg)
        {
            if (this.OnSyncerErrorEvent != null)
            {
                this.OnSyncerErrorEvent(msg);
                Application.DoEvents();
            }
        }
        #endregion

        #region    Constructor
        public Syncer()
        {
        }
        #endregion

        /// <summary>
        /// Indexed by syncProcess: entry 1 for failed deletes, entry 2 for failed copies and failed
        /// folder creation.
        /// </summary>
        private string[] _ErrorMsg = { "정상적으로 완료하였습니다.", "삭제 작업을 실패하였습니다.", "복사 작업을 실패하였습니다." };

        /// <summary>
        /// 작업중여부
        /// </summary>
        private bool _IsWorking = false;

        /// <summary>
        /// 현재의 작업중여부를 측정함
        /// </summary>
        public bool IsWorking
        {
            get { return _IsWorking; }
        }

        /// <summary>
        /// 카운터를 리셋함
        /// </summary>
        public void ReSet()
        {
            // Clears both counter groups and the working flag; checkList keeps the last plan until
            // GetSyncList replaces it.
            this.resetSearchCount();
            this.resetSyncCount();
            _IsWorking = false;
        }

        #region    싱크동기화

        /// <summary>
        /// 싱크 작업을 수행함(확인싱크)
        /// </summary>
        /// <param name="lis"></param>
        /// <returns></returns>
        public bool RunSync(Entity.ListItemCollection lis, bool isLoop)
        {
            // Must be set before GetSyncList, since every scan method returns at once while the
            // flag is false.
            _IsWorking = true;

            // If StopProcess clears the flag during the scan, syncProcess returns without touching
            // the disk, though the steps already queued remain in checkList.
            GetSyncList(lis);
            this.syncProcess();

            // When isLoop is true the flag stays set so a repeating caller keeps running until
            // StopProcess clears it.
            if (!isLoop)
                _IsWorking = false;
            // True is returned even after a stop or failed steps; the outcome is only visible
            // through the counters and the error events.
            return true;
        }

        /// <summary>
        /// 중지처리
        /// </summary>
        public void StopProcess()
        {
            // Only clears the flag. Loops notice it at their next check, so a copy or delete
            // already under way finishes first.
            _IsWorking = false;
        }

        /// <summary>
        /// 동기화 할 목록을 갖는다.
        /// </summary>
        /// <param name="lis">어떻게 처리할 것인지의 정보를 ListItem형식으로 전달해준다</param>
        /// <returns></returns>
        public bool GetSyncList(Entity.ListItemCollection lis)
        {
            // Counters and checkList are reset before any event is raised, so each call plans from
            // scratch and drops the previous plan.
            this.resetSearchCount();
            this.resetSyncCount();
            this.checkList = new Entity.SyncItemCollection();
            SearchStart();
            foreach (Entity.ListItem li in lis)
            {
                // Called without RunSync, the flag is false, so a non-empty list returns false
                // here with SearchStart raised but SearchFinish not; an empty list returns true.
                if (!_IsWorking)
                    return false;

                // Only CheckState.Checked items are planned; Unchecked and Indeterminate items are
                // skipped.
                if (li.IsSyncItem == CheckState.Checked)
                {
                    // A pair whose folders cannot be listed (a missing or unreadable folder) is reported
                    // and its scan ends there, before its delete pass; the other pairs are still planned.
                    try
                    {
                        // SyncType is compared as an int. The value 2 selects the date-window
                        // copy; SyncType.AddNDel and every other value select the
                        // create/change/delete comparison.
                        switch (li.SyncType)
                        {
                            case 2:
                                // With SyncEDateToday set, the window ends at the moment of
                                // planning, so files written later are left out; otherwise
                                // SyncEDate is the end.
                                DateTime endDate = DateTime.Now;
                                if(!li.SyncEDateToday)
                                    endDate = li.SyncEDate;
                                this.sDir2(li.SourcePath, li.TargetPath,li.SyncSDate ,endDate );
                                break;
                            case (int)SyncType.AddNDel:
                            default:
                                #region 동기화 타입 -> 1
                                // The non-short-circuit | evaluates both flags, and either one
                                // runs the copy pass. That pass runs before the delete pass, so
                                // its steps come first in checkList for this item.
                                if (li.CreateAllow | li.ChangeAllow)
                                    this.sDir1_CU(li.SourcePath, li.TargetPath, li.CreateAllow, li.ChangeAllow);
                                // DeleteAllow is passed along, and it is always true at this call.
                                if (li.DeleteAllow)
                                    this.sDir1_Delete(li.SourcePath, li.TargetPath, li.DeleteAllow);
                                break;

                                #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        this.SyncerError(ex.Message);
                    }
                }
            }
            // Reached only when the whole list was walked without a stop.
            SearchFinish();
            return true;
        }

        /// <summary>
        /// 동기화 대상자 리스트
        /// </summary>
        private Entity.SyncItemCollection checkList;

        #region    동기화정보 수집

        /// <summary>
        /// 암호화 동기화 폴더 읽기(날짜기준)
        /// </summary>
        /// <param name="srcPath">원본 폴더</param>
        /// <param name="tgPath">대상 폴더</param>
        /// <returns>처리여부</returns>
        private bool sDir2(string srcPath, string tgPath, DateTime syncSDate, DateTime syncEDate)
        {
            // Date-window scan. It queues a FileCopy for each file whose LastWriteTime lies
            // between syncSDate and syncEDate inclusive, whether or not the target exists or is
            // newer, and queues no deletions. Paths are joined by plain concatenation, so srcPath
            // and tgPath must end with a backslash.
            if (!_IsWorking)
                return false;

            // Set when this folder queued at least one file, so a missing target folder is created
            // only when files are sent into it.
            bool _isCreateTgFolder = false;

            DirectoryInfo _srcDi = new DirectoryInfo(srcPath);

            foreach (FileInfo fi in _srcDi.GetFiles())
            {
                if (!_IsWorking)
                    return false;

                // CntSET counts every source file examined; CntSEN counts each one queued.
                CntSET++;    //2004.07.02 - [ SourceTargetCount ];
                if (fi.LastWriteTime >= syncSDate && fi.LastWriteTime <= syncEDate)
                {
                    this.checkList.Add(new SyncItem(ItemSyncTypes.FileCopy, tgPath + fi.Name, srcPath + fi.Name));
                    CntSEN++;    //2004.07.02 - [ SourceTargetCount ];
                    _isCreateTgFolder = true;
                }
            }

            // Subfolders are walked after this folder's files, and each recursion finishes before
            // this folder's own DirCopy check below.
            foreach (DirectoryInfo di in _srcDi.GetDirectories())
            {
                string _srcSubPath = srcPath + di.Name + "\\";
                string _tgSubPath = tgPath + di.Name + "\\";
                CntSET++;    //2004.07.02 - [ SourceTargetCount ];

                // The recursion's return value is ignored; after a stop the callee's own flag
                // check ends it.
                if (Directory.Exists(_srcSubPath))
                {
                    //processing
                    this.sDir2(_srcSubPath, _tgSubPath, syncSDate, syncEDate);
                }
                SearchUpdate();
            }
            // Inserting at index 0 puts folder creation ahead of every copy in the plan. Example:
            // source A\ holds f and B\ holding g, both in the window, and neither target exists.
            // copy f is added, the B call adds copy g and inserts DirCopy B at 0, and A's insert
            // gives DirCopy A, DirCopy B, copy f, copy g.
            if (_isCreateTgFolder && !Directory.Exists(tgPath))
            {
                this.checkList.Insert(0, new SyncItem(ItemSyncTypes.DirCopy, tgPath));
                CntSEN++;    //2004.07.02 - [ SourceTargetCount ];
            }
            SearchUpdate();
            return true;
        }


        /// <summary>
        /// 동기화 폴더 읽기
        /// </summary>
        /// <param name="srcPath">원본 폴더</param>
        /// <param name="tgPath">대상 폴더</param>
        /// <returns>처리여부</returns>
        private bool sDir1_CU(string srcPath, string tgPath, bool createAllow, bool changeAllow)
        {
            // Comparison scan for copies. It queues a FileCopy for a source file missing from the
            // target when createAllow is set, and for a file whose source LastWriteTime is
            // strictly newer than the target's when changeAllow is set; equal or older targets are
            // left alone.
            if (!_IsWorking)
                return false;

            DirectoryInfo _srcDi = new DirectoryInfo(srcPath);

            // The missing target folder is queued whatever the two flags are. It is appended
            // before this folder's subfolders and files are walked, so parents are created before
            // children and before the copies into them.
            if (!Directory.Exists(tgPath))
            {
                this.checkList.Add(new SyncItem(ItemSyncTypes.DirCopy, tgPath));
                CntSEN++;    //2004.07.02 - [ SourceTargetCount ];
            }

            // Subfolders are planned before this folder's files, so their steps come earlier in
            // checkList.
            foreach (DirectoryInfo di in _srcDi.GetDirectories())
            {
                if (!_IsWorking)
                    return false;

                CntSET++;    //2004.07.02 - [ SourceTargetCount ];
                string _srcSubPath = srcPath + di.Name + "\\";
                string _tgSubPath = tgPath + di.Name + "\\";

                if (Directory.Exists(_srcSubPath))
                {
                    if (!_IsWorking)
                        return false;

                    //processing
                    this.sDir1_CU(_srcSubPath, _tgSubPath, createAllow, changeAllow);

                }

                SearchUpdate();
            }

            foreach (FileInfo fi in _srcDi.GetFiles())
            {
                if (!_IsWorking)
                    return false;

                // Only files already present in the target add to CntSET here; new files go to
                // CntSEN and changed ones to CntSEU.
                if (File.Exists(tgPath + fi.Name))
                {
                    CntSET++;    //2004.07.02 - [ SourceTargetCount ];

                    if (changeAllow)
                    {
                        FileInfo fiTarget = new FileInfo(tgPath + fi.Name);
                        // Example: a source written at 10:05 against a target written at 10:00 is
                        // queued; identical times are not. File.Copy later overwrites the target.
                        if (fi.LastWriteTime > fiTarget.LastWriteTime)
                        {
                            this.checkList.Add(new SyncItem(ItemSyncTypes.FileCopy, tgPath + fi.Name, srcPath + fi.Name));
                            CntSEU++;    //2004.07.02 - [ SourceTargetCount ];
                        }
                    }
                }
                else if (createAllow)
                {
                    this.checkList.Add(new SyncItem(ItemSyncTypes.FileCopy, tgPath + fi.Name, srcPath + fi.Name));
                    CntSEN++;    //2004.07.02 - [ SourceTargetCount ];;
                }
            }

            SearchUpdate();
            return true;
        }

        /// <summary>
        /// 동기화 삭제 폴더 읽기
        /// </summary>
        private bool sDir1_Delete(string srcPath, string tgPath, bool deleteAllow)
        {
            // Delete scan walking the target tree, so it finds entries the source lacks.
            if (!_IsWorking)
                return false;

            // A missing target has nothing to delete, which includes folders the copy pass only
            // queued for creation.
            if (!Directory.Exists(tgPath))
                return true;

            DirectoryInfo _tgDi = new DirectoryInfo(tgPath);

            // When the matching source folder is gone, the whole target folder is queued for one
            // recursive delete, and its contents are neither walked, counted nor queued
            // separately.
            if (!Directory.Exists(srcPath))
            {
                this.checkList.Add(new SyncItem(ItemSyncTypes.DirDelete, tgPath));
                CntSED++;    //2004.07.02 - [ SourceTargetCount ];
                return true;
            }

            foreach (DirectoryInfo di in _tgDi.GetDirectories())
            {
                if (!_IsWorking)
                    return false;

                CntSET++;    //2004.07.02 - [ SourceTargetCount ];
                string _srcSubPath = srcPath + di.Name + "\\";
                string _tgSubPath = tgPath + di.Name + "\\";

                // Entries are matched by name only; a target subfolder without a source
                // counterpart is caught by the source check at the top of the recursive call.
                if (Directory.Exists(_tgSubPath))
                {
                    //processing
                    this.sDir1_Delete(_srcSubPath, _tgSubPath, deleteAllow);
                }
                SearchUpdate();
            }

            foreach (FileInfo fi in _tgDi.GetFiles())
            {
                if (!_IsWorking)
                    return false;

                CntSET++;    //2004.07.02 - [ SourceTargetCount ];

                // A target file with no same-named source file is queued for deletion; deleteAllow
                // is true on every call from GetSyncList.
                if (!File.Exists(srcPath + fi.Name))
                {
                    if (deleteAllow)
                    {
                        this.checkList.Add(new SyncItem(ItemSyncTypes.FileDelete, tgPath + fi.Name));
                        CntSED++;    //2004.07.02 - [ SourceTargetCount ];

                    }
                }
            }

            SearchUpdate();
            return true;
        }

        #endregion

        #region    동기화 과정수행

        /// <summary>
        /// 싱크 과정 수행
        /// </summary>
        private void syncProcess()
        {
            // Running a plan needs the flag; a stop during the scan leaves it false, so nothing in
            // checkList is executed.
            if (!_IsWorking)
                return;

            this.resetSyncCount();
            // CntSYT is the number of planned steps; CntSYR plus CntSYE reaches it only if no stop
            // breaks the loop.
            CntSYT = this.checkList.Count;
            SyncStart();
            string strSyncMsg = "";
            // Steps run in list order, which the scans arrange so folder creation precedes the
            // copies into it. A failed step is reported through SyncerError and counted, and the
            // loop moves on.
            foreach (SyncItem _Si in this.checkList)
            {
                // A stop breaks out between steps, but SyncFinish is still raised.
                if (!_IsWorking)
                    break;

                switch (_Si.SyncType)
                {
                    case ItemSyncTypes.DirCopy:
                        try
                        {
                            Directory.CreateDirectory(_Si.TrgPath);
                            strSyncMsg = "DIR 생성 : " + _Si.TrgPath;
                            CntSYR++;
                        }
                        catch (Exception ex)
                        {
                            this.SyncerError(ex.Message);
                            strSyncMsg = _ErrorMsg[2] + " : " + _Si.TrgPath;
                            CntSYE++;
                        }
                        break;

                    case ItemSyncTypes.DirDelete:
                        try
                        {
                            // The recursive flag removes the folder together with all its
                            // contents.
                            Directory.Delete(_Si.TrgPath, true);
                            strSyncMsg = "DIR 삭제 : " + _Si.TrgPath;
                            CntSYR++;
                        }
                        catch (Exception ex)
                        {
                            this.SyncerError(ex.Message);
                            strSyncMsg = _ErrorMsg[1] + " : " + _Si.TrgPath;
                            CntSYE++;
                        }
                        break;

                    case ItemSyncTypes.FileCopy:
                        try
                        {
                            // The overwrite flag lets a newer source replace an existing target
                            // file.
                            File.Copy(_Si.SrcPath, _Si.TrgPath, true);
                            strSyncMsg = "파일 복사 : " + _Si.SrcPath + "\t" + _Si.TrgPath;
                            CntSYR++;
                        }
                        catch (Exception ex)
                        {
                            this.SyncerError(ex.Message);
                            strSyncMsg = _ErrorMsg[2] + " : " + _Si.SrcPath + "\t" + _Si.TrgPath;
                            CntSYE++;
                        }
                        break;

                    case ItemSyncTypes.FileDelete:
                        try
                        {
                            File.Delete(_Si.TrgPath);
                            strSyncMsg = "파일 삭제 : " + _Si.TrgPath;
                            CntSYR++;
                        }
                        catch (Exception ex)
                        {
                            this.SyncerError(ex.Message);
                            strSyncMsg = _ErrorMsg[1] + " : " + _Si.TrgPath;
                            CntSYE++;
                        }
                        break;
                }

                // After a failure the message names the failed item with the copy or delete failure text.
                SyncUpdate(strSyncMsg);
            }

            SyncFinish();
        }

        #endregion

        #region    주요 카운터

        /// <summary>
        /// Scan counters, reset by each GetSyncList call and by ReSet.
        /// </summary>
        private void resetSearchCount()
        {
            this.CntSET = 0;
            this.CntSEN = 0;
            this.CntSEU = 0;
            this.CntSED = 0;
        }
        /// <summary>
        /// Run counters, reset by GetSyncList, at the start of syncProcess and by ReSet.
        /// </summary>
        private void resetSyncCount()
        {
            this.CntSYT = 0;
            this.CntSYR = 0;
            this.CntSYE = 0;
        }
        /// <summary>
        /// Public so update handlers can read progress. Scan side: CntSET counts entries examined,
        /// CntSEN new files and folder creations queued, CntSEU changed files queued, CntSED
        /// deletions queued.
        /// </summary>
        public int CntSET = 0;
        public int CntSEN = 0;
        public int CntSEU = 0;
        public int CntSED = 0;

        /// <summary>
        /// Run side: CntSYT is the steps planned, CntSYR the steps that succeeded, CntSYE the steps
        /// that threw.
        /// </summary>
        public int CntSYT = 0;
        public int CntSYR = 0;
        public int CntSYE = 0;
        #endregion

        #endregion
        #endregion
    }
}
