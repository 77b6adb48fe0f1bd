/*
 * Reads typed WMI properties and runs WQL queries. Each getter catches every exception and returns
 * a fallback ("" or -1) instead, so callers cannot tell a missing property from a failed read.
 */
using System;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Summary description for WMI.
	/// </summary>
	public class WMI
	{
		#region Get item property string

		public static string GetItemPropertyString(System.Management.ManagementObject item,string name)
		{
			try
			{
				object PropertyValue=item.GetPropertyValue(name);
				// A null property value makes ToString throw, and an unknown name makes
				// GetPropertyValue throw. Both end up as "".
				return (PropertyValue.ToString().Trim());
			}
			catch
			{
				return ("");
			}
		}

		public static string GetItemPropertyStringArray(System.Management.ManagementObject item,string name,int index)
		{
			try
			{
				object[] PropertyValue=(object[])item.GetPropertyValue(name);
				return (PropertyValue[index].ToString().Trim());
			}
			catch
			{
				return ("");
			}
		}


		#endregion

		#region Get item property UInt

		public static int GetItemPropertyUInt(System.Management.ManagementObject item,string name)
		{
			try
			{
				// The unboxing cast needs the stored value to be exactly uint. Any other type, or
				// null, returns -1.
				uint PropertyValue=(uint)item.GetPropertyValue(name);
				return ((int)PropertyValue);
			}
			catch
			{
				return (-1);
			}
		}

		#endregion

		#region Get item property UInt16

		public static int GetItemPropertyUInt16(System.Management.ManagementObject item,string name)
		{
			try
			{
				UInt16 PropertyValue=(UInt16)item.GetPropertyValue(name);
				return (PropertyValue);
			}
			catch
			{
				return (-1);
			}
		}

		#endregion

		#region Get item property UInt16 Array

		public static int GetItemPropertyUInt16Array(System.Management.ManagementObject item,string name,int index)
		{
			try
			{
				UInt16[] PropertyValue=(UInt16[])item.GetPropertyValue(name);
				return (PropertyValue[index]);
			}
			catch
			{
				return (-1);
			}
		}

		#endregion

		#region Get item property UInt64

		public static Int64 GetItemPropertyUInt64(System.Management.ManagementObject item,string name)
		{
			try
			{
				// Values above Int64.MaxValue make Convert.ToInt64 throw OverflowException, and
				// the catch turns that into -1.
				UInt64 PropertyValue=(UInt64)item.GetPropertyValue(name);
				//It is possible to lose the original value because of the conversion
				return (Convert.ToInt64(PropertyValue));
			}
			catch
			{
				return (-1);
			}
		}

		#endregion

		#region Get WMI collection

		public static System.Management.ManagementObjectCollection GetWMICollection(string WMIquery)
		{
			System.Management.SelectQuery query = new System.Management.SelectQuery(WMIquery);
			// The searcher uses the default scope, and Get runs the query on each call.
			System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(query);

			return searcher.Get();
		}

		#endregion
	}
}
