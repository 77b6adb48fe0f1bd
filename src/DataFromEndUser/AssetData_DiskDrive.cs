/*
 * Holds one disk drive's identity and size. It converts them between four forms: a WMI
 * Win32_DiskDrive object paired with optional physical-media data, an XML element, a SQL row and
 * the web-service proxy type of the same name. Compared with the optical drive class, it adds
 * InterfaceType and a numeric Size. Size and id are the only fields that are not strings. The XML
 * and database paths carry the same seven fields in different orders, so each must be updated on
 * its own when a field is added.
 */
using System.Runtime.InteropServices;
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
	/// This class represents the data structure of a Disk Drive Asset.
	/// </summary>

	public class AssetData_DiskDrive
	{
		public const string ElementName = "DiskDrive";		// Element in the XML data
		public const string Attribute_Manufacturer = "Manufacturer";
		public const string Attribute_Model = "Model";
		public const string Attribute_SerialNumber = "SerialNumber";
		public const string Attribute_MediaType = "MediaType";
		public const string Attribute_DeviceID = "DeviceID";
		public const string Attribute_InterfaceType = "InterfaceType";
		public const string Attribute_Size = "Size";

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

		/// <summary>
		/// -1 marks a size that was never loaded, and it stays -1 on objects built by the
		/// parameterless constructor until a load sets it.
		/// </summary>
		private long m_Size = -1;
		public long Size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		private WebString m_MediaType = "";
		public string MediaType
		{
			get { return m_MediaType; }
			set { m_MediaType = value; }
		}

		private WebString m_InterfaceType = "";
		public string InterfaceType
		{
			get { return m_InterfaceType; }
			set { m_InterfaceType = value; }
		}

		private WebString m_DeviceID = "";
		public string DeviceID
		{
			get { return m_DeviceID; }
			set { m_DeviceID = value; }
		}

		public AssetData_DiskDrive()
		{
		}

		/// <summary>
		/// The serial number comes from the second WMI object. When that object is null,
		/// SerialNumber keeps its empty default, while every other field is still read from the
		/// disk-drive object.
		/// </summary>
		public AssetData_DiskDrive(ManagementObject WMIObjectDiskDrive, ManagementObject WMIPhysicalMedia)
		{
			m_Manufacturer = WMI.GetItemPropertyString(WMIObjectDiskDrive, Attribute_Manufacturer);
			m_Model = WMI.GetItemPropertyString(WMIObjectDiskDrive, Attribute_Model);
			if (WMIPhysicalMedia != null)
			{
				m_SerialNumber = WMI.GetItemPropertyString(WMIPhysicalMedia, Attribute_SerialNumber);
			}

			m_Size = WMI.GetItemPropertyUInt64(WMIObjectDiskDrive, Attribute_Size);
			m_MediaType = WMI.GetItemPropertyString(WMIObjectDiskDrive, Attribute_MediaType);
			m_InterfaceType = WMI.GetItemPropertyString(WMIObjectDiskDrive, Attribute_InterfaceType);
			m_DeviceID = WMI.GetItemPropertyString(WMIObjectDiskDrive , Attribute_DeviceID);
		}

		public XmlElement GetXmlData(XmlDocument xmlDoc)
		{
			XmlElement elNew = xmlDoc.CreateElement(ElementName);
			elNew.SetAttribute(Attribute_Manufacturer, m_Manufacturer);
			elNew.SetAttribute(Attribute_Model, m_Model);
			elNew.SetAttribute(Attribute_SerialNumber, m_SerialNumber);
			elNew.SetAttribute(Attribute_MediaType, m_MediaType);
			elNew.SetAttribute(Attribute_DeviceID, m_DeviceID);
			elNew.SetAttribute(Attribute_InterfaceType, m_InterfaceType);
			// Size is written as decimal text, so a drive whose size was never loaded produces
			// Size="-1".
			elNew.SetAttribute(Attribute_Size, m_Size.ToString());
			return elNew;
		}

		public void LoadFromXml(XmlElement elData)
		{
			m_Manufacturer = elData.GetAttribute(Attribute_Manufacturer);
			m_Model = elData.GetAttribute(Attribute_Model);
			m_SerialNumber = elData.GetAttribute(Attribute_SerialNumber);
			m_MediaType = elData.GetAttribute(Attribute_MediaType);
			m_DeviceID = elData.GetAttribute(Attribute_DeviceID);
			m_InterfaceType = elData.GetAttribute(Attribute_InterfaceType);
			// The current Size is passed as the third argument, and it is -1 on a freshly built
			// object; the monitor class uses the same pattern for IsSelected.
			m_Size = Xml.GetAttributeLong(elData, Attribute_Size, Size);
		}

		public void LoadFromDatabase(SqlDataReader rdrLoad)
		{
			// Ordinals: id at 0; Manufacturer, Model, SerialNumber, MediaType, DeviceID and
			// InterfaceType at 1 to 6; and Size at 7, read as a long.
			m_id = DataReader.GetInt32(rdrLoad, 0);
			m_Manufacturer = DataReader.GetString(rdrLoad, 1);
			m_Model = DataReader.GetString(rdrLoad, 2);
			m_SerialNumber = DataReader.GetString(rdrLoad, 3);
			m_MediaType = DataReader.GetString(rdrLoad, 4);
			m_DeviceID = DataReader.GetString(rdrLoad, 5);
			m_InterfaceType = DataReader.GetString(rdrLoad, 6);
			m_Size = DataReader.GetLong(rdrLoad, 7);
		}

		/// <summary>
		/// id is not copied, so the proxy receives only the descriptive fields and Size.
		/// </summary>
		public AlvaVia.WebServiceForEndUser.AssetData_DiskDrive ConvertToWebServiceData()
		{
			AlvaVia.WebServiceForEndUser.AssetData_DiskDrive obj = new AlvaVia.WebServiceForEndUser.AssetData_DiskDrive();
			obj.Manufacturer = this.Manufacturer;
			obj.Model = this.Model;
			obj.SerialNumber = this.SerialNumber;
			obj.MediaType = this.MediaType;
			obj.DeviceID = this.DeviceID;
			obj.InterfaceType = this.InterfaceType;
			obj.Size = this.Size;
			return obj;
		}
	}
}
