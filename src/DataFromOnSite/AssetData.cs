/*
 * Holds one asset transaction recorded on site: a header (unique GUID, local timestamp with its
 * UTC offset in minutes, user, computer, IP address, transaction type and descriptive person,
 * business unit, site and stock fields) plus a list of item records. The header can be filled from
 * the local machine by Initialize, read back from an XML element, or read from a stored procedure
 * that returns the header row and then the items as a second result set. It can be written out as
 * an XML document or copied into the web service's own AssetData type. In every format, the items
 * are read and written by AssetData_ItemList's matching method, and the transaction type travels
 * as its enum name, turned back into the enum by EnumTransactionType_FromString.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using AlvaVia.Functions;
using AlvaVia.SqlSupport;

using AlvaVia.WebServiceForOnSite;

namespace AlvaVia.DataFromOnSite
{
	/// <summary>
	/// Summary description for AssetData.
	/// </summary>
	public class AssetData
	{
		#region XML attribute names
		//xml element names
		public const string ElementName = "AssetDataFromOnSite";
		//xml attribute names for main part
		public const string Attribute_UniqueValue = "UniqueValue";
		public const string Attribute_CurrentDate = "CurrentDate";
		public const string Attribute_CurrentUTCOffset = "CurrentUTCOffset";
		public const string Attribute_CurrentUser = "CurrentUser";
		public const string Attribute_CurrentComputer = "CurrentComputer";
		public const string Attribute_CurrentIPAddress = "CurrentIPAddress";
		public const string Attribute_TransactionType = "TransactionType";
		public const string Attribute_ItemType = "ItemType";
		public const string Attribute_AdditionalData_FirstName = "AdditionalData_FirstName";
		public const string Attribute_AdditionalData_LastName = "AdditionalData_LastName";
		public const string Attribute_AdditionalData_BusinessUnitName = "AdditionalData_BusinessUnitName";
		public const string Attribute_AdditionalData_BusinessUnitCode = "AdditionalData_BusinessUnitCode";
		public const string Attribute_AdditionalData_CountryName = "AdditionalData_CountryName";
		public const string Attribute_AdditionalData_CountryCode = "AdditionalData_CountryCode";
		public const string Attribute_AdditionalData_City = "AdditionalData_City";
		public const string Attribute_AdditionalData_SiteName = "AdditionalData_SiteName";
		public const string Attribute_AdditionalData_SiteCode = "AdditionalData_SiteCode";
		public const string Attribute_AdditionalData_SiteAlias = "AdditionalData_SiteAlias";
		public const string Attribute_AdditionalData_StockTypeName = "AdditionalData_StockTypeName";
		public const string Attribute_AdditionalData_StockTypeCode = "AdditionalData_StockTypeCode";
		public const string Attribute_AdditionalData_ActionType = "AdditionalData_ActionType";
		#endregion 
		#region local data variables
		/// <summary>
		/// Database row id; only LoadFromDatabase and the id setter change it, and neither
		/// GetXmlData nor ConvertToWebServiceData carries it.
		/// </summary>
		private int m_id;
		/// <summary>
		/// Offset from UTC in minutes, not hours or ticks.
		/// </summary>
		private int m_CurrentUTCOffset;
		/// <summary>
		/// Starts as EnumTransactionType.Unknown, the enum's zero value, until set or loaded.
		/// </summary>
		private EnumTransactionType m_TransactionType;
		//sub classes
		private AssetData_ItemList m_AssetData_ItemList;
		#endregion
		#region enums conversions

        /// <summary>
        /// Convert string to enum
        /// </summary>
        /// <param name="value">string value to convert</param>
        /// <returns>Return Transaction type</returns>
		public static EnumTransactionType EnumTransactionType_FromString(string value)
		{
			// Matching is exact and case-sensitive, and the strings are the enum member names, so
			// GetXmlData's ToString output round-trips; "receiveother", an empty string or null
			// all fall to the default and give Unknown.
			switch ( value )
			{
				case "ReceiveFromEndUser":
					return EnumTransactionType.ReceiveFromEndUser;
				case "ReceiveFromDelivery":
					return EnumTransactionType.ReceiveFromDelivery;
				case "ReceiveFromRepair":
					return EnumTransactionType.ReceiveFromRepair;
				case "ReceiveOther":
					return EnumTransactionType.ReceiveOther;
				case "RemoveDemaged":
					return EnumTransactionType.RemoveDemaged;
				case "RemoveLostOrStolen":
					return EnumTransactionType.RemoveLostOrStolen;
				case "RemoveSentToRepair":
					return EnumTransactionType.RemoveSentToRepair;
                case "RemoveDisposal":
                    return EnumTransactionType.RemoveDisposal;
				default:
					return EnumTransactionType.Unknown;
			}
		}

        /// <summary>
        /// Convert string to enum
        /// </summary>
        /// <param name="value">string value</param>
        /// <returns>Return type of Item</returns>
		public static EnumItemType EnumItemType_FromString(string value)
		{
			// Exact, case-sensitive match on the member names; any other text, including null,
			// gives EnumItemType.Unknown.
			switch ( value )
			{
				case "Computer":
					return EnumItemType.Computer;
				case "Monitor":
					return EnumItemType.Monitor;
				case "Mobile":
					return EnumItemType.Mobile;
				case "PDA":
					return EnumItemType.PDA;
				case "Printer":
					return EnumItemType.Printer;
				case "Scanner":
					return EnumItemType.Scanner;
				case "DockingStation":
					return EnumItemType.DockingStation;
				case "Accessories":
					return EnumItemType.Accessories;
				case "ThinClient":
					return EnumItemType.ThinClient;
				case "NetworkPrinter":
					return EnumItemType.NetworkPrinter;
				case "NetworkScanner":
					return EnumItemType.NetworkScanner;
				default:
					return EnumItemType.Unknown;
			}
		}

		#endregion
		#region local data variables
		/// <summary>
		/// Stays Guid.Empty until Initialize or a load assigns a real value.
		/// </summary>
		private Guid m_UniqueValue = Guid.Empty;
		/// <summary>
		/// Set to the local time at construction; Initialize sets it again, so the stored time is
		/// that of the Initialize call when one is made.
		/// </summary>
		private DateTime m_CurrentDate = DateTime.Now;
		/// <summary>
		/// True by default; only a load whose source has no offset value (no XML attribute, or a
		/// database NULL) sets it to false.
		/// </summary>
		private bool m_CurrentUTCSpecified = true;
		/// <summary>
		/// These text fields start as empty strings rather than null, so a new object can be
		/// serialized before any of them is set.
		/// </summary>
		private string m_CurrentUser = "";
		private string m_CurrentComputer = "";
		private string m_CurrentIPAddress ="";
		private string m_AdditionalData_FirstName ="";
		private string m_AdditionalData_LastName = "";
		private string m_AdditionalData_BusinessUnitName ="";
		private string m_AdditionalData_BusinessUnitCode = "";
		private string m_AdditionalData_CountryName = "";
		private string m_AdditionalData_CountryCode ="";
		private string m_AdditionalData_City = "";
		private string m_AdditionalData_SiteName = "";
		private string m_AdditionalData_SiteCode = "";
		private string m_AdditionalData_SiteAlias = "";
		private string m_AdditionalData_StockTypeName = "";
		private string m_AdditionalData_StockTypeCode = "";
		private string m_AdditionalData_ActionType = "";
		#endregion

        /// <summary>
        /// Constructor
        /// </summary>
		public AssetData()
		{
			// The item list is created here so that ClearItems, AddNewItem and the load and save
			// methods can use it on a new object.
			m_AssetData_ItemList = new AssetData_ItemList();
		}

		#region public properties
		/// <summary>
		/// Transaction type with enum conversions.
		/// </summary>
		public EnumTransactionType TransactionType
		{
			get{ return m_TransactionType; }
			set{ m_TransactionType = value; }
		}

        /// <summary>
        /// Transaction type basic
        /// </summary>
		public EnumBasicTransactionType BasicTransactionType
		{
			get
			{
				// Collapses the detailed type into a direction: the four Receive* members give
				// Receive, the four Remove* members give Remove, and Unknown or any unlisted value
				// gives Unknown. For example, RemoveLostOrStolen maps to Remove.
				switch ( m_TransactionType )
				{
					case EnumTransactionType.ReceiveFromEndUser:
						return EnumBasicTransactionType.Receive;
					case EnumTransactionType.ReceiveFromDelivery:
						return EnumBasicTransactionType.Receive;
					case EnumTransactionType.ReceiveFromRepair:
						return EnumBasicTransactionType.Receive;
					case EnumTransactionType.ReceiveOther:
						return EnumBasicTransactionType.Receive;
					case EnumTransactionType.RemoveDemaged:
						return EnumBasicTransactionType.Remove;
					case EnumTransactionType.RemoveLostOrStolen:
						return EnumBasicTransactionType.Remove;
                    case EnumTransactionType.RemoveSentToRepair:
						return EnumBasicTransactionType.Remove;
                    case EnumTransactionType.RemoveDisposal:
                        return EnumBasicTransactionType.Remove;
					default:
						return EnumBasicTransactionType.Unknown;
				}
			}
		}

        /// <summary>
        /// ID property
        /// </summary>
		public int id
		{
			get{ return m_id; }
			set{ m_id = value; }
		}

        /// <summary>
        /// GUID property
        /// </summary>
		public Guid UniqueValue
		{
			get{ return m_UniqueValue; }
			set{ m_UniqueValue = value; }
		}

        /// <summary>
        /// Current date property
        /// </summary>
		public DateTime CurrentDate
		{
			get{ return m_CurrentDate; }
			set{ m_CurrentDate = value; }
		}

        /// <summary>
        /// Current time zone property
        /// </summary>
		public int CurrentUTCOffset
		{
			get{ return m_CurrentUTCOffset; }
			set{ m_CurrentUTCOffset = value; }
		}

        /// <summary>
        /// Current time zone specified property
        /// </summary>
		public bool CurrentUTCSpecified
		{
			get{ return m_CurrentUTCSpecified; }
			set{ m_CurrentUTCSpecified = value; }
		}

        /// <summary>
        /// Current user property
        /// </summary>
		public string CurrentUser
		{
			get{ return m_CurrentUser; }
			set{ m_CurrentUser = value; }
		}

        /// <summary>
        /// Current computer property
        /// </summary>
		public string CurrentComputer
		{
			get{ return m_CurrentComputer; }
			set{ m_CurrentComputer = value; }
		}

        /// <summary>
        /// Current IP address property
        /// </summary>
		public string CurrentIPAddress
		{
			get{ return m_CurrentIPAddress; }
			set{ m_CurrentIPAddress = value; }
		}
		
        /// <summary>
        /// first name property
        /// </summary>
		public string AdditionalData_FirstName
		{
			get{ return m_AdditionalData_FirstName; }
			set{ m_AdditionalData_FirstName = value; }
		}

        /// <summary>
        /// last name property
        /// </summary>
		public string AdditionalData_LastName
		{
			get{ return m_AdditionalData_LastName; }
			set{ m_AdditionalData_LastName = value; }
		}
	
        /// <summary>
        /// business unit name property
        /// </summary>
		public string AdditionalData_BusinessUnitName
		{
			get{ return m_AdditionalData_BusinessUnitName; }
			set{ m_AdditionalData_BusinessUnitName = value; }
		}
	
        /// <summary>
        /// business unit code property
        /// </summary>
		public string AdditionalData_BusinessUnitCode
		{
			get{ return m_AdditionalData_BusinessUnitCode; }
			set{ m_AdditionalData_BusinessUnitCode = value; }
		}
	
        /// <summary>
        /// country name property
        /// </summary>
		public string AdditionalData_CountryName
		{
			get{ return m_AdditionalData_CountryName; }
			set{ m_AdditionalData_CountryName = value; }
		}
	
        /// <summary>
        /// country code property
        /// </summary>
		public string AdditionalData_CountryCode
		{
			get{ return m_AdditionalData_CountryCode; }
			set{ m_AdditionalData_CountryCode = value; }
		}
	
        /// <summary>
        /// city property
        /// </summary>
		public string AdditionalData_City
		{
			get{ return m_AdditionalData_City; }
			set{ m_AdditionalData_City = value; }
		}
	
        /// <summary>
        /// site name property
        /// </summary>
		public string AdditionalData_SiteName
		{
			get{ return m_AdditionalData_SiteName; }
			set{ m_AdditionalData_SiteName = value; }
		}
	
        /// <summary>
        /// site code property
        /// </summary>
		public string AdditionalData_SiteCode
		{
			get{ return m_AdditionalData_SiteCode; }
			set{ m_AdditionalData_SiteCode = value; }
		}
	
        /// <summary>
        /// site alias property
        /// </summary>
		public string AdditionalData_SiteAlias
		{
			get{ return m_AdditionalData_SiteAlias; }
			set{  m_AdditionalData_SiteAlias= value; }
		}
	
        /// <summary>
        /// stock type name property
        /// </summary>
		public string AdditionalData_StockTypeName
		{
			get{ return m_AdditionalData_StockTypeName; }
			set{ m_AdditionalData_StockTypeName= value; }
		}
	
        /// <summary>
        /// stock type code property
        /// </summary>
		public string AdditionalData_StockTypeCode
		{
			get{ return m_AdditionalData_StockTypeCode; }
			set{ m_AdditionalData_StockTypeCode= value; }
		}
	
        /// <summary>
        /// action type name property
        /// </summary>
		public string AdditionalData_ActionType
		{
			get{ return m_AdditionalData_ActionType; }
			set{ m_AdditionalData_ActionType= value; }
		}
	
        /// <summary>
        /// Datafrom On site object
        /// </summary>
		public AssetData_ItemList AssetData_ItemList
		{
			// LoadFromXml and LoadFromDatabase go through this getter, so items load into whatever
			// list is assigned at that moment.
			get{ return m_AssetData_ItemList; } 
			set{ m_AssetData_ItemList = value; } 
		}
		#endregion
		#region public methods

        /// <summary>
        /// Init data
        /// </summary>
		public void Initialize()
		{
            // Each call makes a new GUID, so calling Initialize twice gives the same object two
            // different identities.
            m_UniqueValue = System.Guid.NewGuid();
            m_CurrentDate = DateTime.Now;
            // GetUtcOffset is evaluated for the stored date, so daylight saving in force at that
            // moment is included; the TimeSpan becomes whole minutes, e.g. two hours ahead gives
            // 120 and three and a half hours behind gives -210.
            m_CurrentUTCOffset = (int)TimeZone.CurrentTimeZone.GetUtcOffset(m_CurrentDate).TotalMinutes;
            // The offset has just been computed locally, so it is marked as known.
            m_CurrentUTCSpecified = true;
            m_CurrentUser = Functions.GeneralLocalData.GetCurrentUserName();
            m_CurrentComputer = Functions.GeneralLocalData.GetCompuerName();
            m_CurrentIPAddress = Functions.GeneralLocalData.GetIPAddress();
		}

        /// <summary>
        /// Clear local Data item
        /// </summary>
		public void ClearItems()
		{
			// Only the items are removed; the header fields keep their values.
			m_AssetData_ItemList.Clear();
		}

        /// <summary>
        /// Insert new item
        /// </summary>
        /// <param name="ItemType">item type</param>
        /// <param name="ProductNumber">Product number</param>
        /// <param name="SerialNumber">serial number</param>
        /// <param name="ExtraField1">extra field</param>
        /// <param name="ExtraField2">extra field</param>
        /// <param name="ExtraField3">extra field</param>
        /// <param name="ExtraCheckBox1">extra check box</param>
		public void AddNewItem(EnumItemType ItemType,string ProductNumber,string SerialNumber, 
            string ExtraField1,string ExtraField2,string ExtraField3,bool ExtraCheckBox1)
		{
			// The arguments go to the AssetData_Item constructor in the same order they arrive
			// here.
			m_AssetData_ItemList.Add( new AssetData_Item( ItemType,ProductNumber,
                SerialNumber,ExtraField1,ExtraField2,ExtraField3,ExtraCheckBox1 ) );
		}

        /// <summary>
        /// Convert data to xml document
        /// </summary>
        /// <returns>xml document</returns>
		public XmlDocument GetXmlData()
		{
			// A new document is built on every call, holding a single root element named by
			// ElementName.
			XmlDocument xmlDoc = new XmlDocument();
			XmlElement elData = xmlDoc.CreateElement( AssetData.ElementName );
			//save main data
			elData.SetAttribute( Attribute_UniqueValue, m_UniqueValue.ToString() );
			// Fixed pattern with a 24-hour clock and the invariant culture, so the text does not
			// depend on the machine's regional settings; the time zone is not part of this string
			// and travels in CurrentUTCOffset.
			elData.SetAttribute( Attribute_CurrentDate, m_CurrentDate.ToString( "yyyyMMdd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture ) );
			// Written even when m_CurrentUTCSpecified is false, so a document saved from such an
			// object still carries an offset attribute.
			elData.SetAttribute( Attribute_CurrentUTCOffset, m_CurrentUTCOffset.ToString() );
			elData.SetAttribute( Attribute_CurrentUser, m_CurrentUser );
			elData.SetAttribute( Attribute_CurrentComputer, m_CurrentComputer );
			elData.SetAttribute( Attribute_CurrentIPAddress, m_CurrentIPAddress );
			// The enum member name is written, the form EnumTransactionType_FromString expects
			// when reading.
			elData.SetAttribute( Attribute_TransactionType, m_TransactionType.ToString() );
			//--Additional data
			elData.SetAttribute( Attribute_AdditionalData_FirstName, m_AdditionalData_FirstName );
			elData.SetAttribute( Attribute_AdditionalData_LastName, m_AdditionalData_LastName );
			elData.SetAttribute( Attribute_AdditionalData_BusinessUnitName, m_AdditionalData_BusinessUnitName );
			elData.SetAttribute( Attribute_AdditionalData_BusinessUnitCode, m_AdditionalData_BusinessUnitCode );
			elData.SetAttribute( Attribute_AdditionalData_CountryName, m_AdditionalData_CountryName );
			elData.SetAttribute( Attribute_AdditionalData_CountryCode, m_AdditionalData_CountryCode );
			elData.SetAttribute( Attribute_AdditionalData_City, m_AdditionalData_City );
			elData.SetAttribute( Attribute_AdditionalData_SiteName, m_AdditionalData_SiteName );
			elData.SetAttribute( Attribute_AdditionalData_SiteCode, m_AdditionalData_SiteCode );
			elData.SetAttribute( Attribute_AdditionalData_SiteAlias, m_AdditionalData_SiteAlias );
			elData.SetAttribute( Attribute_AdditionalData_StockTypeName, m_AdditionalData_StockTypeName );
			elData.SetAttribute( Attribute_AdditionalData_StockTypeCode, m_AdditionalData_StockTypeCode );
			// Every additional-data field is written, including empty ones, so the saved document
			// always has the full set of attributes.
			elData.SetAttribute( Attribute_AdditionalData_ActionType, m_AdditionalData_ActionType );
			//add main element to document
			xmlDoc.AppendChild( elData );
			//save sub element items
			elData.AppendChild( m_AssetData_ItemList.GetXmlData( xmlDoc ) );
			//return xml data
			return xmlDoc;
		}

        /// <summary>
        /// Load data from xml element
        /// </summary>
        /// <param name="elData">xml element</param>
		public void LoadFromXml( XmlElement elData )
		{
			//get main data
			m_UniqueValue = Xml.GetAttributeGuid( elData, Attribute_UniqueValue, m_UniqueValue );
			// Each of these three helper calls passes the attribute name and the field's current
			// value.
			m_CurrentDate = Xml.GetAttributeDatetime( elData, Attribute_CurrentDate, m_CurrentDate );
			m_CurrentUTCOffset = Xml.GetAttributeInt( elData, Attribute_CurrentUTCOffset, m_CurrentUTCOffset );
			// The flag reflects only whether the attribute exists, so a document produced by
			// GetXmlData always loads with this flag set to true.
			m_CurrentUTCSpecified = elData.HasAttribute( Attribute_CurrentUTCOffset );
			// XmlElement.GetAttribute returns an empty string for a missing attribute, so absent
			// text fields become empty rather than null.
			m_CurrentUser = elData.GetAttribute( Attribute_CurrentUser );
			m_CurrentComputer = elData.GetAttribute( Attribute_CurrentComputer );
			m_CurrentIPAddress = elData.GetAttribute( Attribute_CurrentIPAddress );
			// A missing or unrecognised type name loads as EnumTransactionType.Unknown instead of
			// failing.
			m_TransactionType = EnumTransactionType_FromString( elData.GetAttribute( Attribute_TransactionType ) );
			//--Additional data
			m_AdditionalData_FirstName = elData.GetAttribute( Attribute_AdditionalData_FirstName );
			m_AdditionalData_LastName = elData.GetAttribute( Attribute_AdditionalData_LastName );
			m_AdditionalData_BusinessUnitName = elData.GetAttribute( Attribute_AdditionalData_BusinessUnitName );
			m_AdditionalData_BusinessUnitCode = elData.GetAttribute( Attribute_AdditionalData_BusinessUnitCode );
			m_AdditionalData_CountryName = elData.GetAttribute( Attribute_AdditionalData_CountryName );
			m_AdditionalData_CountryCode = elData.GetAttribute( Attribute_AdditionalData_CountryCode );
			m_AdditionalData_City = elData.GetAttribute( Attribute_AdditionalData_City );
			m_AdditionalData_SiteName = elData.GetAttribute( Attribute_AdditionalData_SiteName );
			m_AdditionalData_SiteCode = elData.GetAttribute( Attribute_AdditionalData_SiteCode );
			m_AdditionalData_SiteAlias = elData.GetAttribute( Attribute_AdditionalData_SiteAlias );
			m_AdditionalData_StockTypeName = elData.GetAttribute( Attribute_AdditionalData_StockTypeName );
			m_AdditionalData_StockTypeCode = elData.GetAttribute( Attribute_AdditionalData_StockTypeCode );
			m_AdditionalData_ActionType = elData.GetAttribute( Attribute_AdditionalData_ActionType );
			//get sub element items
			foreach ( XmlNode node in elData.ChildNodes )
			{
				// Only element children are checked; text, whitespace and comment nodes are
				// skipped.
				if ( node.NodeType == XmlNodeType.Element )
				{
					switch ( node.Name )
					{
						// The ItemList child is handed to the current item list's own loader.
						case "ItemList":
							this.AssetData_ItemList.LoadFromXml( (XmlElement)node );
							break;
						default:
							// Any other child element name aborts the load; header fields assigned
							// above keep the values already read from this element.
							throw new Exception( string.Format("Unknown element {0} found in XML data.",node.Name));
					}
				}
			}
		}

        /// <summary>
        /// Get data from database
        /// </summary>
        /// <param name="Connection">SQL connection</param>
        /// <param name="id">Item id</param>
		public void LoadFromDatabase( SqlConnection Connection, int id )
		{
			// Both start as null so the finally block can close whichever of them was created
			// before a failure.
			SqlCommand cmd = null;
			SqlDataReader rdr = null;
			try
			{
				// The procedure is expected to return one header row, then a second result set
				// holding the items.
				cmd = Command.CreateCommandProcedure( Connection, "sp_AssetDataFromOnSite_Detail" );
				Command.SetParameterInt( cmd, 1, id );
				rdr = cmd.ExecuteReader();

				// When no row comes back for the id, nothing is changed, the item list is not
				// loaded and no error is raised.
				if ( rdr.Read() )
				{
					m_id = DataReader.GetInt32( rdr, 0 );
					m_UniqueValue = DataReader.GetGuid( rdr, 1 );
					m_CurrentDate = DataReader.GetDatetime( rdr, 2 );
					m_CurrentUser = DataReader.GetString( rdr, 3 );
					m_CurrentComputer = DataReader.GetString( rdr, 4 );
					m_CurrentIPAddress = DataReader.GetString( rdr, 5 );
					// The transaction type is stored as its enum name and converted with the same
					// rules as the XML path.
					m_TransactionType = EnumTransactionType_FromString(DataReader.GetString( rdr, 6 ));
					m_AdditionalData_FirstName = DataReader.GetString( rdr, 7 ); 
					m_AdditionalData_LastName = DataReader.GetString( rdr, 8 );
					m_AdditionalData_CountryName = DataReader.GetString( rdr, 9 );
					m_AdditionalData_CountryCode =  DataReader.GetString( rdr, 10 );
					m_AdditionalData_City = DataReader.GetString( rdr, 11 );
					m_AdditionalData_SiteName = DataReader.GetString( rdr, 12 );
					m_AdditionalData_SiteCode = DataReader.GetString( rdr, 13 );
					m_AdditionalData_SiteAlias = DataReader.GetString( rdr, 14 );
					// The columns are read by position, so this list must follow the procedure's
					// column order exactly; here column 15 is the stock type code and 16 the name,
					// in that order.
					m_AdditionalData_StockTypeCode = DataReader.GetString( rdr, 15 );
					m_AdditionalData_StockTypeName = DataReader.GetString( rdr, 16 );
					m_AdditionalData_BusinessUnitName = DataReader.GetString( rdr, 17 );
					m_AdditionalData_BusinessUnitCode = DataReader.GetString( rdr, 18 );
					m_AdditionalData_ActionType = DataReader.GetString( rdr, 19 );
					m_CurrentUTCOffset = DataReader.GetInt32( rdr, 20 );
					// Column 20 is checked for NULL separately, and the flag records whether the
					// database held an offset.
					m_CurrentUTCSpecified = !rdr.IsDBNull( 20 );
					// Moves the reader to the second result set before the item list reads from
					// it.
					rdr.NextResult();
					this.AssetData_ItemList.LoadFromDatabase( rdr );
				}
			}
			finally
			{
				// Runs on success and on failure; the reader is closed before the command that
				// created it.
				DataReader.Close( ref rdr );
				Command.Close( ref cmd );
			}
		}
        /// <summary>
        /// Convert data to webservice data
        /// </summary>
        /// <returns>Return webservice data</returns>
		public WebServiceForOnSite.AssetData ConvertToWebServiceData()
		{
			// Builds a fresh web service object each call; the id field is not copied.
			WebServiceForOnSite.AssetData wsData = new WebServiceForOnSite.AssetData();
			wsData.UniqueValue = m_UniqueValue;
			wsData.CurrentDate = m_CurrentDate;
			wsData.CurrentUTCOffset = m_CurrentUTCOffset;
			wsData.CurrentUser = m_CurrentUser;
			wsData.CurrentComputer = m_CurrentComputer;
			wsData.CurrentIPAddress = m_CurrentIPAddress;
			wsData.AdditionalData_FirstName = m_AdditionalData_FirstName;
			wsData.AdditionalData_LastName = m_AdditionalData_LastName;
			wsData.AdditionalData_BusinessUnitName = m_AdditionalData_BusinessUnitName;
			wsData.AdditionalData_BusinessUnitCode = m_AdditionalData_BusinessUnitCode;
			wsData.AdditionalData_CountryName = m_AdditionalData_CountryName;
			wsData.AdditionalData_CountryCode = m_AdditionalData_CountryCode;
			wsData.AdditionalData_City = m_AdditionalData_City;
			wsData.AdditionalData_SiteName = m_AdditionalData_SiteName;
			wsData.AdditionalData_SiteCode = m_AdditionalData_SiteCode;
			wsData.AdditionalData_SiteAlias = m_AdditionalData_SiteAlias;
			wsData.AdditionalData_StockTypeName = m_AdditionalData_StockTypeName;
			wsData.AdditionalData_StockTypeCode = m_AdditionalData_StockTypeCode;
			wsData.AdditionalData_ActionType = m_AdditionalData_ActionType;
			// This cast goes by the underlying integer, so the web service enum must list its
			// members in the same order as EnumTransactionType, or types will be swapped.
			wsData.TransactionType = (WebServiceForOnSite.EnumTransactionType)m_TransactionType;
			// Items are converted by the list's own method and attached as a whole.
			wsData.AssetData_ItemList = m_AssetData_ItemList.ConvertToWebServiceData();
			return wsData;
		}
		#endregion
		#region Enums
        /// <summary>
        /// Enum item type
        /// </summary>
		public enum EnumItemType
		{
			/// <summary>
			/// Unknown comes first so it has the value zero, the default for an unset field and the
			/// fallback of EnumItemType_FromString.
			/// </summary>
			Unknown,
			Computer,
			Monitor,
			Mobile,
			PDA,
			Printer,
			Scanner,
			DockingStation,
			Accessories,
			ThinClient,
			NetworkPrinter,
			NetworkScanner
		}

        /// <summary>
        /// Enum transaction type
        /// </summary>
		public enum EnumTransactionType
		{
			/// <summary>
			/// Unknown is zero, the default of m_TransactionType; member order sets the integers
			/// used by the cast in ConvertToWebServiceData.
			/// </summary>
			Unknown,
			ReceiveFromEndUser,
			ReceiveFromDelivery,
			ReceiveFromRepair,
			ReceiveOther,
			RemoveDemaged,
			RemoveLostOrStolen,
			RemoveSentToRepair,
            RemoveDisposal
		}

        /// <summary>
        /// Enum basic transaction type
        /// </summary>
		public enum EnumBasicTransactionType
		{
			/// <summary>
			/// Unknown is what BasicTransactionType returns for EnumTransactionType.Unknown and any
			/// unmapped value.
			/// </summary>
			Unknown,
			Receive,
			Remove
		}
		#endregion
	}
}
