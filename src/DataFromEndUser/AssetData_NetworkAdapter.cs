using System.Xml;
using System.Data.SqlClient;
using System.Management;
using AlvaVia.Functions;
using AlvaVia.SqlSupport;

namespace AlvaVia.DataFromEndUser
{
	/// <summary>
	/// This class represents the data structure of a Network Adapter Asset.
	/// </summary>

	public class AssetData_NetworkAdapter
	{
		public const string ElementName = "NetworkAdapter";		// Element in the XML data
		public const string Attribute_Model = "Model";
		public const string Attribute_MACAddress = "MACAddress";
		public const string Attribute_IPAddress = "IPAddress";

		private int m_id;
		public int id
		{
			set { m_id = value; }
			get { return m_id; }
		}

		private WebString m_Model = "";
		public string Model
		{
			get { return m_Model; }
			set { m_Model = value; }
		}

		private WebString m_MACAddress = "";
		public string MACAddress
		{
			get { return m_MACAddress; }
			set { m_MACAddress = value; }
		}

		private WebString m_IPAddress = "";
		public string IPAddress
		{
			get { return m_IPAddress; }
			set { m_IPAddress = value; }
		}

		public AssetData_NetworkAdapter()
		{
		}

		public AssetData_NetworkAdapter(ManagementObject WMIObjectAdapter)
		{
			// The model comes from the WMI Description property, and the IP address is the first
			// entry of the IPAddress array.
			m_Model = WMI.GetItemPropertyString(WMIObjectAdapter, "Description");
			m_MACAddress = WMI.GetItemPropertyString(WMIObjectAdapter, Attribute_MACAddress);
			m_IPAddress = WMI.GetItemPropertyStringArray(WMIObjectAdapter, Attribute_IPAddress, 0);
		}

		public XmlElement GetXmlData(XmlDocument xmlDoc)
		{
			XmlElement elNew = xmlDoc.CreateElement(ElementName);
			elNew.SetAttribute(Attribute_Model, m_Model);
			elNew.SetAttribute(Attribute_MACAddress, m_MACAddress);
			elNew.SetAttribute(Attribute_IPAddress, m_IPAddress);
			return elNew;
		}

		public void LoadFromXml(XmlElement elData)
		{
			m_Model = elData.GetAttribute(Attribute_Model);
			m_MACAddress = elData.GetAttribute(Attribute_MACAddress);
			m_IPAddress = elData.GetAttribute(Attribute_IPAddress);
		}

		/// <summary>
		/// Reads by column position. The query must return id, model, MAC address and IP address
		/// in that order.
		/// </summary>
		public void LoadFromDatabase(SqlDataReader rdrLoad)
		{
			m_id = DataReader.GetInt32(rdrLoad, 0);
			m_Model = DataReader.GetString(rdrLoad, 1);
			m_MACAddress = DataReader.GetString(rdrLoad, 2);
			m_IPAddress = DataReader.GetString(rdrLoad, 3);
		}

		public AlvaVia.WebServiceForEndUser.AssetData_NetworkAdapter ConvertToWebServiceData()
		{
			AlvaVia.WebServiceForEndUser.AssetData_NetworkAdapter obj = new AlvaVia.WebServiceForEndUser.AssetData_NetworkAdapter();
			obj.Model = this.Model;
			obj.MACAddress = this.MACAddress;
			obj.IPAddress = this.IPAddress;
			return obj;
		}
	}
}
