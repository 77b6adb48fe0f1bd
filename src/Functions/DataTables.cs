/*
 * Reads and writes DataRow columns by name, and maps a chosen "null value" to a database null on
 * write.
 */
using System;
using System.Data;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Support functions for the DataTable class
	/// </summary>
	public static class DataTables
	{
		public static string GetValueString(DataRow row,string colName)
		{
			DataColumn col = row.Table.Columns[colName];
			// A null value reads back as null.
			return (row.IsNull(col) ? null : (string)row[col]);
		}

		public static bool GetValueBool(DataRow row,string colName)
		{
			DataColumn col = row.Table.Columns[colName];
			// A DBNull value makes this cast throw InvalidCastException, and so does the int cast
			// below.
			return ((bool)row[col]);
		}
		public static int GetValueInt(DataRow row,string colName)
		{
			DataColumn col = row.Table.Columns[colName];
			return ((int)row[col]);
		}


		public static void SetValueString(DataRow row,string colName,string value,string nullValue)
		{
			object nVal=null;
			DataColumn col = row.Table.Columns[colName];
			// Strings are compared by value, so passing nullValue "" turns an empty input into a
			// null entry.
			if (value!=nullValue)
				nVal=value;
			row[col]=nVal;
		}

		public static void SetValueBool(DataRow row,string colName,bool value)
		{
			DataColumn col = row.Table.Columns[colName];
			row[col]=value;
		}

		public static void SetValueInt(DataRow row,string colName,int value,int nullValue)
		{
			object nVal=DBNull.Value;
			DataColumn col = row.Table.Columns[colName];
			if (value!=nullValue)
				nVal=value;
			row[col]=nVal;
		}

		public static void SetValueInt(DataRow row,string colName,string value,string nullValue)
		{
			object nVal=DBNull.Value;
			DataColumn col = row.Table.Columns[colName];
			if (value!=nullValue)
			{
				try
				{
					// Input that fails to parse leaves DBNull in place: "42" stores 42, while
					// "abc" stores DBNull.
					nVal=int.Parse(value);
				}
				catch
				{}
			}
			row[col]=nVal;
		}
	}
}
