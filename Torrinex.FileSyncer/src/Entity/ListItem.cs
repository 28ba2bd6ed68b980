/*
 * Describes one sync entry that is stored as XML attributes: its name, its source and target
 * paths, its check state, flags for allowing create, change and delete, a sync type and a start
 * and end date.
 */
using System;
using System.Windows.Forms;

namespace Torrinex.FileSyncer.Entity
{
    /// <summary>
    /// リストのアイテムクラス
    /// </summary>
    public class ListItem
    {
        [System.Xml.Serialization.XmlAttribute("ItemName")]
        public string ItemName = "";
        [System.Xml.Serialization.XmlAttribute("SourcePath")]
        public string SourcePath = "";
        [System.Xml.Serialization.XmlAttribute("TargetPath")]
        public string TargetPath = "";

        /// <summary>
        /// CheckState also has an Indeterminate value, so this field is three-valued, not a plain
        /// flag.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("IsSyncItem")]
        public CheckState IsSyncItem = CheckState.Checked;

        [System.Xml.Serialization.XmlAttribute("CreateAllow")]
        public Boolean CreateAllow = true;
        [System.Xml.Serialization.XmlAttribute("ChangeAllow")]
        public Boolean ChangeAllow = true;
        [System.Xml.Serialization.XmlAttribute("DeleteAllow")]
        public Boolean DeleteAllow = false;

        /// <summary>
        /// Stored as an int, so the XML holds a number; the default, 1, is AddNDel.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("SyncType")]
        public int SyncType = (int)Torrinex.FileSyncer.SyncType.AddNDel;
        /// <summary>
        /// Both dates default to the time the object is built; XmlSerializer replaces them only
        /// when the attribute is present.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("SyncSDate")]
        public DateTime SyncSDate = DateTime.Now;
        [System.Xml.Serialization.XmlAttribute("SyncEDate")]
        public DateTime SyncEDate = DateTime.Now;

        [System.Xml.Serialization.XmlAttribute("SyncEDateToday")]
        public Boolean SyncEDateToday = false;
    }
}
