/*
 * Holds one monitor's identity, its raw EDID bytes, a selection flag and three free-text extra
 * fields. It converts them between constructor arguments, an XML element, a SQL row and the
 * web-service proxy type of the same name. The list class builds instances from values parsed out
 * of registry EDID data, and later loads read the stored forms back. In XML the EDID travels as
 * hex text through HexEncoding, while the database and the proxy carry the byte array.
 */
using System.Xml;
using System.Data.SqlClient;
using System.Windows.Forms;
using AlvaVia.Functions;
using AlvaVia.SqlSupport;
using AlvaVia.WebServiceForEndUser;
using System.Data;

namespace AlvaVia.DataFromEndUser
{
	/// <summary>
	/// This class represents the data structure of a Monitor Asset.
	/// </summary>

	public class AssetData_Monitor
	{
		public const string ElementName = "Monitor";		// Element in the XML data
		public const string Attribute_Manufacturer = "Manufacturer";
		public const string Attribute_Model = "Model";
		public const string Attribute_SerialNumber = "SerialNumber";
		public const string Attribute_EDID = "EDID";
		public const string Attribute_IsSelected = "IsSelected";
		public const string Attribute_ExtraField1 = "ExtraField1";
		public const string Attribute_ExtraField2 = "ExtraField2";
		public const string Attribute_ExtraField3 = "ExtraField3";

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
		/// Stays null on objects built by the parameterless constructor until LoadFromXml or
		/// LoadFromDatabase assigns it.
		/// </summary>
		private byte[] m_EDID;
		public byte[] EDID
		{
			get { return m_EDID; }
			set { m_EDID = value; }
		}

		/// <summary>
		/// Defaults to true, so a monitor counts as selected unless a load or a caller clears it.
		/// The list's CountSelected depends on this flag.
		/// </summary>
		private bool m_IsSelected = true;
		public bool IsSelected
		{
			get { return m_IsSelected; }
			set { m_IsSelected = value; }
		}

		private WebString m_ExtraField1 = "";
		public string ExtraField1
		{
			get { return m_ExtraField1; }
			set { m_ExtraField1 = value; }
		}

		private WebString m_ExtraField2 = "";
		public string ExtraField2
		{
			get { return m_ExtraField2; }
			set { m_ExtraField2 = value; }
		}

		private WebString m_ExtraField3 = "";
		public string ExtraField3
		{
			get { return m_ExtraField3; }
			set { m_ExtraField3 = value; }
		}

		public AssetData_Monitor()
		{
		}

		/// <summary>
		/// Stores the EDID array reference as given, without copying the bytes.
		/// </summary>
		public AssetData_Monitor(WebString var_Manufacturer, WebString var_Model, WebString var_SerialNumber, byte[] var_EDID)
		{
			m_Manufacturer = var_Manufacturer;
			m_Model = var_Model;
			m_SerialNumber = var_SerialNumber;
			m_EDID = var_EDID;
		}

		public XmlElement GetXmlData(XmlDocument xmlDoc)
		{
			XmlElement elNew = xmlDoc.CreateElement(ElementName);
			elNew.SetAttribute(Attribute_Manufacturer, m_Manufacturer);
			elNew.SetAttribute(Attribute_Model, m_Model);
			elNew.SetAttribute(Attribute_SerialNumber, m_SerialNumber);
			// EDID is written as hex text, and LoadFromXml turns it back into bytes with
			// HexEncoding.GetBytes.
			elNew.SetAttribute(Attribute_EDID, HexEncoding.ToString(m_EDID));
			// bool.ToString writes "True" or "False".
			elNew.SetAttribute(Attribute_IsSelected, m_IsSelected.ToString());

			elNew.SetAttribute(Attribute_ExtraField1, m_ExtraField1);
			elNew.SetAttribute(Attribute_ExtraField2, m_ExtraField2);
			elNew.SetAttribute(Attribute_ExtraField3, m_ExtraField3);
			return elNew;
		}

		public void LoadFromXml(XmlElement elData)
		{
			m_Manufacturer = elData.GetAttribute(Attribute_Manufacturer);
			m_Model = elData.GetAttribute(Attribute_Model);
			m_SerialNumber = elData.GetAttribute(Attribute_SerialNumber);
			int discarded = 0;
			// The count of discarded characters is not used. m_EDID takes whatever array
			// HexEncoding returns for the attribute, including when the attribute is absent.
			m_EDID = HexEncoding.GetBytes(elData.GetAttribute(Attribute_EDID), out discarded);
			// The current flag is passed as the third argument, and it is true on a new object;
			// the disk drive class uses the same pattern for Size.
			m_IsSelected = Xml.GetAttributeBool(elData, Attribute_IsSelected, m_IsSelected);

			m_ExtraField1 = elData.GetAttribute(Attribute_ExtraField1);
			m_ExtraField2 = elData.GetAttribute(Attribute_ExtraField2);
			m_ExtraField3 = elData.GetAttribute(Attribute_ExtraField3);
		}

		public void LoadFromDatabase(SqlDataReader rdrLoad)
		{
			// Ordinals: id at 0; Manufacturer, Model and SerialNumber at 1 to 3; IsSelected at 4;
			// the three extra fields at 5 to 7; and EDID last at 8 as binary.
			m_id = DataReader.GetInt32(rdrLoad, 0);
			m_Manufacturer = DataReader.GetString(rdrLoad, 1);
			m_Model = DataReader.GetString(rdrLoad, 2);
			m_SerialNumber = DataReader.GetString(rdrLoad, 3);
			m_IsSelected = DataReader.GetBoolean(rdrLoad, 4);
			m_ExtraField1 = DataReader.GetString(rdrLoad, 5);
			m_ExtraField2 = DataReader.GetString(rdrLoad, 6);
			m_ExtraField3 = DataReader.GetString(rdrLoad, 7);
			m_EDID = DataReader.GetBinary(rdrLoad, 8);
		}

		/// <summary>
		/// id is not copied to the proxy.
		/// </summary>
		public AlvaVia.WebServiceForEndUser.AssetData_Monitor ConvertToWebServiceData()
		{
			AlvaVia.WebServiceForEndUser.AssetData_Monitor obj = new AlvaVia.WebServiceForEndUser.AssetData_Monitor();
			obj.Manufacturer = this.Manufacturer;
			obj.Model = this.Model;
			obj.SerialNumber = this.SerialNumber;
			obj.EDID = this.EDID;
			obj.IsSelected = this.IsSelected;
			obj.ExtraField1 = m_ExtraField1;
			obj.ExtraField2 = m_ExtraField2;
			obj.ExtraField3 = m_ExtraField3;
			return obj;
		}
	}
}
