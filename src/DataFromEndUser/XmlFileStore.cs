using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace AlvaVia.DataFromEndUser
{
	/// <summary>
	/// This class handles the XML file where the data is stored locally.
	/// </summary>
	public class XmlFileStore
	{
        /// <summary>
        /// The XML element name for the root element.
        /// </summary>
        public const string RootElementName = "AlviRoStore";

        /// <summary>
        /// The XML document object.
        /// </summary>
        private XmlDocument m_xmlDoc;

        /// <summary>
        /// The XML file name.
        /// </summary>
        private string m_FilePath = "";

        /// <summary>
        /// Constructor.
        /// </summary>
        public XmlFileStore(string FilePath)
        {
            // Every later Save writes back to this same path.
            m_FilePath = FilePath;

            // A missing file is not created here; it appears on disk only at the first Save.
            if (!File.Exists(m_FilePath))
            {
                // Create a new XML file.

                string dir = Path.GetDirectoryName(Path.GetFullPath(m_FilePath));
                // Creates the folder chain up front so that Save does not fail on a missing
                // directory.
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                m_xmlDoc = new XmlDocument();
                XmlElement elRoot = m_xmlDoc.CreateElement(RootElementName);
                m_xmlDoc.AppendChild(elRoot);
            }
            else
            {
                // Load existing XML file...
                m_xmlDoc = new XmlDocument();
                // Throws if the existing file is not well-formed XML.
                m_xmlDoc.Load(m_FilePath);
            }
        }


        /// <summary>
        /// Add new asset data.
        /// </summary>
        public void AppendNewAssetData(AssetData data)
        {
            // The node is imported first because it belongs to another document. Its root becomes
            // a child of the store root.
            XmlElement elImported = (XmlElement)m_xmlDoc.DocumentElement.AppendChild(
                m_xmlDoc.ImportNode(data.GetXmlData().DocumentElement, true));
            // Encryption runs after the append, so only the stored copy is encrypted. The data
            // object itself is left as it was.
            Encryption.EncryptXmlElement(elImported);
        }


        /// <summary>
        /// Save the current document.
        /// </summary>
        public void Save()
        {
            // Only appended data that has been saved persists; new entries are lost if Save is
            // never called.
            m_xmlDoc.Save(m_FilePath);
        }
	}
}
