using System.Xml;
using System.Data.SqlClient;
using AlvaVia.SqlSupport;

namespace AlvaVia.DataFromOnSite
{
	/// <summary>
	/// Represents a single item which has been identified as an asset when transferring data to the Online Engine.
	/// </summary>
	public class AssetData_Item
	{
        /// <summary>
        /// Constant for the name of the XML element name for this element.
        /// </summary>
        public const string ElementName = "Item";

        /// <summary>
        /// Attribute names used by GetXmlData and LoadFromXml. Renaming one makes XML written
        /// earlier load with empty values.
        /// </summary>
        public const string Attribute_ItemType = "ItemType";
        public const string Attribute_ProductNumber = "ProductNumber";
        public const string Attribute_SerialNumber = "SerialNumber";
        public const string Attribute_ExtraField1 = "ExtraField1";
        public const string Attribute_ExtraField2 = "ExtraField2";
        public const string Attribute_ExtraField3 = "ExtraField3";
        public const string Attribute_ExtraCheckBox1 = "ExtraCheckBox1";

        /// <summary>
        /// Set only by LoadFromDatabase, and never written to XML or sent to the web service.
        /// </summary>
        private int m_id;


        /// <summary>
        /// Property for the ID specific to the transaction database.
        /// </summary>
        public int id
        {
            get { return m_id; }
            set { m_id = value; }
        }


        private AssetData.EnumItemType m_ItemType;
        /// <summary>
        /// Property to get/set the type of device.
        /// </summary>
        public AssetData.EnumItemType ItemType
        {
            get { return m_ItemType; }
            set { m_ItemType = value; }
        }


        /// <summary>
        /// The string fields start empty rather than null, so an item built with the default
        /// constructor still writes empty attributes.
        /// </summary>
        private string m_ProductNumber = "";
        /// <summary>
        /// Property to get/set the Product Number associated with the device's serial number.
        /// </summary>
        public string ProductNumber
        {
            get { return m_ProductNumber; }
            set { m_ProductNumber = value; }
        }


        private string m_SerialNumber = "";
        /// <summary>
        /// Property to get/set the serial number of the device.
        /// </summary>
        public string SerialNumber
        {
            get { return m_SerialNumber; }
            set { m_SerialNumber = value; }
        }


        private string m_ExtraField1 = "";
        /// <summary>
        /// Property to get/set the description of the device.
        /// </summary>
        public string ExtraField1
        {
            get { return m_ExtraField1; }
            set { m_ExtraField1 = value; }
        }


        private string m_ExtraField2 = "";
        /// <summary>
        /// Property to get/set the manufacturer name associated to the device.
        /// </summary>
        public string ExtraField2
        {
            get { return m_ExtraField2; }
            set { m_ExtraField2 = value; }
        }


        private string m_ExtraField3 = "";
        /// <summary>
        /// Property to get/set a secondary description (such as a PC model name).
        /// </summary>
        public string ExtraField3
        {
            get { return m_ExtraField3; }
            set { m_ExtraField3 = value; }

        }



        private bool m_ExtraCheckBox1;


        /// <summary>
        /// The 'extra' CheckBox property.
        /// </summary>
        public bool ExtraCheckBox1
        {
            get { return m_ExtraCheckBox1; }
            set { m_ExtraCheckBox1 = value; }
        }


        /// <summary>
        /// Default constructor.
        /// </summary>
        public AssetData_Item()
        {
        }


        /// <summary>
        /// Initializes a new instance of the AssetData_Item class.
        /// </summary>
        public AssetData_Item(
            AssetData.EnumItemType var_ItemType,
            string var_ProductNumber,
            string var_SerialNumber,
            string var_ExtraField1,
            string var_ExtraField2,
            string var_ExtraField3,
            bool var_ExtraCheckBox1)
        {
            // Arguments are stored as given; a null here stays null until serialization.
            m_ItemType = var_ItemType;
            m_ProductNumber = var_ProductNumber;
            m_SerialNumber = var_SerialNumber;
            m_ExtraField1 = var_ExtraField1;
            m_ExtraField2 = var_ExtraField2;
            m_ExtraField3 = var_ExtraField3;

            m_ExtraCheckBox1 = var_ExtraCheckBox1;
        }


