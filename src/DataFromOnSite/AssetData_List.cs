/*
 * Keeps AssetData records in order and indexes each one by its UniqueValue at the time it was
 * added, so it can be looked up by GUID. Add, Insert, Remove and Clear update the list and the
 * GUID table together. For display or binding, every record is flattened into one row of a
 * DataTable, which is rebuilt only when the DataTable property is read after the collection has
 * changed.
 */
using System;
using System.Collections;
using System.Data;

namespace AlvaVia.DataFromOnSite
{
	/// <summary>
	/// Summary description for AssetData_List.
	/// </summary>
	public class AssetData_List : System.Collections.CollectionBase
	{
		/// <summary>
		/// Keyed by each item's UniqueValue as it was at Add or Insert; changing an item's GUID
		/// later leaves it under the old key.
		/// </summary>
		private Hashtable m_Guids = new Hashtable();
		private DataTable m_table;
		/// <summary>
		/// True at start, so the first read of DataTable fills the table.
		/// </summary>
		private bool m_changed = true;

        /// <summary>
        /// Initial Data table
        /// </summary>
		public AssetData_List()
		{
			CreateDataTable();
		}

        /// <summary>
        /// Datatable property
        /// </summary>
		public DataTable DataTable
		{
			// Rebuilds only when flagged: after two Adds, the first read builds two rows and a
			// second read returns the same table unchanged. Edits to properties of an item already
			// in the list do not set the flag.
			get{ if ( m_changed ) FillDataTable(); return m_table; }
		}

        /// <summary>
        /// Fill data into table
        /// </summary>
		private void FillDataTable()
		{
			// Only rows are dropped; the columns made by CreateDataTable are kept.
			m_table.Rows.Clear();
			DataRow dr;
			foreach ( AssetData item in List )
			{
				dr = m_table.NewRow();
				dr[ "id" ] = item.id;
				dr[ "unique_value" ] = item.UniqueValue;
				dr[ "cur_date" ] = item.CurrentDate;
				dr[ "cur_utc_offset" ] = item.CurrentUTCOffset;
				dr[ "cur_user" ] = item.CurrentUser;
				dr[ "cur_computer" ] = item.CurrentComputer;
				dr[ "cur_ipaddress" ] = item.CurrentIPAddress;
				dr[ "transaction_type" ] = item.TransactionType.ToString();
				dr[ "additional_first_name" ] = item.AdditionalData_FirstName;
				dr[ "additional_last_name" ] = item.AdditionalData_LastName;
				dr[ "additional_country_name" ] = item.AdditionalData_CountryName;
				dr[ "additional_city" ] = item.AdditionalData_City;
				dr[ "additional_site_name" ] = item.AdditionalData_SiteName;
				dr[ "additional_site_code" ] = item.AdditionalData_SiteCode;
				dr[ "additional_site_alias" ] = item.AdditionalData_SiteAlias;
				dr[ "additional_country_code" ] = item.AdditionalData_CountryCode;
				dr[ "additional_stock_type_name" ] = item.AdditionalData_StockTypeName;
				dr[ "additional_stock_type_code" ] = item.AdditionalData_StockTypeCode;
				dr[ "additional_business_unit_name" ] = item.AdditionalData_BusinessUnitName;
				dr[ "additional_business_unit_code" ] = item.AdditionalData_BusinessUnitCode;
				dr[ "additional_action_type" ] = item.AdditionalData_ActionType;
				// First and last name joined by one space; when both are empty the value is a
				// single space.
				dr[ "full_name" ] = item.AdditionalData_FirstName + " " + item.AdditionalData_LastName ;
				// Number of item records the transaction holds.
				dr[ "asset_count" ] = item.AssetData_ItemList.Count;
				m_table.Rows.Add( dr );
			}
			m_changed = false;
		}

