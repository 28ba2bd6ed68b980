using Torrinex.AF.Collections;

namespace Torrinex.FileSyncer.Entity
{
    /// <summary>
    /// 동기화 대상 아이템
    /// </summary>
    internal class SyncItem
    {
        #region Constructor
        /// <summary>
        /// 싱크 대상의 해당 파일에 대한 FilePath와 SyncType를 생성함
        /// </summary>
        /// <param name="syncType">삭제, 이동 등에 대한 SyncType</param>
        /// <param name="trgPath">싱크 타겟</param>
        /// <param name="srcPath">싱크 소스</param>
        public SyncItem(ItemSyncTypes syncType,string trgPath, string srcPath)
        {
            this._SyncType = syncType;
            this._SrcPath = srcPath;
            this._TrgPath = trgPath;
        }

        /// <summary>
        /// 싱크 대상의 해당 파일에 대한 FilePath와 SyncType를 생성함
        /// </summary>
        /// <param name="syncType">삭제, 이동 등에 대한 SyncType</param>
        /// <param name="trgPath">싱크 타겟</param>
        public SyncItem(ItemSyncTypes syncType, string trgPath )
        {
            this._SyncType = syncType;
            this._SrcPath = "";
            this._TrgPath = trgPath;
        }
        #endregion

        #region Property
        private ItemSyncTypes _SyncType;
        public ItemSyncTypes SyncType
        {
            get { return _SyncType; }
            set { _SyncType = value; }
        }
        /// <summary>
        /// Both paths are empty by default, so a copy built with the two-argument constructor would
        /// copy from an empty path.
        /// </summary>
        private string _SrcPath="";
        public string SrcPath
        {
            get { return _SrcPath; }
            set { _SrcPath = value; }
        }
        private string _TrgPath ="";
        public string TrgPath
        {
            get { return _TrgPath; }
            set { _TrgPath = value; }
        }
        #endregion
    }

    /// <summary>
    /// The plan list built by Syncer; its order is the order the run carries out.
    /// </summary>
    internal class SyncItemCollection : ItemCollection<SyncItem>
    {
    }
}
