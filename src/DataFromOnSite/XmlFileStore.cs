using System.IO;
using System.Xml;

namespace AlvaVia.DataFromOnSite {
    public class XmlFileStore {
        public const string RootElementName = "AlviRoStore";
        XmlDocument m_xmlDoc;
        string m_FilePath = "";

        /// <summary>
        /// Opens the store file at the given path, or starts a new store when there is none.
        /// </summary>
        /// <param name="FilePath">Path of the store file.</param>
        public XmlFileStore(string FilePath) {
            m_FilePath = FilePath;

            // A missing file is created at the first Save.
            if (File.Exists(m_FilePath) == false) {
                // The folder that will hold the file is created first.
                // A bare file name lies in the current folder.
                string strDirPath = Path.GetDirectoryName(Path.GetFullPath(m_FilePath));
                if (Directory.Exists(strDirPath) == false) {
                    Directory.CreateDirectory(strDirPath);
                }

                m_xmlDoc = new XmlDocument();
                XmlElement elRoot = m_xmlDoc.CreateElement(RootElementName);
                m_xmlDoc.AppendChild(elRoot);
            } else {
                m_xmlDoc = new XmlDocument();
                // With no resolver, loading does not fetch external entities or DTDs that the file
                // refers to.
                m_xmlDoc.XmlResolver = null;
                m_xmlDoc.Load(m_FilePath);
            }
        }

        public void AppendNewAssetData(AssetData data) {
            XmlElement rootNode = m_xmlDoc.DocumentElement;

            // ImportNode is needed because the record's element belongs to another XmlDocument; it
            // is encrypted only after it has joined this tree.
            XmlElement nodeNew = (XmlElement)rootNode.AppendChild(m_xmlDoc.ImportNode(data.GetXmlData().DocumentElement, true));
            Encryption.EncryptXmlElement(nodeNew);
        }

        public void Save() {
            m_xmlDoc.Save(m_FilePath);
        }
    }
}
