/*
 * Plain data classes that the web service sends and receives. Each local asset class copies its
 * fields into the matching class here in its ConvertToWebServiceData, and each local list becomes
 * an array. Enums travel as numbers: the chassis type goes as an int, and the transaction type is
 * an enum whose value is its number.
 */
using System;

namespace AlvaVia.WebServiceForEndUser
{
	/// <summary>
	/// The web service's form of an end-user record: plain XML-serializable data. The enums keep
	/// the members of the local ones in the same order, because the records convert by number.
	/// </summary>
	public class AssetData
	{
		public Guid UniqueValue;
		public DateTime CurrentDate;
		public int CurrentUTCOffset;
		public string CurrentUser;
		public string CurrentUserEmail;
		public string CurrentComputer;
		public string CurrentIPAddress;
		/// <summary>
		/// Members take the numbers 0 to 6 in the order they are declared, so Unknown is 0 and
		/// Audit is 6.
		/// </summary>
		public EnumTransactionType TransactionType;
		public string AdditionalData_FirstName;
		public string AdditionalData_LastName;
		public string AdditionalData_BusinessUnitName;
		public string AdditionalData_BusinessUnitCode;
		public string AdditionalData_CountryName;
		public string AdditionalData_CountryCode;
		public string AdditionalData_City;
		public string AdditionalData_SiteName;
		public string AdditionalData_SiteCode;
		public string AdditionalData_SiteAlias;
		public string AdditionalData_ReferenceNumber;
		public string AdditionalData_TicketingTool;
		public string AdditionalData_ActionType;
		public bool IsShared;
		public bool HasDockingStation;
		public bool IsWebAcceptance;
		public string ExternalReference;
		public bool ExtraCheckBox1;
		public AssetData_Computer AssetData_Computer;
		public AssetData_CDROMDrive[] AssetData_CDROMDriveList;
		public AssetData_DiskDrive[] AssetData_DiskDriveList;
		public AssetData_Monitor[] AssetData_MonitorList;
		/// <summary>
		/// The local list's ConvertToWebServiceData returns a typed array, which is empty rather
		/// than null when there are no adapters.
		/// </summary>
		public AssetData_NetworkAdapter[] AssetData_NetworkAdapterList;
		public AssetData_Processor[] AssetData_ProcessorList;
		public AssetData_Printer[] AssetData_PrinterList;
	}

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

	public class AssetData_Computer
	{
		public string Manufacturer;
		public string Model;
		public string SerialNumber;
		/// <summary>
		/// Holds the number of the local EnumChassisType value. For example, Notebook is 10, and a
		/// computer whose chassis was never read sends 2, Unknown.
		/// </summary>
		public int ChassisType;
		public bool IsSelected;
	}

	public class AssetData_Processor
	{
		public string Manufacturer;
		public string Model;
		public int Speed;
		public int L2CacheSize;
		public int ExtClock;
		public string DeviceID;
	}

	public class AssetData_NetworkAdapter
	{
		public string Model;
		public string MACAddress;
		/// <summary>
		/// When it comes from a scan, this is only the first entry of the adapter's IPAddress
		/// array.
		/// </summary>
		public string IPAddress;
	}

	public class AssetData_DiskDrive
	{
		public string Manufacturer;
		public string Model;
		public string SerialNumber;
		public string MediaType;
		public string DeviceID;
		public string InterfaceType;
		public long Size;
	}

	public class AssetData_CDROMDrive
	{
		public string Manufacturer;
		public string Model;
		public string SerialNumber;
		public string MediaType;
		public string DeviceID;
	}

	public class AssetData_Monitor
	{
		public string Manufacturer;
		public string Model;
		public string SerialNumber;
		public byte[] EDID;
		public bool IsSelected;
		public string ExtraField1;
		public string ExtraField2;
		public string ExtraField3;
	}

	public class AssetData_Printer
	{
		public string Manufacturer;
		public string Model;
		public string SerialNumber;
		public bool IsSelected;
		public string ExtraField1;
		public string ExtraField2;
		public string ExtraField3;
	}
}