        /// <summary>
        /// Returns the XML data.
        /// </summary>
        public XmlElement GetXmlData(XmlDocument xmlDoc)
        {
            XmlElement el = xmlDoc.CreateElement(ElementName);
            // Stored as the enum name, which EnumItemType_FromString must be able to read back.
            el.SetAttribute(Attribute_ItemType, m_ItemType.ToString());
            el.SetAttribute(Attribute_ProductNumber, m_ProductNumber);
            el.SetAttribute(Attribute_SerialNumber, m_SerialNumber);
            el.SetAttribute(Attribute_ExtraField1, m_ExtraField1);
            el.SetAttribute(Attribute_ExtraField2, m_ExtraField2);
            el.SetAttribute(Attribute_ExtraField3, m_ExtraField3);

            // Written as "1" or "0", matching the test in LoadFromXml.
            el.SetAttribute(Attribute_ExtraCheckBox1, m_ExtraCheckBox1 ? "1" : "0");

            return el;
        }


        /// <summary>
        /// Load from XML data.
        /// </summary>
        public void LoadFromXml(XmlElement elData)
        {
            // Attributes that are missing come back as empty strings.
            m_ItemType = AssetData.EnumItemType_FromString(elData.GetAttribute(Attribute_ItemType));
            m_ProductNumber = elData.GetAttribute(Attribute_ProductNumber);
            m_SerialNumber = elData.GetAttribute(Attribute_SerialNumber);
            m_ExtraField1 = elData.GetAttribute(Attribute_ExtraField1);
            m_ExtraField2 = elData.GetAttribute(Attribute_ExtraField2);
            m_ExtraField3 = elData.GetAttribute(Attribute_ExtraField3);

            // Only "1" counts as true; "true" or any other text reads as false.
            m_ExtraCheckBox1 = elData.GetAttribute(Attribute_ExtraCheckBox1) == "1";
        }


        /// <summary>
        /// Load from database results.
        /// </summary>
        public void LoadFromDatabase(SqlDataReader rdrLoad)
        {
            // DO NOT FORGET to account for the ID...
            m_id = DataReader.GetInt32(rdrLoad, 0);

            // Column order is fixed: id, type, product, serial, the three extra fields, then the
            // checkbox. The query must select them in exactly this order.
            m_ItemType = AssetData.EnumItemType_FromString(DataReader.GetString(rdrLoad, 1));

            m_ProductNumber = DataReader.GetString(rdrLoad, 2);
            m_SerialNumber = DataReader.GetString(rdrLoad, 3);
            m_ExtraField1 = DataReader.GetString(rdrLoad, 4);
            m_ExtraField2 = DataReader.GetString(rdrLoad, 5);
            m_ExtraField3 = DataReader.GetString(rdrLoad, 6);
            m_ExtraCheckBox1 = DataReader.GetBoolean(rdrLoad, 7);
        }


        /// <summary>
        /// Converts local class data to WebService class data.
        /// </summary>
        public AlvaVia.WebServiceForOnSite.AssetData_Item ConvertToWebServiceData()
        {
            AlvaVia.WebServiceForOnSite.AssetData_Item ws_data = 
                new AlvaVia.WebServiceForOnSite.AssetData_Item();

            // A direct numeric cast, so the local and web service enums must keep the same numeric
            // values.
            ws_data.ItemType = (AlvaVia.WebServiceForOnSite.EnumItemType)m_ItemType;
            ws_data.ProductNumber = m_ProductNumber;
            ws_data.SerialNumber = m_SerialNumber;
            ws_data.ExtraField1 = m_ExtraField1;
            ws_data.ExtraField2 = m_ExtraField2;
            ws_data.ExtraField3 = m_ExtraField3;
            ws_data.ExtraCheckBox1 = m_ExtraCheckBox1;

            return ws_data;
        }
	}
}
