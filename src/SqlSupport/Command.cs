/*
 * Static helpers build SqlCommand objects on a caller's connection and read or write their
 * parameters by position. A stored procedure command gets its parameter list from the server, and
 * the Set helpers then fill it by index. Each Set helper turns a chosen marker value (empty
 * string, Guid.Empty, DateTime.MinValue, null array, unparsable integer text) into DBNull. After
 * execution, the Get helpers read values back.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace AlvaVia.SqlSupport {
    public class Command {
        /// <summary>Releases the reference to a command</summary>
        public static void Close(ref SqlCommand cmd) {
            // Only the caller's variable is cleared; the command is not disposed here.
            cmd = null;
        }

        #region Create Command
        /// <summary>Helper method to create a command on a connection</summary>
        public static SqlCommand CreateCommand(SqlConnection objCon) {
            return objCon.CreateCommand();
        }

        /// <summary>Helper method to make stored procedure commands</summary>
        public static SqlCommand CreateCommandProcedure(SqlConnection objCon, string ProcedureName) {
            SqlCommand objCommand = CreateCommand(objCon);
            objCommand.CommandType = CommandType.StoredProcedure;
            objCommand.CommandText = ProcedureName;
            // DeriveParameters queries the server, so the connection must already be open. The
            // derived list starts with the return value parameter, so input parameters begin at
            // index 1.
            SqlCommandBuilder.DeriveParameters(objCommand);
            return objCommand;
        }

        /// <summary>Helper method to make text for statements</summary>
        public static SqlCommand CreateCommandText(SqlConnection objCon) {
            SqlCommand objCommand = CreateCommand(objCon);
            objCommand.CommandType = CommandType.Text;
            return objCommand;
        }
        #endregion

        #region Parameters
        public static void SetParameterNull(SqlCommand cmd, int index) {
            // DBNull sends SQL NULL explicitly.
            cmd.Parameters[index].Value = DBNull.Value;
        }

        public static void SetParameterDefault(SqlCommand cmd, int index) {
            // A null Value sends no value, so the procedure falls back to that parameter's
            // declared default, unlike the DBNull stored by the helper above.
            cmd.Parameters[index].Value = null;
        }

        public static void SetParameterInt(SqlCommand cmd, int index, int value) {
            cmd.Parameters[index].Value = value;
        }

        public static void SetParameterInt(SqlCommand cmd, int index, string value) {
            int intValue = 0;
            try {
                // int.Parse throws on null, empty, non-numeric or out-of-range text. For example,
                // "12" stores 12, while "12a" or "99999999999" reaches the catch and stores
                // DBNull.
                intValue = int.Parse(value);
                cmd.Parameters[index].Value = intValue;
            }catch {
                cmd.Parameters[index].Value = DBNull.Value;
            }
        }

        public static void SetParameterLong(SqlCommand cmd, int index, long value) {
            cmd.Parameters[index].Value = value;
        }

        public static void SetParameterString(SqlCommand cmd, int index, string value, string nullValue) {
            // With the two-argument overload, "" becomes NULL. A null value does not equal "", so
            // it is stored as null and the parameter's default applies.
            if (value == nullValue) {
                cmd.Parameters[index].Value = DBNull.Value;
            } else {
                cmd.Parameters[index].Value = value;
            }
        }
        public static void SetParameterString(SqlCommand cmd, int index, string value) {
            SetParameterString(cmd, index, value, "");
        }
        
        public static void SetParameterBool(SqlCommand cmd, int index, bool value) {
            cmd.Parameters[index].Value = value;
        }

        public static void SetParameterGuid(SqlCommand cmd, int index, Guid value) {
            SetParameterGuid(cmd, index, value, Guid.Empty);
        }

        public static void SetParameterGuid(SqlCommand cmd, int index, Guid value, Guid nullValue) {
            if (value == nullValue) {
                cmd.Parameters[index].Value = DBNull.Value;
            } else {
                cmd.Parameters[index].Value = value;
            }
        }

        public static void SetParameterDate(SqlCommand cmd, int index, DateTime value) {
            SetParameterDate(cmd, index, value, DateTime.MinValue);
        }

        public static void SetParameterDate(SqlCommand cmd, int index, DateTime value, DateTime nullValue) {
            // DateTime.MinValue is the usual marker for "no date", so an unset DateTime is sent as
            // NULL.
            if (value == nullValue) {
                cmd.Parameters[index].Value = DBNull.Value;
            } else {
                cmd.Parameters[index].Value = value;
            }
        }

        public static void SetParameterBinary(SqlCommand cmd, int index, byte[] value) {
            if (value == null) {
                cmd.Parameters[index].Value = DBNull.Value;
            } else {
                cmd.Parameters[index].Value = value;
            }
        }

        public static int GetParameterInt(SqlCommand cmd, int index) {
            // The cast throws if the value is DBNull, for instance an output parameter returned as
            // NULL.
            return (int)cmd.Parameters[index].Value;
        }

        public static bool GetParameterBool(SqlCommand cmd, int index) {
            // Only a null value is mapped; a DBNull value still reaches the cast and throws.
            if (cmd.Parameters[index].Value == null) {
                return false;
            }
            return (bool)cmd.Parameters[index].Value;
        }

        public static Guid GetParameterGuid(SqlCommand cmd, int index) {
            if (cmd.Parameters[index].Value == null) {
                return Guid.Empty;
            }
            return (Guid)cmd.Parameters[index].Value;
        }
        #endregion
    }
}