        /// <summary>
        /// Create Data table
        /// </summary>
		private void CreateDataTable()
		{
			m_table = new DataTable();
			// These column names must match the ones FillDataTable writes, or the DataRow indexer
			// throws there.
			m_table.TableName = "tblAssetData";
			m_table.Columns.Add( "id", typeof( int ) );
			m_table.Columns.Add( "unique_value", typeof( Guid ) );
			m_table.Columns.Add( "cur_date", typeof( DateTime ) );
			m_table.Columns.Add( "cur_utc_offset", typeof( int ) );
			m_table.Columns.Add( "cur_user", typeof( string ) );
			m_table.Columns.Add( "cur_computer", typeof( string ) );
			m_table.Columns.Add( "cur_ipaddress", typeof( string ) );
			m_table.Columns.Add( "transaction_type", typeof( string ) );
			m_table.Columns.Add( "additional_first_name", typeof( string ) );
			m_table.Columns.Add( "additional_last_name", typeof( string ) );
			m_table.Columns.Add( "additional_country_name", typeof( string ) );
			m_table.Columns.Add( "additional_city", typeof( string ) );
			m_table.Columns.Add( "additional_site_name", typeof( string ) );
			m_table.Columns.Add( "additional_site_code", typeof( string ) );
			m_table.Columns.Add( "additional_site_alias", typeof( string ) );
			m_table.Columns.Add( "additional_country_code", typeof( string ) );
			m_table.Columns.Add( "additional_stock_type_name", typeof( string ) );
			m_table.Columns.Add( "additional_stock_type_code", typeof( string ) );
			m_table.Columns.Add( "additional_business_unit_name", typeof( string ) );
			m_table.Columns.Add( "additional_business_unit_code", typeof( string ) );
			m_table.Columns.Add( "additional_action_type", typeof( string ) );
			m_table.Columns.Add( "full_name", typeof( string ) );
			m_table.Columns.Add( "asset_count", typeof( int ) );
		}

        /// <summary>
        /// Get item by index
        /// </summary>
		public AssetData this[ int index ]  
		{
			get  
			{
				return( (AssetData) List[index] );
			}
		}

        /// <summary>
        /// Get item by guid
        /// </summary>
		public AssetData this[ Guid unique ]  
		{
			get  
			{
				// Hashtable returns null for a GUID that is not a key, so a miss gives null rather
				// than an exception.
				return( (AssetData) m_Guids[unique] );
			}
		}

        /// <summary>
        /// Add new AssetData
        /// </summary>
        /// <param name="Item">Item to add</param>
		public void Add(AssetData Item)  
		{
			List.Add(Item);
			// Hashtable.Add throws ArgumentException when the GUID is already a key, so two items
			// cannot share a UniqueValue, including two that still hold Guid.Empty.
			m_Guids.Add( Item.UniqueValue, Item );
			m_changed = true;
		}

        /// <summary>
        /// Get item index
        /// </summary>
        /// <param name="value">item value</param>
        /// <returns>Return item index</returns>
		public int IndexOf(AssetData value)  
		{
			return( List.IndexOf(value) );
		}

        /// <summary>
        /// Insert value at
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="value">value</param>
		public void Insert(int index, AssetData  value)  
		{
			List.Insert(index, value);
			// Same rule as Add: a GUID already present makes this throw.
			m_Guids.Add( value.UniqueValue, value );
			m_changed = true;
		}

        /// <summary>
        /// Remove item
        /// </summary>
        /// <param name="value">item to remove</param>
		public void Remove(AssetData value)  
		{
			List.Remove(value);
			// Removed by the item's current UniqueValue, which must equal the GUID it had when
			// added.
			m_Guids.Remove( value.UniqueValue );
			m_changed = true;
		}
	
        /// <summary>
        /// check for contains
        /// </summary>
        /// <param name="value">contain item</param>
        /// <returns>whether item is contained</returns>
		public bool Contains( AssetData value )  
		{
			// AssetData defines no Equals override, so this and IndexOf match the same object
			// instance.
			return( List.Contains( value ) );
		}

        /// <summary>
        /// Clear list
        /// </summary>
		public new void Clear()
		{
			// Declared with new, so this runs only when called through an AssetData_List
			// reference; a call through a CollectionBase reference clears only the items.
			base.Clear();
			m_Guids.Clear();
			m_table.Clear();
		}
	}
}
