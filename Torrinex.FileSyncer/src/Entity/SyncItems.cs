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
        /// <param name="synctypet">삭제, 이동 등에 대한 SyncType</param>
        /// <param name="trgPatht">싱크 타겟</param>
        /// <param name="srcPatht">싱크 소스</param>
        public SyncItem(ItemSyncTypes synctypet,string trgPatht, string srcPatht)
        {
            this._SyncType = synctypet;
            this._SrcPath = srcPatht;
            this._TrgPath = trgPatht;
        }

        /// <summary>
        /// 싱크 대상의 해당 파일에 대한 FilePath와 SyncType를 생성함
        /// </summary>
        /// <param name="synctypet">삭제, 이동 등에 대한 SyncType</param>
        /// <param name="trgPatht">싱크 타겟</param>
        public SyncItem(ItemSyncTypes synctypet, string trgPatht )
        {
            this._SyncType = synctypet;
            this._SrcPath = "";
            this._TrgPath = trgPatht;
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
