/*
 * Holds the project name, which is serialized as an XML attribute.
 */
namespace Torrinex.FileSyncer.Entity
{
    /// <summary>
    /// 同期プロジェクトのコンフィグクラス
    /// </summary>
    public class ProjectConfig
    {
        [System.Xml.Serialization.XmlAttribute("ProjectName")]
        public string ProjectName = "";
    }
}
