/*
 * Holds one processor's data (device ID, model, manufacturer, speed, L2 cache size and external
 * clock) and moves it between four forms. The WMI constructor fills it from a Win32 management
 * object. LoadFromXml and LoadFromDatabase refill an instance made with the parameterless
 * constructor. GetXmlData turns it back into an XML element, and ConvertToWebServiceData turns it
 * into the web service type.
 */
using System.Xml;
using AlvaVia.Functions;

namespace AlvaVia.DataFromEndUser
{
	/// <summary>
	/// Class contains all data about the processor
	/// </summary>
	public class AssetData_Processor
	{
		#region Constants
		/// <summary>
		/// These names are the element and attribute names that GetXmlData writes and LoadFromXml
		/// reads. Four of them (DeviceID, Manufacturer, L2CacheSize, ExtClock) are also passed to
		/// WMI as property names, so renaming one changes both formats.
		/// </summary>
		public const string ElementName="Processor";
		public const string Attribute_Manufacturer="Manufacturer";
		public const string Attribute_Model="Model";
		public const string Attribute_Speed="Speed";
		public const string Attribute_L2CacheSize="L2CacheSize";
		public const string Attribute_ExtClock="ExtClock";
		public const string Attribute_DeviceID="DeviceID";
		#endregion

		#region Variables
		/// <summary>
		/// Only LoadFromDatabase or the id setter fill this field, and neither GetXmlData nor
		/// ConvertToWebServiceData carries it on.
		/// </summary>
		private int m_id;
		private WebString m_DeviceID="";

		private WebString m_Model="";
		private WebString m_Manufacturer="";
		/// <summary>
		/// -1 marks a number that was never read. WMI.GetItemPropertyUInt also returns -1 when a
		/// property is missing or is not a uint, so such values reach the XML as "-1".
		/// </summary>
		private int m_Speed=-1;
		private int m_L2CacheSize=-1;
		private int m_ExtClock=-1;
		#endregion

		#region Constructor
		/// <summary>
		/// The list loaders use this constructor and then fill the fields through LoadFromXml or
		/// LoadFromDatabase.
		/// </summary>
		public AssetData_Processor()
		{}

