/*
 * Holds one optical drive's identity fields and moves them between four forms: a WMI
 * Win32_CDROMDrive object, an XML element, a SQL row and the web-service proxy type of the same
 * name. The WMI constructor fills the fields on the scanning machine. GetXmlData and LoadFromXml
 * round-trip the fields through the same attribute names. LoadFromDatabase reads them by column
 * ordinal, and ConvertToWebServiceData copies them into the proxy. The string fields are WebString
 * values that start empty and are exposed as plain strings.
 */
using System.Xml;
using System.Data.SqlClient;
using System.Management;
using System.Windows.Forms;
using AlvaVia.Functions;
using AlvaVia.SqlSupport;
using AlvaVia.WebServiceForEndUser;
using System.Data;

namespace AlvaVia.DataFromEndUser
{
	/// <summary>
	/// This class represents the data structure of a CDROM Drive Asset.
	/// </summary>

	public class AssetData_CDROMDrive
	{
		/// <summary>
		/// GetXmlData and LoadFromXml share these attribute names, so renaming one changes the XML
		/// format in both directions.
		/// </summary>
		public const string ElementName = "CDRomDrive";		// Element in the XML data
		public const string Attribute_Manufacturer = "Manufacturer";
		public const string Attribute_Model = "Model";
		public const string Attribute_SerialNumber = "SerialNumber";
		public const string Attribute_MediaType = "MediaType";
		public const string Attribute_DeviceID = "DeviceID";

		/// <summary>
		/// Only LoadFromDatabase and the setter assign this, and the XML and web-service forms
		/// carry no id, so objects built from them keep 0.
		/// </summary>
		private int m_id;
		public int id
		{
			set { m_id = value; }
			get { return m_id; }
		}

		private WebString m_Manufacturer = "";
		public string Manufacturer
		{
			get { return m_Manufacturer; }
			set { m_Manufacturer = value; }
		}

		private WebString m_Model = "";
		public string Model
		{
			get { return m_Model; }
			set { m_Model = value; }
		}

		private WebString m_SerialNumber = "";
		public string SerialNumber
		{
			get { return m_SerialNumber; }
			set { m_SerialNumber = value; }
		}

		private WebString m_MediaType = "";
		public string MediaType
		{
			get { return m_MediaType; }
			set { m_MediaType = value; }
		}

		private WebString m_DeviceID = "";
		public string DeviceID
		{
			get { return m_DeviceID; }
			set { m_DeviceID = value; }
		}

		public AssetData_CDROMDrive()
		{
		}

		/// <summary>
		/// Model is taken from the WMI Name property rather than from Model. SerialNumber is not
		/// read here, so it stays empty for drives found by a scan.
		/// </summary>
		public AssetData_CDROMDrive(ManagementObject WMIObjectCDRomDrive)
		{
			m_Manufacturer = WMI.GetItemPropertyString(WMIObjectCDRomDrive, Attribute_Manufacturer);
			m_Model = WMI.GetItemPropertyString(WMIObjectCDRomDrive, "Name");
			m_MediaType = WMI.GetItemPropertyString(WMIObjectCDRomDrive, Attribute_MediaType);
			m_DeviceID = WMI.GetItemPropertyString(WMIObjectCDRomDrive , Attribute_DeviceID);
		}

		public XmlElement GetXmlData(XmlDocument xmlDoc)
		{
			XmlElement elNew = xmlDoc.CreateElement(ElementName);
			elNew.SetAttribute(Attribute_Manufacturer, m_Manufacturer);
			elNew.SetAttribute(Attribute_Model, m_Model);
			elNew.SetAttribute(Attribute_SerialNumber, m_SerialNumber);
			elNew.SetAttribute(Attribute_MediaType, m_MediaType);
			elNew.SetAttribute(Attribute_DeviceID, m_DeviceID);
			return elNew;
		}

		public void LoadFromXml(XmlElement elData)
		{
			m_Manufacturer = elData.GetAttribute(Attribute_Manufacturer);
			m_Model = elData.GetAttribute(Attribute_Model);
			m_SerialNumber = elData.GetAttribute(Attribute_SerialNumber);
			m_MediaType = elData.GetAttribute(Attribute_MediaType);
			m_DeviceID = elData.GetAttribute(Attribute_DeviceID);
		}

		/// <summary>
		/// Expects the reader to be on a row with id at ordinal 0, followed by Manufacturer, Model,
		/// SerialNumber, MediaType and DeviceID at ordinals 1 to 5.
		/// </summary>
		public void LoadFromDatabase(SqlDataReader rdrLoad)
		{
			m_id = DataReader.GetInt32(rdrLoad, 0);
			m_Manufacturer = DataReader.GetString(rdrLoad, 1);
			m_Model = DataReader.GetString(rdrLoad, 2);
			m_SerialNumber = DataReader.GetString(rdrLoad, 3);
			m_MediaType = DataReader.GetString(rdrLoad, 4);
			m_DeviceID = DataReader.GetString(rdrLoad, 5);
		}

		public AlvaVia.WebServiceForEndUser.AssetData_CDROMDrive ConvertToWebServiceData()
		{
			AlvaVia.WebServiceForEndUser.AssetData_CDROMDrive obj = new AlvaVia.WebServiceForEndUser.AssetData_CDROMDrive();
			obj.Manufacturer = this.Manufacturer;
			obj.Model = this.Model;
			obj.SerialNumber = this.SerialNumber;
			obj.MediaType = this.MediaType;
			obj.DeviceID = this.DeviceID;
			return obj;
		}
	}
}
