namespace Torrinex.FileSyncer
{
    /// <summary>
    /// 実行するコピーの種別
    /// </summary>
    public enum ItemSyncTypes
    {
        FileCopy, FileDelete, DirCopy, DirDelete
    }
    /// <summary>
    /// 同期タイプの定義
    /// </summary>
    public enum SyncType
    {
        /// <summary>
        /// Numeric values are persisted in project files through ListItem.SyncType, so they must
        /// not be renumbered.
        /// </summary>
        AddOnly = 0,
        AddNDel = 1
    }
}
