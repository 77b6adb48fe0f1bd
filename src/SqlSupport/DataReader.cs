using System;
using System.Data.SqlClient;

namespace AlvaVia.SqlSupport {
    /// <summary>
    /// Typed column getters by ordinal. A database NULL reads as the value that the matching
    /// Command.SetParameter* writes as NULL, so no getter throws on NULL.
    /// </summary>
    public class DataReader {
        /// <summary>Closes the reader and releases the reference to it</summary>
        public static void Close(ref SqlDataReader rdr) {
            if (rdr != null && !rdr.IsClosed) {
                rdr.Close();
            }
            rdr = null;
        }
        public static int GetInt32(SqlDataReader rdr, int index) {
            return rdr.IsDBNull(index) ? 0 : rdr.GetInt32(index);
        }
        public static long GetLong(SqlDataReader rdr, int index) {
            return rdr.IsDBNull(index) ? 0 : rdr.GetInt64(index);
        }
        public static bool GetBoolean(SqlDataReader rdr, int index) {
            return rdr.IsDBNull(index) ? false : rdr.GetBoolean(index);
        }
        public static string GetString(SqlDataReader rdr, int index) {
            return rdr.IsDBNull(index) ? "" : rdr.GetString(index);
        }
        public static Guid GetGuid(SqlDataReader rdr, int index) {
            return rdr.IsDBNull(index) ? Guid.Empty : rdr.GetGuid(index);
        }
        public static DateTime GetDatetime(SqlDataReader rdr, int index) {
            return rdr.IsDBNull(index) ? DateTime.MinValue : rdr.GetDateTime(index);
        }
        public static byte[] GetBinary(SqlDataReader rdr, int index) {
            return rdr.IsDBNull(index) ? null : (byte[])rdr.GetValue(index);
        }
    }
}
