/*
 * Keeps AssetData records in list order and also in a Hashtable keyed by each record's
 * UniqueValue, so a record can be found by position or by Guid. It exposes the records as a
 * DataTable named tblAssetData. The table's columns are built once in the constructor, and its
 * rows are rebuilt only when a dirty flag is set. Add, Insert and Remove set that flag, and the
 * DataTable getter refills the rows when it sees the flag.
 */
using System;
using System.Data;
using System.Collections;

namespace AlvaVia.DataFromEndUser
{
	public class AssetData_List:CollectionBase
	{
		/// <summary>
		/// CreateDataTable creates this once, and FillDataTable only replaces its rows, so every
		/// read of DataTable returns the same instance.
		/// </summary>
		private System.Data.DataTable m_table;

		private Hashtable m_Guids = new Hashtable();

		public AssetData this[int index]
		{
			get
			{
				return (AssetData) List[index];
			}
		}

		/// <summary>
		/// Returns null when no record has that Guid, because a Hashtable lookup does not throw on
		/// a missing key.
		/// </summary>
		public AssetData this[Guid unique]
		{
			get
			{
				return (AssetData) m_Guids[unique];
			}
		}

		/// <summary>
		/// List.Add runs before the Hashtable insert. A duplicate UniqueValue therefore makes
		/// Hashtable.Add throw ArgumentException after the record is already in the list.
		/// </summary>
		public void Add(AssetData Item)
		{
			List.Add(Item);
			m_Guids.Add(Item.UniqueValue, Item);
			m_changed=true;
		}

		public int IndexOf(AssetData value)
		{
			return(List.IndexOf(value));
		}

		public void Insert(int index, AssetData value)
		{
			List.Insert(index, value);
			m_Guids.Add(value.UniqueValue,value);
			m_changed=true;
		}

		public void Remove(AssetData value)
		{
			List.Remove(value);
			m_Guids.Remove(value.UniqueValue);
			m_changed=true;
		}

		public bool Contains(AssetData value)
		{
			return(List.Contains(value));
		}

		/// <summary>
		/// Clears the table rows directly instead of setting m_changed, since an empty list and an
		/// empty table already agree.
		/// </summary>
		public void Clear()
		{
			base.Clear();
			m_Guids.Clear();
			m_table.Clear();
		}

		/// <summary>
		/// Starts true so that the first DataTable read fills the rows. Only Add, Insert and Remove
		/// set it again here, so edits to a record's own properties are not reflected until one of
		/// those runs.
		/// </summary>
		private bool m_changed = true;

		public AssetData_List()
		{
			CreateDataTable();
		}

		public System.Data.DataTable DataTable
		{
			get
			{
				if (m_changed)
				{
					FillDataTable();
				}

				return m_table;
			}
		}

