/*
 * Gathers an inventory snapshot of the local machine: header fields about the user, computer and
 * transaction, plus seven hardware sections (computer, processors, network adapters, disk drives,
 * CD-ROM drives, monitors, printers). Initialize stamps a new identity, the date and the UTC
 * offset, and reads two query parameters. LoadData rebuilds every section through ClearContent and
 * then scans each one. Each section's scan-step event is forwarded out through OnScanStepStart.
 * The same data can be written to XML, read back from XML or from a stored procedure's result
 * sets, or copied into the web service type; these loaders fill the section objects already in
 * place rather than creating new ones.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Xml;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using AlvaVia.Functions;
using AlvaVia.SqlSupport;

namespace AlvaVia.DataFromEndUser
{
	public class AssetData
	{

		/// <summary>
		/// Name of the root element written by GetXmlData; LoadFromXml does not check the name of
		/// the element it is given.
		/// </summary>
		public const string ElementName = "AssetDataFromEndUser";

		/// <summary>
		/// Member names are written as text by ToString in GetXmlData and parsed back by
		/// EnumTransactionType_FromString, so renaming a member changes the stored text.
		/// ConvertToWebServiceData casts by underlying integer, so reordering members changes what
		/// is sent.
		/// </summary>
		public enum EnumTransactionType
		{
			Unknown,
			ReceiveNew,
			ReceiveReused,
			ReturnToStock,
			ReturnToBeRepaired,
			ReturnToBeDisposed,
			Audit
		}

		/// <summary>
		/// Coarse grouping derived by BasicTransactionType; Audit has no group of its own and maps
		/// to Unknown.
		/// </summary>
		public enum EnumBasicTransactionType
		{
			Unknown,
			Receive,
			Return
		}

		/// <summary>
		/// Raised with a short step description, once for the general data in LoadData and again
		/// whenever a section subscribed in ClearContent reports a step.
		/// </summary>
		public event	Constants.delegateOnScanStepStart	OnScanStepStart;

		/// <summary>
		/// Attribute names shared by GetXmlData and LoadFromXml; changing one means XML written
		/// earlier no longer loads that field.
		/// </summary>
		public const string	Attribute_UniqueValue					= "UniqueValue";
		public const string	Attribute_CurrentDate					= "CurrentDate";
		public const string	Attribute_CurrentUTCOffset				= "CurrentUTCOffset";
		public const string	Attribute_CurrentUser					= "CurrentUser";
		public const string	Attribute_CurrentUserEmail				= "CurrentUserEmail";
		public const string	Attribute_CurrentComputer				= "CurrentComputer";
		public const string	Attribute_CurrentIPAddress				= "CurrentIPAddress";
		public const string	Attribute_TransactionType				= "TransactionType";
		public const string	Attribute_AdditionalData_FirstName		= "AdditionalData_FirstName";
		public const string	Attribute_AdditionalData_LastName		= "AdditionalData_LastName";
		public const string	Attribute_AdditionalData_BusinessUnitName	= "AdditionalData_BusinessUnitName";
		public const string	Attribute_AdditionalData_BusinessUnitCode	= "AdditionalData_BusinessUnitCode";
		public const string	Attribute_AdditionalData_CountryName	= "AdditionalData_CountryName";
		public const string	Attribute_AdditionalData_CountryCode	= "AdditionalData_CountryCode";
		public const string	Attribute_AdditionalData_City			= "AdditionalData_City";
		public const string	Attribute_AdditionalData_SiteName		= "AdditionalData_SiteName";
		public const string	Attribute_AdditionalData_SiteCode		= "AdditionalData_SiteCode";
		public const string	Attribute_AdditionalData_SiteAlias		= "AdditionalData_SiteAlias";
		public const string	Attribute_AdditionalData_ReferenceNumber	= "AdditionalData_ReferenceNumber";
		public const string	Attribute_AdditionalData_TicketingTool	= "AdditionalData_TicketingTool";
		public const string	Attribute_AdditionalData_ActionType		= "AdditionalData_ActionType";
		public const string	Attribute_IsShared						= "IsShared";
		public const string	Attribute_HasDockingStation				= "HasDockingStation";
		public const string	Attribute_IsWebAcceptance				= "IsWebAcceptance";
		public const string	Attribute_ExternalReference				= "ExternalReference";
		public const string	Attribute_ExtraCheckBox1				= "ExtraCheckBox1";

		/// <summary>
		/// Stays Guid.Empty until Initialize, LoadFromXml or LoadFromDatabase sets it.
		/// </summary>
		private	Guid				m_UniqueValue								= Guid.Empty;
		/// <summary>
		/// Local time taken when the object is built; Initialize replaces it with the time of that
		/// call.
		/// </summary>
		private	DateTime			m_CurrentDate								= DateTime.Now;
		/// <summary>
		/// Offset from UTC in whole minutes, filled by Initialize or by either loader.
		/// </summary>
		private	int					m_CurrentUTCOffset;
		/// <summary>
		/// True unless a loaded source lacked the offset: LoadFromXml clears it when the attribute
		/// is missing, and LoadFromDatabase clears it when the column is null.
		/// </summary>
		private	bool				m_CurrentUTCSpecified						= true;
		private	WebString			m_CurrentUser								= "";
		private	WebString			m_CurrentUserEmail							= "";
		private	WebString			m_CurrentComputer							= "";
		private	WebString			m_CurrentIPAddress							= "";
		private	EnumTransactionType	m_TransactionType							= EnumTransactionType.Unknown;

		private	WebString			m_AdditionalData_TicketingTool				= "";
		private	WebString			m_AdditionalData_ActionType					= "";
		private	WebString			m_AdditionalData_ReferenceNumber			= "";
		private	WebString			m_AdditionalData_FirstName					= "";
		private	WebString			m_AdditionalData_LastName					= "";
		private	WebString			m_AdditionalData_BusinessUnitName			= "";
		private	WebString			m_AdditionalData_BusinessUnitCode			= "";
		private	WebString			m_AdditionalData_CountryName				= "";
		private	WebString			m_AdditionalData_CountryCode				= "";
		private	WebString			m_AdditionalData_City						= "";
		private	WebString			m_AdditionalData_SiteName					= "";
		private	WebString			m_AdditionalData_SiteCode					= "";
		private	WebString			m_AdditionalData_SiteAlias					= "";
		private	bool				m_IsShared									= false;
		private	bool				m_HasDockingStation							= false;
		private	bool				m_ExtraCheckBox1							= false;

		private	bool				m_IsWebAcceptance							= false;
		private	WebString			m_ExternalReference							= "";

		/// <summary>
		/// Sections start null but the constructor's ClearContent replaces each one straight away.
		/// </summary>
		private	AssetData_Computer				m_AssetDataComputer			= null;
		private	AssetData_ProcessorList			m_AssetDataProcessorList	= null;
		private	AssetData_NetworkAdapterList	m_AssetDataNetworkAdapterList	= null;
		private	AssetData_DiskDriveList			m_AssetDataDiskDriveList	= null;
		private	AssetData_CDROMDriveList		m_AssetDataCDROMDriveList	= null;
		private	AssetData_MonitorList			m_AssetDataMonitorList		= null;
		private	AssetData_PrinterList			m_AssetDataPrinterList		= null;

		/// <summary>
		/// Set only by LoadFromDatabase; GetXmlData and ConvertToWebServiceData do not carry it.
		/// </summary>
		private		int					m_id;

		/// <summary>
		/// Matches exact, case-sensitive text, so "audit", an empty string or any other value falls
		/// through to Unknown. The accepted strings equal ToString of each member, so a value
		/// written by GetXmlData reads back unchanged.
		/// </summary>
		private	static EnumTransactionType	EnumTransactionType_FromString(string value)
		{
			switch (value)
			{
				case "ReceiveNew":
					return EnumTransactionType.ReceiveNew;
				case "ReceiveReused":
					return EnumTransactionType.ReceiveReused;
				case "ReturnToStock":
					return EnumTransactionType.ReturnToStock;
				case "ReturnToBeRepaired":
					return EnumTransactionType.ReturnToBeRepaired;
				case "ReturnToBeDisposed":
					return EnumTransactionType.ReturnToBeDisposed;
				case "Audit":
					return EnumTransactionType.Audit;
			}
			return EnumTransactionType.Unknown;
		}

		/// <summary>
		/// Calling ClearContent here means every section property is non-null from the start, which
		/// LoadFromXml, LoadFromDatabase and the totals below rely on.
		/// </summary>
		public	AssetData()
		{
			ClearContent();
		}

		/// <summary>
		/// Discards the current sections and builds new empty ones, subscribing each to the
		/// forwarder. Sections assigned later through the public setters are not subscribed here,
		/// so their scan steps are not forwarded.
		/// </summary>
		private	void	ClearContent()
		{
			m_AssetDataComputer = new AssetData_Computer();
			m_AssetDataComputer.OnScanStepStart += new Constants.delegateOnScanStepStart(Subclass_OnScanStepStart);
			m_AssetDataProcessorList = new AssetData_ProcessorList();
			m_AssetDataProcessorList.OnScanStepStart	+= new Constants.delegateOnScanStepStart(Subclass_OnScanStepStart);
			m_AssetDataNetworkAdapterList = new AssetData_NetworkAdapterList();
			m_AssetDataNetworkAdapterList.OnScanStepStart	+= new Constants.delegateOnScanStepStart(Subclass_OnScanStepStart);
			m_AssetDataDiskDriveList = new AssetData_DiskDriveList();
			m_AssetDataDiskDriveList.OnScanStepStart	+= new Constants.delegateOnScanStepStart(Subclass_OnScanStepStart);
			m_AssetDataCDROMDriveList = new AssetData_CDROMDriveList();
			m_AssetDataCDROMDriveList.OnScanStepStart	+= new Constants.delegateOnScanStepStart(Subclass_OnScanStepStart);
			m_AssetDataMonitorList = new AssetData_MonitorList();
			m_AssetDataMonitorList.OnScanStepStart	+= new Constants.delegateOnScanStepStart(Subclass_OnScanStepStart);
			m_AssetDataPrinterList = new AssetData_PrinterList();
			m_AssetDataPrinterList.OnScanStepStart	+= new Constants.delegateOnScanStepStart(Subclass_OnScanStepStart);
		}

		/// <summary>
		/// The null check is needed because the event field is null when nobody has subscribed;
		/// raising it then would throw a NullReferenceException.
		/// </summary>
		private	void	Subclass_OnScanStepStart(string description)
		{
			if (OnScanStepStart != null)
				OnScanStepStart(description);
		}

		public EnumTransactionType TransactionType
		{
			get { return m_TransactionType; }
			set { m_TransactionType = value; }
		}

		/// <summary>
		/// Derived on each read from TransactionType. For example, ReturnToBeRepaired gives Return,
		/// while Audit and Unknown both give Unknown.
		/// </summary>
		public	EnumBasicTransactionType	BasicTransactionType
		{
			get
			{
				switch (m_TransactionType)
				{
					case AssetData.EnumTransactionType.ReceiveNew:
						return AssetData.EnumBasicTransactionType.Receive;
					case AssetData.EnumTransactionType.ReceiveReused:
						return AssetData.EnumBasicTransactionType.Receive;
					case AssetData.EnumTransactionType.ReturnToStock:
						return AssetData.EnumBasicTransactionType.Return;
					case AssetData.EnumTransactionType.ReturnToBeRepaired:
						return AssetData.EnumBasicTransactionType.Return;
					case AssetData.EnumTransactionType.ReturnToBeDisposed:
						return AssetData.EnumBasicTransactionType.Return;
				}
				return AssetData.EnumBasicTransactionType.Unknown;
			}
		}

		public int id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public Guid UniqueValue
		{
			get { return m_UniqueValue; }
			set { m_UniqueValue = value; }
		}

		public DateTime CurrentDate
		{
			get { return m_CurrentDate; }
			set { m_CurrentDate = value; }
		}

		public int CurrentUTCOffset
		{
			get { return m_CurrentUTCOffset; }
			set { m_CurrentUTCOffset = value; }
		}

		public bool CurrentUTCSpecified
		{
			get { return m_CurrentUTCSpecified; }
			set { m_CurrentUTCSpecified = value; }
		}

		public string CurrentUser
		{
			get { return m_CurrentUser; }
			set { m_CurrentUser = value; }
		}

		public string CurrentUserEmail
		{
			get { return m_CurrentUserEmail; }
			set { m_CurrentUserEmail = value; }
		}

		public string CurrentComputer
		{
			get { return m_CurrentComputer; }
			set { m_CurrentComputer = value; }
		}

		public string CurrentIPAddress
		{
			get { return m_CurrentIPAddress; }
			set { m_CurrentIPAddress = value; }
		}

		public string AdditionalData_TicketingTool
		{
			get { return m_AdditionalData_TicketingTool; }
			set { m_AdditionalData_TicketingTool = value; }
		}

		public string AdditionalData_ActionType
		{
			get { return m_AdditionalData_ActionType; }
			set { m_AdditionalData_ActionType = value; }
		}

		public string AdditionalData_ReferenceNumber
		{
			get { return m_AdditionalData_ReferenceNumber; }
			set { m_AdditionalData_ReferenceNumber = value; }
		}

		public string AdditionalData_FirstName
		{
			get { return m_AdditionalData_FirstName; }
			set { m_AdditionalData_FirstName = value; }
		}

		public string AdditionalData_LastName
		{
			get { return m_AdditionalData_LastName; }
			set { m_AdditionalData_LastName = value; }
		}

		public string AdditionalData_BusinessUnitName
		{
			get { return m_AdditionalData_BusinessUnitName; }
			set { m_AdditionalData_BusinessUnitName = value; }
		}

		public string AdditionalData_BusinessUnitCode
		{
			get { return m_AdditionalData_BusinessUnitCode; }
			set { m_AdditionalData_BusinessUnitCode = value; }
		}

		public string AdditionalData_CountryName
		{
			get { return m_AdditionalData_CountryName; }
			set { m_AdditionalData_CountryName = value; }
		}

		public string AdditionalData_CountryCode
		{
			get { return m_AdditionalData_CountryCode; }
			set { m_AdditionalData_CountryCode = value; }
		}

		public string AdditionalData_City
		{
			get { return m_AdditionalData_City; }
			set { m_AdditionalData_City = value; }
		}

		public string AdditionalData_SiteName
		{
			get { return m_AdditionalData_SiteName; }
			set { m_AdditionalData_SiteName = value; }
		}

		public string AdditionalData_SiteCode
		{
			get { return m_AdditionalData_SiteCode; }
			set { m_AdditionalData_SiteCode = value; }
		}

		public string AdditionalData_SiteAlias
		{
			get { return m_AdditionalData_SiteAlias; }
			set { m_AdditionalData_SiteAlias = value; }
		}

		public bool IsShared
		{
			get { return m_IsShared; }
			set { m_IsShared = value; }
		}

		public bool HasDockingStation
		{
			get { return m_HasDockingStation; }
			set { m_HasDockingStation = value; }
		}

		public bool ExtraCheckBox1
		{
			get { return m_ExtraCheckBox1; }
			set { m_ExtraCheckBox1 = value; }
		}

		public bool IsWebAcceptance
		{
			get { return m_IsWebAcceptance; }
			set { m_IsWebAcceptance = value; }
		}

		public string ExternalReference
		{
			get { return m_ExternalReference; }
			set { m_ExternalReference = value; }
		}

		/// <summary>
		/// These setters replace the section without subscribing to its events and accept null,
		/// which would make CPUSpeed, DiskSize, GetXmlData and the loaders fail on that section.
		/// </summary>
		public AssetData_Computer AssetData_Computer
		{
			get { return m_AssetDataComputer; }
			set { m_AssetDataComputer = value; }
		}

		public AssetData_ProcessorList AssetData_ProcessorList
		{
			get { return m_AssetDataProcessorList; }
			set { m_AssetDataProcessorList = value; }
		}

		public	AssetData_MonitorList AssetData_MonitorList
		{
			get { return m_AssetDataMonitorList; }
			set { m_AssetDataMonitorList = value; }
		}

		public	AssetData_PrinterList AssetData_PrinterList
		{
			get { return m_AssetDataPrinterList; }
			set { m_AssetDataPrinterList = value; }
		}

		public	AssetData_DiskDriveList AssetData_DiskDriveList
		{
			get { return m_AssetDataDiskDriveList; }
			set { m_AssetDataDiskDriveList = value; }
		}

		public	AssetData_CDROMDriveList AssetData_CDROMDriveList
		{
			get { return m_AssetDataCDROMDriveList; }
			set { m_AssetDataCDROMDriveList = value; }
		}

		public	AssetData_NetworkAdapterList AssetData_NetworkAdapterList
		{
			get { return m_AssetDataNetworkAdapterList; }
			set { m_AssetDataNetworkAdapterList = value; }
		}

		/// <summary>
		/// Sum of Speed over all processors, not a per-processor figure: two processors reporting
		/// 2400 each give 4800. An empty list gives 0.
		/// </summary>
		public	int		CPUSpeed
		{
			get
			{
				int	speed = 0;
				foreach (AssetData_Processor processorData in m_AssetDataProcessorList)
					speed	+= processorData.Speed;
				return speed;
			}
		}

		/// <summary>
		/// Adds the Size of every drive except those whose InterfaceType is exactly "USB"
		/// (case-sensitive). For example, a 500-unit internal disk and a 1000-unit USB disk give
		/// 500. No drives gives 0.
		/// </summary>
		public	long	DiskSize
		{
			get
			{
				long	size = 0;
				foreach (AssetData_DiskDrive diskData in m_AssetDataDiskDriveList)
					if (diskData.InterfaceType != "USB")
						size += diskData.Size;
				return size;
			}
		}

		/// <summary>
		/// Each call makes a new UniqueValue, so calling it again turns the snapshot into a
		/// different record.
		/// </summary>
		public	void	Initialize()
		{
			m_UniqueValue			= Guid.NewGuid();
			m_CurrentDate			= DateTime.Now;
			// The offset is taken for m_CurrentDate, so daylight saving at that moment is
			// included; for a zone one hour ahead of UTC during daylight saving this gives 120.
			// The cast truncates any fractional minutes.
			m_CurrentUTCOffset		= (int)TimeZone.CurrentTimeZone.GetUtcOffset(m_CurrentDate).TotalMinutes;
			m_CurrentUTCSpecified	= true;
			// ClickOnce.GetQueryParameter supplies the value of the "ref" query parameter as the
			// external reference.
			m_ExternalReference	= ClickOnce.GetQueryParameter("ref");
			// Defaults to false. Only a non-empty "ec1" parameter can change it, and only the
			// exact value "1" makes it true; "0", "yes" or "true" leave it false.
			m_ExtraCheckBox1	= false;
			WebString ec1 = ClickOnce.GetQueryParameter("ec1");
			if (ec1 != "")
				m_ExtraCheckBox1	= ClickOnce.GetQueryParameter("ec1") == "1";
		}

		/// <summary>
		/// Convenience overload that always scans monitors.
		/// </summary>
		public	void	LoadData(bool ScanPrinters)
		{
			LoadData(true, ScanPrinters);
		}
		public	void	LoadData(bool ScanMonitors, bool ScanPrinters)
		{
			// Rebuilding first drops the results of any earlier scan and gives fresh, subscribed
			// sections, so progress events from this scan reach OnScanStepStart.
			ClearContent();
			Subclass_OnScanStepStart("General data");
			m_CurrentUser		= GeneralLocalData.GetCurrentUserName();
			m_CurrentUserEmail	= GeneralLocalData.GetCurrentUserEmail();
			m_CurrentComputer	= GeneralLocalData.GetCompuerName();
			m_CurrentIPAddress	= GeneralLocalData.GetIPAddress();
			// Each section runs in its own try with an empty catch, so a failure in one leaves
			// that section as it stood and the next section still loads. The caller gets no sign
			// that a section failed.
			try
			{
				m_AssetDataComputer.LoadData();
			}
			catch
			{}
			try
			{
				m_AssetDataProcessorList.LoadData();
			}
			catch
			{}
			try
			{
				m_AssetDataNetworkAdapterList.LoadData();
			}
			catch
			{}
			try
			{
				m_AssetDataDiskDriveList.LoadData();
			}
			catch
			{}
			try
			{
				m_AssetDataCDROMDriveList.LoadData();
			}
			catch
			{}
			// Monitors are scanned after the computer section because their load takes its
			// ChassisType. If the computer load failed, the value comes from the freshly built,
			// unloaded computer object.
			if (ScanMonitors)
			{
				try
				{
					m_AssetDataMonitorList.LoadData((int)m_AssetDataComputer.ChassisType);
				}
				catch
				{}
			}
			if (ScanPrinters)
			{
				try
				{
					m_AssetDataPrinterList.LoadData();
				}
				catch
				{}
			}
		}


		/// <summary>
		/// Builds a new document with one root element holding the header attributes, then appends
		/// one child per section in a fixed order. CurrentUTCSpecified and id are not written, and
		/// the offset is always written, so a reload sets CurrentUTCSpecified to true.
		/// </summary>
		public	XmlDocument	GetXmlData()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement	elData	= doc.CreateElement(ElementName);

			elData.SetAttribute(Attribute_UniqueValue, m_UniqueValue.ToString());
			// Fixed pattern in the invariant culture, so the text does not depend on the machine's
			// regional settings: four-digit year, month and day run together, then a space and a
			// 24-hour time.
			elData.SetAttribute(Attribute_CurrentDate, m_CurrentDate.ToString("yyyyMMdd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
			elData.SetAttribute(Attribute_CurrentUTCOffset, m_CurrentUTCOffset.ToString());
			elData.SetAttribute(Attribute_CurrentUser, m_CurrentUser);
			elData.SetAttribute(Attribute_CurrentUserEmail, m_CurrentUserEmail);
			elData.SetAttribute(Attribute_CurrentComputer, m_CurrentComputer);
			elData.SetAttribute(Attribute_CurrentIPAddress, m_CurrentIPAddress);
			elData.SetAttribute(Attribute_TransactionType, m_TransactionType.ToString());

			elData.SetAttribute(Attribute_AdditionalData_FirstName, m_AdditionalData_FirstName);
			elData.SetAttribute(Attribute_AdditionalData_LastName, m_AdditionalData_LastName);
			elData.SetAttribute(Attribute_AdditionalData_BusinessUnitName, m_AdditionalData_BusinessUnitName);
			elData.SetAttribute(Attribute_AdditionalData_BusinessUnitCode, m_AdditionalData_BusinessUnitCode);
			elData.SetAttribute(Attribute_AdditionalData_CountryName, m_AdditionalData_CountryName);
			elData.SetAttribute(Attribute_AdditionalData_CountryCode, m_AdditionalData_CountryCode);
			elData.SetAttribute(Attribute_AdditionalData_City, m_AdditionalData_City);
			elData.SetAttribute(Attribute_AdditionalData_SiteName, m_AdditionalData_SiteName);
			elData.SetAttribute(Attribute_AdditionalData_SiteCode, m_AdditionalData_SiteCode);
			elData.SetAttribute(Attribute_AdditionalData_SiteAlias, m_AdditionalData_SiteAlias);
			elData.SetAttribute(Attribute_AdditionalData_ReferenceNumber, m_AdditionalData_ReferenceNumber);
			elData.SetAttribute(Attribute_AdditionalData_TicketingTool, m_AdditionalData_TicketingTool);
			elData.SetAttribute(Attribute_AdditionalData_ActionType, m_AdditionalData_ActionType);
			// Booleans go out as "1" or "0", which is the only form LoadFromXml reads as true.
			elData.SetAttribute(Attribute_IsShared, m_IsShared ? "1" : "0");
			elData.SetAttribute(Attribute_HasDockingStation, m_HasDockingStation ? "1" : "0");
			elData.SetAttribute(Attribute_IsWebAcceptance, m_IsWebAcceptance ? "1" : "0");
			elData.SetAttribute(Attribute_ExternalReference, m_ExternalReference);
			elData.SetAttribute(Attribute_ExtraCheckBox1, m_ExtraCheckBox1 ? "1" : "0");

			// The root is attached first, and each section builds its child using this document so
			// the nodes belong to it.
			doc.AppendChild(elData);
			elData.AppendChild(AssetData_Computer.GetXmlData(doc));
			elData.AppendChild(AssetData_CDROMDriveList.GetXmlData(doc));
			elData.AppendChild(AssetData_DiskDriveList.GetXmlData(doc));
			elData.AppendChild(AssetData_MonitorList.GetXmlData(doc));
			elData.AppendChild(AssetData_NetworkAdapterList.GetXmlData(doc));
			elData.AppendChild(AssetData_ProcessorList.GetXmlData(doc));
			elData.AppendChild(AssetData_PrinterList.GetXmlData(doc));
			return doc;
		}
		/// <summary>
		/// Overwrites every header field from attributes of the given element. A missing string
		/// attribute becomes an empty string, because XmlElement.GetAttribute returns one, so
		/// missing flags read as false and a missing transaction type reads as Unknown.
		/// </summary>
		public	void	LoadFromXml(XmlElement elData)
		{
			// For the GUID, date and offset, the current field value is passed to the Xml helper
			// along with the attribute name.
			m_UniqueValue	=	Xml.GetAttributeGuid(elData, Attribute_UniqueValue, m_UniqueValue);

			m_CurrentDate	=	Xml.GetAttributeDatetime(elData, Attribute_CurrentDate, m_CurrentDate);
			m_CurrentUTCOffset = Xml.GetAttributeInt(elData, Attribute_CurrentUTCOffset, m_CurrentUTCOffset);
			// Depends only on whether the attribute is present, not on its value.
			m_CurrentUTCSpecified = elData.HasAttribute(Attribute_CurrentUTCOffset);
			m_CurrentUser	=	elData.GetAttribute(Attribute_CurrentUser);
			m_CurrentUserEmail = elData.GetAttribute(Attribute_CurrentUserEmail);
			m_CurrentComputer = elData.GetAttribute(Attribute_CurrentComputer);
			m_CurrentIPAddress = elData.GetAttribute(Attribute_CurrentIPAddress);
			m_TransactionType = EnumTransactionType_FromString(elData.GetAttribute(Attribute_TransactionType));

			m_AdditionalData_FirstName	= elData.GetAttribute(Attribute_AdditionalData_FirstName);
			m_AdditionalData_LastName = elData.GetAttribute(Attribute_AdditionalData_LastName);
			m_AdditionalData_BusinessUnitName = elData.GetAttribute(Attribute_AdditionalData_BusinessUnitName);
			m_AdditionalData_BusinessUnitCode = elData.GetAttribute(Attribute_AdditionalData_BusinessUnitCode);
			m_AdditionalData_CountryName = elData.GetAttribute(Attribute_AdditionalData_CountryName);
			m_AdditionalData_CountryCode = elData.GetAttribute(Attribute_AdditionalData_CountryCode);
			m_AdditionalData_City = elData.GetAttribute(Attribute_AdditionalData_City);
			m_AdditionalData_SiteName = elData.GetAttribute(Attribute_AdditionalData_SiteName);
			m_AdditionalData_SiteCode = elData.GetAttribute(Attribute_AdditionalData_SiteCode);
			m_AdditionalData_SiteAlias = elData.GetAttribute(Attribute_AdditionalData_SiteAlias);
			m_AdditionalData_ReferenceNumber = elData.GetAttribute(Attribute_AdditionalData_ReferenceNumber);
			m_AdditionalData_TicketingTool = elData.GetAttribute(Attribute_AdditionalData_TicketingTool);
			m_AdditionalData_ActionType = elData.GetAttribute(Attribute_AdditionalData_ActionType);
			m_IsShared = elData.GetAttribute(Attribute_IsShared) == "1";
			m_HasDockingStation = elData.GetAttribute(Attribute_HasDockingStation) == "1";
			m_IsWebAcceptance = elData.GetAttribute(Attribute_IsWebAcceptance) == "1";
			m_ExternalReference = elData.GetAttribute(Attribute_ExternalReference);
			m_ExtraCheckBox1 = elData.GetAttribute(Attribute_ExtraCheckBox1) == "1";

			// Only element children are used, so whitespace and comment nodes are skipped. Names
			// are matched exactly and case-sensitively. An unrecognised element throws after the
			// header fields and any earlier sections have already been overwritten, which leaves
			// the object partly loaded.
			foreach (XmlNode node in elData.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					switch (node.Name)
					{
						case	"Computer":						AssetData_Computer.LoadFromXml((XmlElement)node);			break;
						case	"CDRomDriveList":				AssetData_CDROMDriveList.LoadFromXml((XmlElement)node);		break;
						case	"DiskDriveList":				AssetData_DiskDriveList.LoadFromXml((XmlElement)node);		break;
						case	"MonitorList":					AssetData_MonitorList.LoadFromXml((XmlElement)node);			break;
						case	"NetworkAdapterList":			AssetData_NetworkAdapterList.LoadFromXml((XmlElement)node);	break;
						case	"ProcessorList":				AssetData_ProcessorList.LoadFromXml((XmlElement)node);		break;
						case	"PrinterList":					AssetData_PrinterList.LoadFromXml((XmlElement)node);			break;
						default:
							throw	new Exception("Unknown element " + node.Name + " found in XML data.");
					}
				}
			}
		}
		/// <summary>
		/// Runs the stored procedure with the id as its only parameter and reads columns by
		/// ordinal, so the procedure's column order must match these indexes. If no row comes back,
		/// nothing in the object changes.
		/// </summary>
		public	void	LoadFromDatabase(SqlConnection Connection, int id)
		{
			SqlCommand		command	= null;
			SqlDataReader	reader	= null;
			try
			{
				command = Command.CreateCommandProcedure(Connection, "sp_AssetDataFromEndUser_Detail");
				Command.SetParameterInt(command, 1, id);
				reader = command.ExecuteReader();
				if (reader.Read())
				{
					m_id					=	DataReader.GetInt32(reader, 0);
					m_UniqueValue			=	DataReader.GetGuid(reader, 1);
					m_CurrentDate			=	DataReader.GetDatetime(reader, 2);
					m_CurrentUser			=	DataReader.GetString(reader, 3);
					m_CurrentComputer		=	DataReader.GetString(reader, 4);
					m_CurrentIPAddress		=	DataReader.GetString(reader, 5);
					m_TransactionType		=	EnumTransactionType_FromString(DataReader.GetString(reader, 6));
					m_AdditionalData_FirstName		=	DataReader.GetString(reader, 7);
					m_AdditionalData_LastName		=	DataReader.GetString(reader, 8);
					m_AdditionalData_CountryName	=	DataReader.GetString(reader, 9);
					m_AdditionalData_CountryCode	=	DataReader.GetString(reader, 10);
					m_AdditionalData_City			=	DataReader.GetString(reader, 11);
					m_AdditionalData_SiteName		=	DataReader.GetString(reader, 12);
					m_AdditionalData_SiteCode		=	DataReader.GetString(reader, 13);
					m_AdditionalData_SiteAlias		=	DataReader.GetString(reader, 14);
					m_AdditionalData_ReferenceNumber =	DataReader.GetString(reader, 15);
					m_AdditionalData_TicketingTool	=	DataReader.GetString(reader, 16);
					m_AdditionalData_BusinessUnitName =	DataReader.GetString(reader, 17);
					m_AdditionalData_BusinessUnitCode =	DataReader.GetString(reader, 18);
					m_IsShared						=	DataReader.GetBoolean(reader, 19);
					m_HasDockingStation				=	DataReader.GetBoolean(reader, 20);
					m_AdditionalData_ActionType		=	DataReader.GetString(reader, 21);
					m_CurrentUTCOffset				=	DataReader.GetInt32(reader, 22);
					// Whether the offset is flagged as specified comes from a separate null test
					// on the same column.
					m_CurrentUTCSpecified			=	!reader.IsDBNull(22);
					m_IsWebAcceptance				=	DataReader.GetBoolean(reader, 23);
					m_ExternalReference				=	DataReader.GetString(reader, 24);
					m_ExtraCheckBox1				=	DataReader.GetBoolean(reader, 25);
					m_CurrentUserEmail				=	DataReader.GetString(reader, 26);
					
					// After the header row, the procedure's result sets are read in a fixed order:
					// computer, monitors, CD-ROM drives, disk drives, processors, network
					// adapters, then printers. This order differs from the XML child order. The
					// return values of NextResult and Read are not checked for the lists.
					reader.NextResult();
					// The computer section loads only when its result set has a row. Each list
					// section is handed the reader at the start of its own result set.
					if (reader.Read())
						AssetData_Computer.LoadFromDatabase(reader);

					reader.NextResult();
					AssetData_MonitorList.LoadFromDatabase(reader);
					reader.NextResult();
					AssetData_CDROMDriveList.LoadFromDatabase(reader);
					reader.NextResult();
					AssetData_DiskDriveList.LoadFromDatabase(reader);
					reader.NextResult();
					AssetData_ProcessorList.LoadFromDatabase(reader);
					reader.NextResult();
					AssetData_NetworkAdapterList.LoadFromDatabase(reader);
					reader.NextResult();
					AssetData_PrinterList.LoadFromDatabase(reader);
				}
			}
			finally
			{
				DataReader.Close(ref reader);
				Command.Close(ref command);
			}
		}

		/// <summary>
		/// Copies every field and section into the web service type. The header strings go over as
		/// plain strings, and each section converts itself.
		/// </summary>
		public	WebServiceForEndUser.AssetData	ConvertToWebServiceData()
		{
			WebServiceForEndUser.AssetData	asset = new WebServiceForEndUser.AssetData();

			asset.UniqueValue = m_UniqueValue;
			asset.CurrentDate = m_CurrentDate;
			asset.CurrentUTCOffset = m_CurrentUTCOffset;
			asset.CurrentUser = m_CurrentUser;
			asset.CurrentUserEmail = m_CurrentUserEmail;
			asset.CurrentComputer = m_CurrentComputer;
			asset.CurrentIPAddress = m_CurrentIPAddress;
			// The cast maps by underlying integer, so each member here must sit at the same
			// position as its counterpart in the web service enum.
			asset.TransactionType = (WebServiceForEndUser.EnumTransactionType)m_TransactionType;

			asset.AdditionalData_FirstName = m_AdditionalData_FirstName;
			asset.AdditionalData_LastName = m_AdditionalData_LastName;
			asset.AdditionalData_BusinessUnitName = m_AdditionalData_BusinessUnitName;
			asset.AdditionalData_BusinessUnitCode = m_AdditionalData_BusinessUnitCode;
			asset.AdditionalData_CountryName = m_AdditionalData_CountryName;
			asset.AdditionalData_CountryCode = m_AdditionalData_CountryCode;
			asset.AdditionalData_City = m_AdditionalData_City;
			asset.AdditionalData_SiteName = m_AdditionalData_SiteName;
			asset.AdditionalData_SiteCode = m_AdditionalData_SiteCode;
			asset.AdditionalData_SiteAlias = m_AdditionalData_SiteAlias;
			asset.AdditionalData_ReferenceNumber = m_AdditionalData_ReferenceNumber;
			asset.AdditionalData_TicketingTool = m_AdditionalData_TicketingTool;
			asset.AdditionalData_ActionType = m_AdditionalData_ActionType;
			asset.IsShared = m_IsShared;
			asset.HasDockingStation = m_HasDockingStation;
			asset.IsWebAcceptance = m_IsWebAcceptance;
			asset.ExternalReference = m_ExternalReference;
			asset.ExtraCheckBox1 = m_ExtraCheckBox1;

			// Neither CurrentUTCSpecified nor id is copied; a null section here would throw before
			// the result is returned.
			asset.AssetData_CDROMDriveList = AssetData_CDROMDriveList.ConvertToWebServiceData();
			asset.AssetData_Computer = AssetData_Computer.ConvertToWebServiceData();
			asset.AssetData_DiskDriveList = AssetData_DiskDriveList.ConvertToWebServiceData();
			asset.AssetData_MonitorList = AssetData_MonitorList.ConvertToWebServiceData();
			asset.AssetData_NetworkAdapterList = AssetData_NetworkAdapterList.ConvertToWebServiceData();
			asset.AssetData_ProcessorList = AssetData_ProcessorList.ConvertToWebServiceData();
			asset.AssetData_PrinterList = AssetData_PrinterList.ConvertToWebServiceData();

			return asset;
		}
	}
}
