/*
 * Issues T-SQL on the given connection to manage one named transaction, tran_a, without a
 * SqlTransaction object, so every call must use the same open connection. Begin starts the
 * transaction and sets a savepoint, and Save sets a new one. Commit commits tran_a, while Rollback
 * rolls back to tran_a and then commits.
 */
using System.Data;
using System.Data.SqlClient;

namespace AlvaVia.SqlSupport {
	/// <summary>
	/// Class Transaction. Has facilities to provide transactional integrity through multiple SQL updates.
	/// </summary>
	public class Transaction {
		public static void Begin(SqlConnection objCon) {
			SqlCommand cmd = objCon.CreateCommand();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "begin tran tran_a save tran tran_a";
			cmd.ExecuteNonQuery();
		}

		public static void Commit(SqlConnection objCon) {
			SqlCommand cmd = objCon.CreateCommand();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "commit tran tran_a";
			cmd.ExecuteNonQuery();
		}

		public static void Save(SqlConnection objCon) {
			SqlCommand cmd = objCon.CreateCommand();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "save tran tran_a";
			cmd.ExecuteNonQuery();
		}

		public static void Rollback(SqlConnection objCon) {
			SqlCommand cmd = objCon.CreateCommand();
			cmd.CommandType = CommandType.Text;
			// The @@trancount check makes this do nothing when no transaction is open.
			cmd.CommandText = "if @@trancount > 0 begin rollback tran tran_a commit tran tran_a end";
			cmd.ExecuteNonQuery();
		}
	}
}
