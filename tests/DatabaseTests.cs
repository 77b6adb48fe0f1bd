/*
 * Integration tests against a SQL Server database supplied by the shared SqlServer fixture. Each
 * test opens its own connection and seeds rows with SqlServer.Insert, then checks the library's
 * loaders and helpers against those rows. The end-user and on-site tests insert a parent record
 * and pass the returned id as asset_data_id for child rows, then read everything back through
 * LoadFromDatabase. Other tests cover the Command and DataReader helpers for parameter derivation
 * and null markers, and the Transaction helpers for savepoints and commits. Assertions pick rows
 * out by a fresh Guid or a distinct cur_user text, so rows left by other tests in the shared
 * database do not match.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using AlvaVia.SqlSupport;
using Xunit;

namespace Tests
{
	/// <summary>
	/// xUnit creates one SqlServer fixture for the whole class and hands it to each test instance
	/// through the constructor.
	/// </summary>
	public class DatabaseTests : IClassFixture<SqlServer>
	{
		/// <summary>
		/// Fixture shared by every test in the class; only its Open method is used here.
		/// </summary>
		readonly SqlServer m_Server;

		public DatabaseTests(SqlServer server)
		{
			m_Server = server;
		}

		[Fact]
		public void LoadsAnEndUserRecordById()
		{
			Guid unique = Guid.NewGuid();
			// Synthetic EDID block built by FunctionsTests.Edid, stored on the first monitor and
			// compared byte for byte after loading.
			byte[] edid = FunctionsTests.Edid("DEL", "U2412M", "S1");
			using (SqlConnection connection = m_Server.Open())
			{
				// Inserts the parent row and returns its id, which every child insert below passes
				// as asset_data_id. cur_utc_offset is written as null, so the load must report no
				// offset.
				int id = SqlServer.Insert(connection, "AssetDataFromEndUser", "unique_value", unique, "cur_date", new DateTime(2026, 5, 6, 7, 8, 9),
					"cur_user", "DOMAIN\\jdoe", "cur_computer", "DOMAIN\\PC01", "cur_ipaddress", "127.0.0.1", "transaction_type", "ReturnToStock",
					"additional_first_name", "John", "additional_last_name", "Doe", "additional_country_name", "Country", "additional_country_code", "CC",
					"additional_city", "City", "additional_site_name", "Site", "additional_site_code", "S1", "additional_site_alias", "Alias",
					"additional_reference_number", "R-1", "additional_ticketing_tool", "Tool", "additional_business_unit_name", "Unit",
					"additional_business_unit_code", "U1", "is_shared", true, "has_docking_station", true, "additional_action_type", "Action",
					"cur_utc_offset", null, "is_web_acceptance", true, "external_reference", "EXT", "extra_checkbox_1", true, "cur_user_email", "j@example.org");
				// chassis_type 10 is expected to come back as EnumChassisType.Notebook.
				SqlServer.Insert(connection, "AssetDataFromEndUser_Computer", "asset_data_id", id, "manufacturer", "Maker", "model", "M7",
					"serial_number", "CSN", "chassis_type", 10, "is_selected", false);
				SqlServer.Insert(connection, "AssetDataFromEndUser_Monitor", "asset_data_id", id, "manufacturer", "Dell Inc.", "model", "U2412M",
					"serial_number", "S1", "is_selected", true, "extra_field_1", "E1", "edid", edid);
				// The second monitor has a null EDID, which must load as a null array.
				SqlServer.Insert(connection, "AssetDataFromEndUser_Monitor", "asset_data_id", id, "manufacturer", "LG", "model", "Flatron",
					"serial_number", "S2", "is_selected", false, "edid", null);
				SqlServer.Insert(connection, "AssetDataFromEndUser_CDROMDrive", "asset_data_id", id, "model", "DVD", "media_type", "DVD Writer", "device_id", "CD0");
				// Size is a long literal because it exceeds int range; DiskSize later reports it
				// unchanged as the only disk.
				SqlServer.Insert(connection, "AssetDataFromEndUser_DiskDrive", "asset_data_id", id, "model", "SSD", "serial_number", "D1",
					"interface_type", "SCSI", "size", 512105932800L);
				// Two processors at 2400 each, so the assertion expects CPUSpeed 4800, their sum.
				// The second is inserted without l2_cache_size and loads with L2CacheSize 0.
				SqlServer.Insert(connection, "AssetDataFromEndUser_Processor", "asset_data_id", id, "model", "CPU", "speed", 2400, "l2_cache_size", 512,
					"ext_clock", 100, "device_id", "CPU0");
				SqlServer.Insert(connection, "AssetDataFromEndUser_Processor", "asset_data_id", id, "model", "CPU", "speed", 2400, "device_id", "CPU1");
				SqlServer.Insert(connection, "AssetDataFromEndUser_NetworkAdapter", "asset_data_id", id, "model", "NIC", "mac_address", "00:11", "ip_address", "127.0.0.2");
				SqlServer.Insert(connection, "AssetDataFromEndUser_Printer", "asset_data_id", id, "manufacturer", "HP", "model", "LaserJet",
					"serial_number", "P1", "is_selected", true, "extra_field_3", "E3");

				AlvaVia.DataFromEndUser.AssetData data = new AlvaVia.DataFromEndUser.AssetData();
				// LoadFromDatabase fills the object from the parent row and from every child table
				// keyed by the id.
				data.LoadFromDatabase(connection, id);
				Assert.Equal(id, data.id);
				Assert.Equal(unique, data.UniqueValue);
				Assert.Equal(new DateTime(2026, 5, 6, 7, 8, 9), data.CurrentDate);
				Assert.Equal("DOMAIN\\jdoe", data.CurrentUser);
				Assert.Equal("j@example.org", data.CurrentUserEmail);
				// The stored text ReturnToStock maps to the enum member of the same name.
				Assert.Equal(AlvaVia.DataFromEndUser.AssetData.EnumTransactionType.ReturnToStock, data.TransactionType);
				Assert.Equal(new[] { "John", "Doe", "Country", "CC", "City", "Site", "S1", "Alias", "R-1", "Tool", "Unit", "U1", "Action", "EXT" },
					new[] { data.AdditionalData_FirstName, data.AdditionalData_LastName, data.AdditionalData_CountryName, data.AdditionalData_CountryCode,
						data.AdditionalData_City, data.AdditionalData_SiteName, data.AdditionalData_SiteCode, data.AdditionalData_SiteAlias,
						data.AdditionalData_ReferenceNumber, data.AdditionalData_TicketingTool, data.AdditionalData_BusinessUnitName,
						data.AdditionalData_BusinessUnitCode, data.AdditionalData_ActionType, data.ExternalReference });
				Assert.True(data.IsShared && data.HasDockingStation && data.IsWebAcceptance && data.ExtraCheckBox1);
				// A null cur_utc_offset leaves CurrentUTCSpecified false and the offset at 0.
				Assert.False(data.CurrentUTCSpecified);
				Assert.Equal(0, data.CurrentUTCOffset);

				Assert.Equal("CSN", data.AssetData_Computer.SerialNumber);
				Assert.Equal(AlvaVia.DataFromEndUser.AssetData_Computer.EnumChassisType.Notebook, data.AssetData_Computer.ChassisType);
				Assert.False(data.AssetData_Computer.IsSelected);
				// Monitors come back in insertion order, so index 0 is the one with the EDID and
				// extra field.
				Assert.Equal(2, data.AssetData_MonitorList.Count);
				Assert.Equal(edid, data.AssetData_MonitorList[0].EDID);
				Assert.Equal("E1", data.AssetData_MonitorList[0].ExtraField1);
				Assert.Null(data.AssetData_MonitorList[1].EDID);
				Assert.False(data.AssetData_MonitorList[1].IsSelected);
				Assert.Equal("DVD Writer", data.AssetData_CDROMDriveList[0].MediaType);
				Assert.Equal(512105932800, data.DiskSize);
				Assert.Equal(4800, data.CPUSpeed);
				Assert.Equal(0, data.AssetData_ProcessorList[1].L2CacheSize);
				Assert.Equal("127.0.0.2", data.AssetData_NetworkAdapterList[0].IPAddress);
				Assert.Equal("E3", data.AssetData_PrinterList[0].ExtraField3);

				// Loading an id that has no row must leave an already filled record untouched: its
				// Guid and its single monitor from Records.EndUser remain.
				AlvaVia.DataFromEndUser.AssetData untouched = Records.EndUser();
				Guid before = untouched.UniqueValue;
				untouched.LoadFromDatabase(connection, id + 1000);
				Assert.Equal(before, untouched.UniqueValue);
				Assert.Equal(1, untouched.AssetData_MonitorList.Count);
			}
		}

		[Fact]
		public void LoadsAnOnSiteRecordWithItemsById()
		{
			Guid unique = Guid.NewGuid();
			using (SqlConnection connection = m_Server.Open())
			{
				// A non-null cur_utc_offset, here -330, must set CurrentUTCSpecified.
				int id = SqlServer.Insert(connection, "AssetDataFromOnSite", "unique_value", unique, "cur_date", new DateTime(2026, 2, 3, 4, 5, 6),
					"cur_user", "DOMAIN\\tech", "transaction_type", "ReceiveFromRepair", "additional_stock_type_code", "ST",
					"additional_stock_type_name", "Stock", "additional_action_type", "Act", "cur_utc_offset", -330);
				// The first item carries extra fields and a checked box. The second omits them and
				// uses the item_type text Keyboard, which is expected to load as
				// EnumItemType.Unknown with the box false.
				SqlServer.Insert(connection, "AssetDataFromOnSite_Item", "asset_data_id", id, "item_type", "PDA", "product_number", "PN1",
					"serial_number", "SN1", "extra_field_2", "X", "extra_checkbox_1", true);
				SqlServer.Insert(connection, "AssetDataFromOnSite_Item", "asset_data_id", id, "item_type", "Keyboard", "serial_number", "SN2");

				AlvaVia.DataFromOnSite.AssetData data = new AlvaVia.DataFromOnSite.AssetData();
				data.LoadFromDatabase(connection, id);
				Assert.Equal(unique, data.UniqueValue);
				Assert.Equal(new DateTime(2026, 2, 3, 4, 5, 6), data.CurrentDate);
				Assert.Equal(AlvaVia.DataFromOnSite.AssetData.EnumTransactionType.ReceiveFromRepair, data.TransactionType);
				Assert.Equal("ST", data.AdditionalData_StockTypeCode);
				Assert.Equal("Stock", data.AdditionalData_StockTypeName);
				// Columns that were not inserted, such as the first name, load as an empty string,
				// not null.
				Assert.Equal("", data.AdditionalData_FirstName);
				Assert.Equal(-330, data.CurrentUTCOffset);
				Assert.True(data.CurrentUTCSpecified);
				Assert.Equal(2, data.AssetData_ItemList.Count);
				Assert.Equal(AlvaVia.DataFromOnSite.AssetData.EnumItemType.PDA, data.AssetData_ItemList[0].ItemType);
				Assert.True(data.AssetData_ItemList[0].ExtraCheckBox1);
				Assert.Equal("X", data.AssetData_ItemList[0].ExtraField2);
				Assert.Equal(AlvaVia.DataFromOnSite.AssetData.EnumItemType.Unknown, data.AssetData_ItemList[1].ItemType);
				Assert.False(data.AssetData_ItemList[1].ExtraCheckBox1);
			}
		}

		[Fact]
		public void CommandDerivesParametersAndWritesNullMarkers()
		{
			using (SqlConnection connection = m_Server.Open())
			{
				// CreateCommandProcedure derives the procedure's parameters, so the collection
				// holds the return value at index 0, followed by @id typed as int.
				SqlCommand procedure = Command.CreateCommandProcedure(connection, "sp_AssetDataFromOnSite_Detail");
				Assert.Equal(2, procedure.Parameters.Count);
				Assert.Equal("@RETURN_VALUE", procedure.Parameters[0].ParameterName);
				Assert.Equal(ParameterDirection.ReturnValue, procedure.Parameters[0].Direction);
				Assert.Equal("@id", procedure.Parameters[1].ParameterName);
				Assert.Equal(SqlDbType.Int, procedure.Parameters[1].SqlDbType);
				// A string that does not parse as an int is stored as DBNull.
				Command.SetParameterInt(procedure, 1, "not a number");
				Assert.Equal(DBNull.Value, procedure.Parameters[1].Value);
				Command.SetParameterInt(procedure, 1, 1);
				// With id 1 the procedure runs, and its return value, read from index 0, is 0.
				procedure.ExecuteNonQuery();
				Assert.Equal(0, Command.GetParameterInt(procedure, 0));
				// Close takes the command by ref and sets the caller's variable to null.
				Command.Close(ref procedure);
				Assert.Null(procedure);
				// Deriving parameters for a procedure that does not exist throws
				// InvalidOperationException.
				Assert.Throws<InvalidOperationException>(() => Command.CreateCommandProcedure(connection, "sp_Missing"));
				SqlCommand batch = Command.CreateCommandText(connection);
				batch.CommandText = "SELECT 1";
				Assert.Equal(102, Assert.Throws<SqlException>(() => batch.ExecuteNonQuery()).Number);

				SqlCommand insert = Command.CreateCommandText(connection);
				insert.CommandText = "INSERT INTO AssetDataFromOnSite (unique_value, cur_date, cur_user, cur_computer, cur_utc_offset) VALUES (@u, @d, @s, @c, @o)";
				insert.Parameters.Add("@u", SqlDbType.UniqueIdentifier);
				insert.Parameters.Add("@d", SqlDbType.DateTime);
				insert.Parameters.Add("@s", SqlDbType.NVarChar, 255);
				insert.Parameters.Add("@c", SqlDbType.NVarChar, 255);
				insert.Parameters.Add("@o", SqlDbType.Int);
				Guid unique = Guid.NewGuid();
				// Each setter treats one value as a null marker and writes it as DBNull. Those
				// values are DateTime.MinValue, an empty string, a value equal to the explicit
				// marker argument (here -), and, further down, Guid.Empty.
				Command.SetParameterGuid(insert, 0, unique);
				Command.SetParameterDate(insert, 1, DateTime.MinValue);
				Command.SetParameterString(insert, 2, "");
				Command.SetParameterString(insert, 3, "-", "-");
				Command.SetParameterNull(insert, 4);
				Assert.True(new[] { 1, 2, 3, 4 }.All(i => insert.Parameters[i].Value == DBNull.Value));
				// The date is set to a real value before executing; cur_user, cur_computer and
				// cur_utc_offset stay null in the inserted row.
				Command.SetParameterDate(insert, 1, new DateTime(2026, 1, 2));
				Assert.Equal(1, insert.ExecuteNonQuery());
				// Guid.Empty is checked only after the insert, so the row itself has a real Guid
				// to select by.
				Command.SetParameterGuid(insert, 0, Guid.Empty);
				Assert.Equal(DBNull.Value, insert.Parameters[0].Value);

				SqlCommand select = Command.CreateCommandText(connection);
				// The constant NULL column lets every DataReader getter be checked on a null
				// value.
				select.CommandText = "SELECT unique_value, cur_date, cur_user, cur_utc_offset, NULL AS no_value FROM AssetDataFromOnSite WHERE unique_value = @u";
				select.Parameters.AddWithValue("@u", unique);
				SqlDataReader reader = select.ExecuteReader();
				Assert.True(reader.Read());
				Assert.Equal(unique, DataReader.GetGuid(reader, 0));
				Assert.Equal(new DateTime(2026, 1, 2), DataReader.GetDatetime(reader, 1));
				// Null columns read as type defaults: an empty string, 0, DateTime.MinValue,
				// Guid.Empty, null for binary and false for bool.
				Assert.Equal("", DataReader.GetString(reader, 2));
				Assert.Equal(0, DataReader.GetInt32(reader, 3));
				Assert.Equal(DateTime.MinValue, DataReader.GetDatetime(reader, 4));
				Assert.Equal(Guid.Empty, DataReader.GetGuid(reader, 4));
				Assert.Null(DataReader.GetBinary(reader, 4));
				Assert.False(DataReader.GetBoolean(reader, 4));
				Assert.Equal(0, DataReader.GetLong(reader, 4));
				DataReader.Close(ref reader);
				Assert.Null(reader);
			}
		}

		/// <summary>
		/// Counts on-site rows by cur_user; ExecuteScalar returns the count as an object, which is
		/// converted to long.
		/// </summary>
		static long Count(SqlConnection connection, string user)
		{
			SqlCommand count = connection.CreateCommand();
			count.CommandText = "SELECT COUNT(*) FROM AssetDataFromOnSite WHERE cur_user = @user";
			count.Parameters.AddWithValue("@user", user);
			return Convert.ToInt64(count.ExecuteScalar());
		}

		/// <summary>
		/// Inserts a minimal on-site row whose cur_user text marks which step of a test added it.
		/// </summary>
		static void Add(SqlConnection connection, string user)
		{
			SqlServer.Insert(connection, "AssetDataFromOnSite", "unique_value", Guid.NewGuid(), "cur_date", DateTime.Now, "cur_user", user);
		}

		[Fact]
		public void TransactionRollsBackToTheSavepoint()
		{
			using (SqlConnection connection = m_Server.Open())
			{
				// A Rollback with no transaction open is expected to complete without throwing.
				Transaction.Rollback(connection);
				Transaction.Begin(connection);
				Add(connection, "before save");
				// Save sets a savepoint, so the next Rollback undoes only the row added after it
				// and keeps the one added before.
				Transaction.Save(connection);
				Add(connection, "after save");
				Transaction.Rollback(connection);
				Assert.Equal(1, Count(connection, "before save"));
				Assert.Equal(0, Count(connection, "after save"));

				Transaction.Begin(connection);
				Add(connection, "committed");
				Transaction.Commit(connection);
				Assert.Equal(1, Count(connection, "committed"));
				// A second Commit with nothing left to commit raises SqlException 3902.
				SqlException e = Assert.Throws<SqlException>(() => Transaction.Commit(connection));
				Assert.Equal(3902, e.Number);
			}
			// A separate connection still sees the row kept by the savepoint rollback, so that row
			// ended up committed rather than left in an open transaction.
			using (SqlConnection other = m_Server.Open())
				Assert.Equal(1, Count(other, "before save"));
		}
	}
}
