using System.DirectoryServices;
using Microsoft.Win32;
using System.Management;
using System.Net;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Summary description for GeneralLocalData.
	/// </summary>
	public class GeneralLocalData
	{
		#region Function GetCurrentUserName
        /// <summary>
        /// get the windows login full name, which is a concatenation of domain and username separated by char "\"
        /// </summary>
        /// <returns></returns>
		public static string GetCurrentUserName()
		{
			return (System.Windows.Forms.SystemInformation.UserDomainName+"\\"+System.Windows.Forms.SystemInformation.UserName);
		}
		#endregion

		#region Function GetCurrentUserEmail
		/// <summary>
		/// get the user's email from a directory assigned to the currently loggend windows user
		/// </summary>
		/// <returns></returns>
		public static string GetCurrentUserEmail()
		{
			// A failed lookup, a missing account or a missing mail attribute all give an empty
			// string.
			SearchResult entry=null;

			try
			{
				DirectoryEntry searchRoot=new DirectoryEntry("LDAP://"+System.Windows.Forms.SystemInformation.UserDomainName);
				DirectorySearcher searcher=new DirectorySearcher(searchRoot);

				searcher.Filter = "(SAMAccountName="+System.Windows.Forms.SystemInformation.UserName+")";

				entry = searcher.FindOne();
				if (entry!=null)
				{
					PropertyValueCollection entries = entry.GetDirectoryEntry().Properties["mail"];
					if (entries!=null)
						return (entries.Value.ToString());
				}

			}
			catch
			{}
			return ("");
		}
		#endregion

		#region Function GetComputerName
		/// <summary>
		/// Function GetComputerName
		/// </summary>
		/// <returns></returns>
		public static string GetCompuerName()
		{
			// Only the first Win32_ComputerSystem instance is used, and with none the result is
			// "". The form is Domain\Name, and missing properties become empty parts.
			string ret="";
			ManagementObjectCollection coll = WMI.GetWMICollection("select * from Win32_ComputerSystem");
			foreach(ManagementObject manobj in coll)
			{
				ret=WMI.GetItemPropertyString(manobj,"Domain");
				ret+="\\";
				ret+=WMI.GetItemPropertyString(manobj,"Name");
				//store only the first computer
				break;
			}
			return (ret);
		}

		public static string GetHostName()
		{
			return (Dns.GetHostName());
		}
		#endregion

		#region Function IPAddress
		public static string GetIPAddress()
		{
			// Every address that DNS returns for the host name is joined with ";", so two
			// addresses come out as "a;b". A failed lookup throws.
			string HostName=GetHostName();
			string fullIP="";
			//get the IP address from the current DNS
			IPHostEntry ipdnsHostEntry=Dns.GetHostEntry(HostName);
			IPAddress[] ipaddress=ipdnsHostEntry.AddressList;
			for(int i=0;i<ipaddress.Length;i++)
			{
				if (i>0)
					fullIP+=";";
				fullIP+=ipaddress[i].ToString();
			}
			return (fullIP);
		}
		#endregion
	}
}
