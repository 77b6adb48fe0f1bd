/*
 * Carries one on-site transaction as public fields: who recorded it, on which computer and when,
 * its type, the AdditionalData text, and the items it moved, each with an item type, numbers and
 * extra fields.
 */
using System;

namespace AlvaVia.WebServiceForOnSite
{
	/// <summary>
	/// The web service's form of an on-site record: plain XML-serializable data. The enums keep
	/// the members of the local ones in the same order, because the records convert by number.
	/// </summary>
	public class AssetData
	{
		public Guid UniqueValue;
		public DateTime CurrentDate;
		public int CurrentUTCOffset;
		public string CurrentUser;
		public string CurrentComputer;
		public string CurrentIPAddress;
		/// <summary>
		/// An unset field holds 0, which is Unknown.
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
		public string AdditionalData_StockTypeName;
		public string AdditionalData_StockTypeCode;
		public string AdditionalData_ActionType;
		public AssetData_Item[] AssetData_ItemList;
	}

	public class AssetData_Item
	{
		/// <summary>
		/// As with TransactionType, a new item's type defaults to Unknown, the member numbered 0.
		/// </summary>
		public EnumItemType ItemType;
		public string ProductNumber;
		public string SerialNumber;
		public string ExtraField1;
		public string ExtraField2;
		public string ExtraField3;
		public bool ExtraCheckBox1;
	}

	public enum EnumTransactionType
	{
		/// <summary>
		/// Members are numbered from 0 in declaration order, so adding one anywhere but at the end
		/// renumbers every member after it.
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

	public enum EnumItemType
	{
		/// <summary>
		/// Computer is 1 here and NetworkScanner is 11.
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
}