		public AssetData_Processor(System.Management.ManagementObject WMIObjectProcessor)
		{
			m_DeviceID=WMI.GetItemPropertyString(WMIObjectProcessor,AssetData_Processor.Attribute_DeviceID);
			// Model is read from the WMI property "Name" and Speed from "MaxClockSpeed", so these
			// two WMI names differ from their XML attribute names.
			m_Model=WMI.GetItemPropertyString(WMIObjectProcessor,"Name");
			m_Manufacturer=WMI.GetItemPropertyString(WMIObjectProcessor,AssetData_Processor.Attribute_Manufacturer);
			m_Speed=WMI.GetItemPropertyUInt(WMIObjectProcessor,"MaxClockSpeed");
			m_L2CacheSize=WMI.GetItemPropertyUInt(WMIObjectProcessor,AssetData_Processor.Attribute_L2CacheSize);
			m_ExtClock=WMI.GetItemPropertyUInt(WMIObjectProcessor,AssetData_Processor.Attribute_ExtClock);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Property id
		/// </summary>
		public int id
		{
			get {return (m_id);}
			set {m_id=value;}
		}

		/// <summary>
		/// Property DeviceID
		/// </summary>
		public string DeviceID
		{
			get {return (m_DeviceID);}
			set {m_DeviceID=value;}
		}

		/// <summary>
		/// Property Model
		/// </summary>
		public string Model
		{
			get {return (m_Model);}
			set {m_Model=value;}
		}

		/// <summary>
		/// Property Manufacturer
		/// </summary>
		public string Manufacturer
		{
			get {return (m_Manufacturer);}
			set {m_Manufacturer=value;}
		}

		/// <summary>
		/// Property Speed
		/// </summary>
		public int Speed
		{
			get {return (m_Speed);}
			set {m_Speed=value;}
		}

		/// <summary>
		/// Property L2CacheSize
		/// </summary>
		public int L2CacheSize
		{
			get {return (m_L2CacheSize);}
			set {m_L2CacheSize=value;}
		}

		/// <summary>
		/// Property ExtClock
		/// </summary>
		public int ExtClock
		{
			get {return (m_ExtClock);}
			set {m_ExtClock=value;}
		}
		#endregion

		#region Function GetXmlData
		public XmlElement GetXmlData(XmlDocument xmlDoc)
		{
			// The element is created by xmlDoc but not appended to it, so the caller must insert
			// the returned element, as the list's GetXmlData does.
			XmlElement el=xmlDoc.CreateElement(AssetData_Processor.ElementName);
			el.SetAttribute(AssetData_Processor.Attribute_Manufacturer,m_Manufacturer);
			el.SetAttribute(AssetData_Processor.Attribute_Model,m_Model);
			el.SetAttribute(AssetData_Processor.Attribute_Speed,m_Speed.ToString());
			el.SetAttribute(AssetData_Processor.Attribute_L2CacheSize,m_L2CacheSize.ToString());
			el.SetAttribute(AssetData_Processor.Attribute_ExtClock,m_ExtClock.ToString());
			el.SetAttribute(AssetData_Processor.Attribute_DeviceID,m_DeviceID);
			return (el);
		}

		#endregion

		#region Function LoadFromXml

		public void LoadFromXml(XmlElement elData)
		{
			// XmlElement.GetAttribute returns an empty string for a missing attribute, so the
			// string fields become "" instead of keeping their earlier values. The integer reads
			// pass the current field value as their third argument.
			m_Manufacturer=elData.GetAttribute(AssetData_Processor.Attribute_Manufacturer);
			m_Model=elData.GetAttribute(AssetData_Processor.Attribute_Model);
			m_Speed=Xml.GetAttributeInt(elData,AssetData_Processor.Attribute_Speed,m_Speed);
			m_L2CacheSize=Xml.GetAttributeInt(elData,AssetData_Processor.Attribute_L2CacheSize,m_L2CacheSize);
			m_ExtClock=Xml.GetAttributeInt(elData,AssetData_Processor.Attribute_ExtClock,m_ExtClock);
			m_DeviceID=elData.GetAttribute(AssetData_Processor.Attribute_DeviceID);
		}

		#endregion

		#region Function LoadFromDatabase
		public void LoadFromDatabase(System.Data.SqlClient.SqlDataReader rdrLoad)
		{
			// Columns are read by fixed position: 0 id, 1 Manufacturer, 2 Model, 3 Speed, 4
			// L2CacheSize, 5 ExtClock, 6 DeviceID. The query must select them in this order, and
			// the reader must already be on a row.
			m_id=SqlSupport.DataReader.GetInt32(rdrLoad,0);
			m_Manufacturer=SqlSupport.DataReader.GetString(rdrLoad,1);
			m_Model=SqlSupport.DataReader.GetString(rdrLoad,2);
			m_Speed=SqlSupport.DataReader.GetInt32(rdrLoad,3);
			m_L2CacheSize=SqlSupport.DataReader.GetInt32(rdrLoad,4);
			m_ExtClock=SqlSupport.DataReader.GetInt32(rdrLoad,5);
			m_DeviceID=SqlSupport.DataReader.GetString(rdrLoad,6);
		}
		#endregion

		#region Function ConvertToWebServiceData
		public AlvaVia.WebServiceForEndUser.AssetData_Processor ConvertToWebServiceData()
		{
			// Every field except id is copied into the same-named type from the web service
			// namespace.
			AlvaVia.WebServiceForEndUser.AssetData_Processor obj=new AlvaVia.WebServiceForEndUser.AssetData_Processor();
			obj.Manufacturer=Manufacturer;
			obj.Model=Model;
			obj.Speed=Speed;
			obj.L2CacheSize=L2CacheSize;
			obj.ExtClock=ExtClock;
			obj.DeviceID=DeviceID;
			return (obj);
		}
		#endregion

	}
}