		/// <summary>
		/// Builds one row per record in list order, then clears the flag. Columns are set by name,
		/// so the order here does not need to match CreateDataTable.
		/// </summary>
		private void FillDataTable()
		{
			m_table.Rows.Clear();

			DataRow row;
			foreach(AssetData asset in List)
			{
				row = m_table.NewRow();
				#region "Add columns to the row"
				row["id"] = asset.id;
				row["unique_value"] = asset.UniqueValue;
				row["cur_date"] = asset.CurrentDate;
				row["cur_utc_offset"] = asset.CurrentUTCOffset;
				row["cur_user"] = asset.CurrentUser;
				row["cur_user_email"] = asset.CurrentUserEmail;
				row["cur_computer"] = asset.CurrentComputer;
				row["cur_ipaddress"] = asset.CurrentIPAddress;
				row["transaction_type"] = asset.TransactionType.ToString();

				row["additional_first_name"] = asset.AdditionalData_FirstName;
				row["additional_last_name"] = asset.AdditionalData_LastName;
				row["additional_reference_number"] = asset.AdditionalData_ReferenceNumber;
				row["additional_country_name"] = asset.AdditionalData_CountryName;
				row["additional_city"] = asset.AdditionalData_City;
				row["additional_site_name"] = asset.AdditionalData_SiteName;
				row["additional_site_code"] = asset.AdditionalData_SiteCode;
				row["additional_site_alias"] = asset.AdditionalData_SiteAlias;
				row["additional_ticketing_tool"] = asset.AdditionalData_TicketingTool;
				row["additional_action_type"] = asset.AdditionalData_ActionType;
				row["additional_country_code"] = asset.AdditionalData_CountryCode;
				row["additional_business_unit_name"] = asset.AdditionalData_BusinessUnitName;
				row["additional_business_unit_code"] = asset.AdditionalData_BusinessUnitCode;

				// Joins the two name parts with a space: first name X and last name Y give "X Y",
				// and two empty parts give a single space.
				row["full_name"] = asset.AdditionalData_FirstName + " " + asset.AdditionalData_LastName;

				// has_monitor and has_printer are true when at least one item in that list is
				// selected; has_computer follows the computer's own selection flag.
				row["has_computer"] = asset.AssetData_Computer.IsSelected;
				row["has_monitor"] = asset.AssetData_MonitorList.CountSelected > 0;
				row["has_printer"] = asset.AssetData_PrinterList.CountSelected > 0;

				row["is_shared"] = asset.IsShared;
				row["has_docking_station"] = asset.HasDockingStation;
				row["is_web_acceptance"] = asset.IsWebAcceptance;
				row["external_reference"] = asset.ExternalReference;
				row["extra_checkbox_1"] = asset.ExtraCheckBox1;
				#endregion

				m_table.Rows.Add(row);
			}
			m_changed = false;
		}

		private void CreateDataTable()
		{
			m_table = new DataTable();
			m_table.TableName = "tblAssetData";
			#region "Add Columns to the DataTable"
			m_table.Columns.Add("id", typeof(Int32));
			m_table.Columns.Add("unique_value", typeof(Guid));
			m_table.Columns.Add("cur_date", typeof(DateTime));
			m_table.Columns.Add("cur_user", typeof(String));
			m_table.Columns.Add("cur_utc_offset", typeof(Int32));
			m_table.Columns.Add("cur_computer", typeof(String));
			m_table.Columns.Add("cur_ipaddress", typeof(String));
			m_table.Columns.Add("transaction_type", typeof(String));

			m_table.Columns.Add("additional_first_name", typeof(String));
			m_table.Columns.Add("additional_last_name", typeof(String));
			m_table.Columns.Add("additional_reference_number", typeof(String));
			m_table.Columns.Add("additional_action_type", typeof(String));
			m_table.Columns.Add("additional_country_name", typeof(String));
			m_table.Columns.Add("additional_city", typeof(String));
			m_table.Columns.Add("additional_site_name", typeof(String));
			m_table.Columns.Add("additional_site_code", typeof(String));
			m_table.Columns.Add("additional_site_alias", typeof(String));
			m_table.Columns.Add("additional_ticketing_tool", typeof(String));
			m_table.Columns.Add("additional_country_code", typeof(String));
			m_table.Columns.Add("additional_business_unit_name", typeof(String));
			m_table.Columns.Add("additional_business_unit_code", typeof(String));

			m_table.Columns.Add("full_name", typeof(String));
			
			m_table.Columns.Add("has_computer", typeof(bool));
			m_table.Columns.Add("has_monitor", typeof(bool));
			m_table.Columns.Add("is_shared", typeof(bool));
			m_table.Columns.Add("has_printer", typeof(bool));
			
			m_table.Columns.Add("has_docking_station", typeof(bool));
			m_table.Columns.Add("is_web_acceptance", typeof(bool));
			m_table.Columns.Add("external_reference", typeof(String));
			
			m_table.Columns.Add("extra_checkbox_1", typeof(bool));

			m_table.Columns.Add("cur_user_email", typeof(String));
			#endregion
		}

	}
}
