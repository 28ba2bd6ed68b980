/*
 * Project settings laid out for XmlSerializer: the root element SyncProject holds a ProjConfig
 * element and the list items under the ListItem name. The methods edit ListItems in place. AddItem
 * and DeleteItem return false when the list is null, and the ordering methods pass the index to
 * the collection and return its result.
 */
using System.Xml;
using System.Xml.Serialization;

namespace Torrinex.FileSyncer.Entity
{
    /// <summary>
    /// 프로젝트에 대한 설정 정보
    /// </summary>
    [XmlRoot("SyncProject", Namespace = "", IsNullable = false)]
    public class SyncProject
    {
        #region Fields

        [XmlElement("ProjConfig")]
        public ProjectConfig ProjConfig;


        [XmlElement("ListItem")]
        public ListItemCollection ListItems;
        #endregion

        #region Method
        /// <summary>
        /// 프로젝트 설정 정보에 아이템을 추가함
        /// </summary>
        /// <param name="listItem">리스트아이템 객체</param>
        /// <returns></returns>
        public bool AddItem(ListItem listItem)
        {
            // A null item is refused as well as a null list, so false means nothing was added.
            if (this.ListItems != null && listItem != null)
            {
                this.ListItems.Add(listItem);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 프로젝트 설정 정보에서 아이템을 삭제함
        /// </summary>
        /// <param name="itemIndex"></param>
        public bool DeleteItem(int itemIndex)
        {
            if (this.ListItems != null)
            {
                this.ListItems.RemoveAt(itemIndex);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the methods above, these have no null check, so a null ListItems throws
        /// NullReferenceException.
        /// </summary>
        public bool OrderUP(int itemIndex)
        {
           return this.ListItems.OrderUP(itemIndex);
        }

        public bool OrderDN(int itemIndex)
        {
            return this.ListItems.OrderDN(itemIndex);
        }

        #endregion
    }
}
