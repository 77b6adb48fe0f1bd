using System.Xml;
using System.Data.SqlClient;
using System.Management;
using AlvaVia.Functions;
using AlvaVia.SqlSupport;

namespace AlvaVia.DataFromEndUser
{
	/// <summary>
	/// This class represents the data structure of the Computer Asset.
	/// </summary>

	public class AssetData_Computer
	{
		public const string ElementName = "Computer";		// Element in the XML data
		public const string Attribute_Manufacturer = "Manufacturer";
		public const string Attribute_Model = "Model";
		public const string Attribute_SerialNumber = "SerialNumber";
		public const string Attribute_ChassisType = "ChassisType";
		public const string Attribute_IsSelected = "IsSelected";

		/// <summary>
		/// The SMBIOS system enclosure types, as Win32_SystemEnclosure reports them.
		/// </summary>
		public enum EnumChassisType
		{
			Other = 1,
			Unknown = 2,
			Desktop = 3,
			LowProfileDesktop = 4,
			PizzaBox = 5,
			MiniTower = 6,
			Tower = 7,
			Portable = 8,
			Laptop = 9,
			Notebook = 10,
			HandHeld = 11,
			DockingStation = 12,
			AllInOne = 13,
			SubNotebook = 14,
			SpaceSaving = 15,
			LunchBox = 16,
			MainSystemChassis = 17,
			ExpansionChassis = 18,
			SubChassis = 19,
			BusExpansionChassis = 20,
			PeripheralChassis = 21,
			StorageChassis = 22,
			RackMountChassis = 23,
			SealedCasePC = 24
		}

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

		private EnumChassisType m_ChassisType = EnumChassisType.Unknown;
		public EnumChassisType ChassisType
		{
			get { return m_ChassisType; }
			set { m_ChassisType = value; }
		}

		/// <summary>
		/// A new computer counts as selected until the user or loaded data says otherwise.
		/// </summary>
		private bool m_IsSelected = true;
		public bool IsSelected
		{
			get { return m_IsSelected; }
			set { m_IsSelected = value; }
		}

		/// <summary>
		/// This event is fired when the BGWorker thread is about to start executing a step.
		/// </summary>
		/// <param name="description">Description of the step.</param>
		public event Constants.delegateOnScanStepStart OnScanStepStart;
		private void Fire_OnScanStepStart(string description)
		{
			if (OnScanStepStart != null)
			{
				OnScanStepStart(description);
			}
		}

		/// <summary>
		/// Takes the maker and model of the first computer system, the serial number of the first
		/// BIOS and the first chassis type of the first enclosure.
		/// </summary>
		public void LoadData()
		{
			Fire_OnScanStepStart("Win32_ComputerSystem");
			foreach(ManagementObject WMIObjectComputer in WMI.GetWMICollection("SELECT * FROM Win32_ComputerSystem"))
			{
				m_Manufacturer = WMI.GetItemPropertyString(WMIObjectComputer, Attribute_Manufacturer);
				m_Model = WMI.GetItemPropertyString(WMIObjectComputer, Attribute_Model);
				break;
			}

			Fire_OnScanStepStart("Win32_BIOS");
			foreach(ManagementObject WMIObjectBIOS in WMI.GetWMICollection("SELECT * FROM Win32_BIOS"))
			{
				m_SerialNumber = WMI.GetItemPropertyString(WMIObjectBIOS, Attribute_SerialNumber);
				break;
			}

			Fire_OnScanStepStart("Win32_SystemEnclosure");
			foreach(ManagementObject WMIObjectEnclosure in WMI.GetWMICollection("SELECT * FROM Win32_SystemEnclosure"))
			{
				m_ChassisType = (EnumChassisType)WMI.GetItemPropertyUInt16Array(WMIObjectEnclosure, "ChassisTypes", 0);
				break;
			}
		}

		public XmlElement GetXmlData(XmlDocument xmlDoc)
		{
			XmlElement elNew = xmlDoc.CreateElement(ElementName);
			elNew.SetAttribute(Attribute_Manufacturer, m_Manufacturer);
			elNew.SetAttribute(Attribute_Model, m_Model);
			elNew.SetAttribute(Attribute_SerialNumber, m_SerialNumber);
			elNew.SetAttribute(Attribute_ChassisType, ((int)m_ChassisType).ToString());
			elNew.SetAttribute(Attribute_IsSelected, m_IsSelected.ToString());
			return elNew;
		}

		public void LoadFromXml(XmlElement elData)
		{
			m_Manufacturer = elData.GetAttribute(Attribute_Manufacturer);
			m_Model = elData.GetAttribute(Attribute_Model);
			m_SerialNumber = elData.GetAttribute(Attribute_SerialNumber);
			m_ChassisType = (EnumChassisType)Xml.GetAttributeInt(elData, Attribute_ChassisType, (int)m_ChassisType);
			m_IsSelected = Xml.GetAttributeBool(elData, Attribute_IsSelected, m_IsSelected);
		}

		/// <summary>
		/// Reads by column position. The query must return id, manufacturer, model, serial,
		/// chassis type and selected in that order.
		/// </summary>
		public void LoadFromDatabase(SqlDataReader rdrLoad)
		{
			m_id = DataReader.GetInt32(rdrLoad, 0);
			m_Manufacturer = DataReader.GetString(rdrLoad, 1);
			m_Model = DataReader.GetString(rdrLoad, 2);
			m_SerialNumber = DataReader.GetString(rdrLoad, 3);
			m_ChassisType = (EnumChassisType)DataReader.GetInt32(rdrLoad, 4);
			m_IsSelected = DataReader.GetBoolean(rdrLoad, 5);
		}

		public AlvaVia.WebServiceForEndUser.AssetData_Computer ConvertToWebServiceData()
		{
			AlvaVia.WebServiceForEndUser.AssetData_Computer obj = new AlvaVia.WebServiceForEndUser.AssetData_Computer();
			obj.Manufacturer = this.Manufacturer;
			obj.Model = this.Model;
			obj.SerialNumber = this.SerialNumber;
			obj.ChassisType = (int)this.ChassisType;
			obj.IsSelected = this.IsSelected;
			return obj;
		}
	}
}
