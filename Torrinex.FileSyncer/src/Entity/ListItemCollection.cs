using Torrinex.AF.Collections;

namespace Torrinex.FileSyncer.Entity
{
    /// <summary>
    /// 파일 경로에 대한 싱크 정보
    /// </summary>
    public class ListItemCollection : ItemCollection<ListItem>
    {
    }
}
