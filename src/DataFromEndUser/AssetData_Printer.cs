/*
 * Represents one printer as a manufacturer, model, serial number, selection flag and three extra
 * text fields, and converts it to and from an XML element, a SQL data row and the web service
 * printer type. Text is held in WebString fields and passes to and from string through the
 * properties and the constructor. The database id is loaded from a row but is written neither to
 * XML nor to the web service object.
 */
using System.Xml;
using AlvaVia.SqlSupport;

namespace AlvaVia.DataFromEndUser {
	public class AssetData_Printer  {
		public const string ElementName = "Printer";

		public const string Attribute_Manufacturer = "Manufacturer";
		public const string Attribute_Model = "Model";
		public const string Attribute_SerialNumber = "SerialNumber";
		public const string Attribute_IsSelected = "IsSelected";

		public const string Attribute_ExtraField1 = "ExtraField1";
		public const string Attribute_ExtraField2 = "ExtraField2";
		public const string Attribute_ExtraField3 = "ExtraField3";

		private int m_id;
		public int id {
			get {
				return m_id;
			}
			set {
				m_id = value;
			}
		}
		private WebString m_Manufacturer = "";
		public string Manufacturer {
			get {
				return m_Manufacturer;
			}
			set {
				m_Manufacturer = value;
			}
		}

		private WebString m_Model = "";
		public string Model {
			get {
				return m_Model;
			}
			set {
				m_Model = value;
			}
		}

		private WebString m_SerialNumber = "";
		public string SerialNumber {
			get {
				return m_SerialNumber;
			}
			set {
				m_SerialNumber = value;
			}
		}

		/// <summary>
		/// New printers start selected, and neither constructor changes this.
		/// </summary>
		private bool m_IsSelected = true;
		public bool IsSelected {
			get {
				return m_IsSelected;
			}
			set {
				m_IsSelected = value;
			}
		}

		private WebString m_ExtraField1 = "";
		public string ExtraField1 {
			get {
				return m_ExtraField1;
			}
			set {
				m_ExtraField1 = value;
			}
		}
		private WebString m_ExtraField2 = "";
		public string ExtraField2 {
			get {
				return m_ExtraField2;
			}
			set {
				m_ExtraField2 = value;
			}
		}
		private WebString m_ExtraField3 = "";
		public string ExtraField3 {
			get {
				return m_ExtraField3;
			}
			set {
				m_ExtraField3 = value;
			}
		}

		public AssetData_Printer() {
		}

		/// <summary>
		/// Only the three identifying fields are set; IsSelected stays true and the extra fields
		/// stay empty.
		/// </summary>
		public AssetData_Printer(WebString var_Manufacturer, WebString var_Model, WebString var_SerialNumber) {
			m_Manufacturer = var_Manufacturer;
			m_Model = var_Model;
			m_SerialNumber = var_SerialNumber;
		}

		public XmlElement GetXmlData(XmlDocument xmlDoc) {
			XmlElement elData = xmlDoc.CreateElement(ElementName);
			elData.SetAttribute(Attribute_Manufacturer, m_Manufacturer);
			elData.SetAttribute(Attribute_Model, m_Model);
			elData.SetAttribute(Attribute_SerialNumber, m_SerialNumber);
			// The flag is written with bool.ToString, so it appears as True or False.
			elData.SetAttribute(Attribute_IsSelected, m_IsSelected.ToString());

			elData.SetAttribute(Attribute_ExtraField1, m_ExtraField1);
			elData.SetAttribute(Attribute_ExtraField2, m_ExtraField2);
			elData.SetAttribute(Attribute_ExtraField3, m_ExtraField3);
			return elData;
		}

		public void LoadFromXml(XmlElement elData) {
			// GetAttribute returns an empty string for a missing attribute, so absent text
			// attributes load as empty rather than keeping earlier values.
			m_Manufacturer = elData.GetAttribute(Attribute_Manufacturer);
			m_Model = elData.GetAttribute(Attribute_Model);
			m_SerialNumber = elData.GetAttribute(Attribute_SerialNumber);
			// The current flag, true on a new object, is passed to the helper along with the
			// attribute name.
			m_IsSelected = Functions.Xml.GetAttributeBool(elData, Attribute_IsSelected, m_IsSelected);

			m_ExtraField1 = elData.GetAttribute(Attribute_ExtraField1);
			m_ExtraField2 = elData.GetAttribute(Attribute_ExtraField2);
			m_ExtraField3 = elData.GetAttribute(Attribute_ExtraField3);
		}

		public void LoadFromDatabase(System.Data.SqlClient.SqlDataReader rdrLoad) {
			// The row must already be positioned by Read. Its columns must come in this fixed
			// order: id, manufacturer, model, serial number, selection flag, then the three extra
			// fields.
			m_id = DataReader.GetInt32(rdrLoad, 0);
			m_Manufacturer = DataReader.GetString(rdrLoad, 1);
			m_Model = DataReader.GetString(rdrLoad, 2);
			m_SerialNumber = DataReader.GetString(rdrLoad, 3);
			m_IsSelected = DataReader.GetBoolean(rdrLoad, 4);
			m_ExtraField1 = DataReader.GetString(rdrLoad, 5);
			m_ExtraField2 = DataReader.GetString(rdrLoad, 6);
			m_ExtraField3 = DataReader.GetString(rdrLoad, 7);
		}

		public AlvaVia.WebServiceForEndUser.AssetData_Printer ConvertToWebServiceData() {
			AlvaVia.WebServiceForEndUser.AssetData_Printer data = new AlvaVia.WebServiceForEndUser.AssetData_Printer();
			data.Manufacturer = m_Manufacturer;
			data.Model = m_Model;
			data.SerialNumber = m_SerialNumber;
			data.IsSelected = m_IsSelected;
			data.ExtraField1 = m_ExtraField1;
			data.ExtraField2 = m_ExtraField2;
			data.ExtraField3 = m_ExtraField3;
			return data;
		}
	}
}
