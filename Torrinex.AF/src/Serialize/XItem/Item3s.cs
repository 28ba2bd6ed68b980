/*
 * Defines XML-serializable records of three strings and a list wrapper holding an Info text and an
 * array of them, with aliases of the generic loader, writer and collection for that list.
 * Item3sUtil treats Value0 as each record's key: it finds the first, previous or next record by
 * key, loads a list from XML, and fills a list from the first table of a DataSet by column name.
 */
using System.Xml.Serialization;

using Torrinex.AF.Serialize;
using Torrinex.AF.Collections;

namespace Torrinex.AF.Serialize.XItem
{
    /// <summary>
    /// 3개 값의 Item 객체
    /// </summary>
    [System.Xml.Serialization.XmlRoot("Item3", Namespace = "", IsNullable = false)]
    public class Item3
    {
        /// <summary>
        /// All three values start as empty strings, so unset or absent elements read back as ""
        /// rather than null.
        /// </summary>
        private string _Value0 = "";
        private string _Value1 = "";
        private string _Value2 = "";

        [System.Xml.Serialization.XmlElement("Value0")]
        public string Value0
        {
            get
            {
                return _Value0;
            }
            set
            {
                _Value0 = value;
            }
        }

        [System.Xml.Serialization.XmlElement("Value1")]
        public string Value1
        {
            get
            {
                return _Value1;
            }
            set
            {
                _Value1 = value;
            }
        }

        [System.Xml.Serialization.XmlElement("Value2")]
        public string Value2
        {
            get
            {
                return _Value2;
            }
            set
            {
                _Value2 = value;
            }
        }
    }

    /// <summary>
    /// 3개 값의 Item 리스트 객체
    /// </summary>
    [System.Xml.Serialization.XmlRoot("Item3s", Namespace = "", IsNullable = false)]
    public class Item3s
    {
        private string _Info = "";
        /// <summary>
        /// Null until assigned; the array has no wrapper element, so each record serializes as its
        /// own ListItems element.
        /// </summary>
        private Item3[] _ListItems;

        public Item3s()
        {
        }

        public Item3s(Item3[] items)
        {
            this.ListItems = items;
        }

        [System.Xml.Serialization.XmlElement("Info")]
        public string Info
        {
            get
            {
                return _Info;
            }
            set
            {
                _Info = value;
            }
        }

        [System.Xml.Serialization.XmlElement("ListItems")]
        public Item3[] ListItems
        {
            get
            {
                return _ListItems;
            }
            set
            {
                _ListItems = value;
            }
        }

    }

    public class Item3s_Loader : GLoader<Item3s> { }

    public class Item3s_Writer : GWriter<Item3s> { }

    /// <summary>
    /// 3개 값의 Item 컬렉션
    /// </summary>
    public class Item3s_Collection : ItemCollection<Item3> { }

    /// <summary>
    /// 3개 값의 Item 리스트 객체 유틸
    /// </summary>
    public class Item3sUtil
    {
        public static Item3 GetFirstItem(Item3s itms)
        {
            Item3 resultItem = null;

            if (itms != null && itms.ListItems != null && itms.ListItems.Length > 0)
            {
                resultItem = itms.ListItems[0];
            }

            return resultItem;
        }

        /// <summary>
        /// Walks the list remembering the last record passed, so on a match it returns the one
        /// before: keys [a, b, c] with "c" give b, with "a" give null. Comparison is ordinal and
        /// case-sensitive, and the first match wins.
        /// </summary>
        public static Item3 GetPrevItem(Item3s itms, string nowKey)
        {
            Item3 resultItem = null;

            if (itms != null && itms.ListItems != null && itms.ListItems.Length > 0)
            {
                for(int i=0; i<itms.ListItems.Length; i++)
                {
                    if (itms.ListItems[i].Value0 == nowKey)
                    {
                        return resultItem;
                    }

                    resultItem = itms.ListItems[i];
                }

                // A key that is not in the list has no previous item.
                resultItem = null;
            }

            return resultItem;
        }

        /// <summary>
        /// Returns the record after the first one whose Value0 matches: [a, b, c] with "a" gives b,
        /// while "c" or a missing key gives null.
        /// </summary>
        public static Item3 GetNextItem(Item3s itms, string nowKey)
        {
            Item3 resultItem = null;

            if (itms != null && itms.ListItems != null && itms.ListItems.Length > 0)
            {
                for (int i = 0; i < itms.ListItems.Length; i++)
                {
                    if (itms.ListItems[i].Value0 == nowKey)
                    {
                        if (i + 1 >= itms.ListItems.Length)
                        {
                            break;
                        }
                        else
                        {
                            resultItem = itms.ListItems[i + 1];
                            break;
                        }
                    }

                }
            }

            return resultItem;
        }

        public static Item3s GetListItems(string tgURL)
        {
            Item3s resultItem = null;

            Item3s_Loader loader = new Item3s_Loader();
            // The loader turns any read or parse failure into null.
            resultItem = loader.LoadData(tgURL);

            return resultItem;
        }

        /// <summary>
        /// Copies the named columns of each row of the first table into a record; an empty column
        /// name leaves that value as "", and DBNull converts to "".
        /// </summary>
        public static Item3s GetDBBindListItems(System.Data.DataSet ds, string row1, string row2, string row3)
        {
            try
            {
                Item3s items = new Item3s();

                // A null DataSet skips the copy and returns an Item3s with a null ListItems rather
                // than null, while a DataSet with no tables throws on Tables[0] and the catch
                // returns null.
                if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows != null)
                {
                    int rowsCnt = ds.Tables[0].Rows.Count;

                    // The array size matches the row count, so a table with no rows yields an
                    // empty array, not null.
                    items.ListItems = new Item3[rowsCnt];

                    for (int i = 0; i < rowsCnt; i++)
                    {
                        System.Data.DataRow dr = ds.Tables[0].Rows[i];

                        items.ListItems[i] = new Item3();

                        if (!string.IsNullOrEmpty(row1))
                        {
                            items.ListItems[i].Value0 = dr[row1].ToString();
                        }

                        if (!string.IsNullOrEmpty(row2))
                        {
                            items.ListItems[i].Value1 = dr[row2].ToString();
                        }

                        if (!string.IsNullOrEmpty(row3))
                        {
                            items.ListItems[i].Value2 = dr[row3].ToString();
                        }
                    }
                }

                return items;
            }
            catch
            {
                // A column name missing from the table also ends here, so one bad name discards
                // all rows.
                return null;
            }
        }
    }
}
