using System;
using System.DirectoryServices;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Functions releated to the Windows Security System
	/// in the Active Directory
	/// </summary>
	public class WindowsSecurity
	{
		#region Function EscapeLdapFilterValue

		/// <summary>
		/// Filter metacharacters become a backslash and two hex digits, so "a*b" becomes "a\2ab".
		/// The backslash is escaped too, so an input cannot form its own escapes.
		/// </summary>
		private static string EscapeLdapFilterValue(string value)
		{
			string ret="";
			foreach(char ch in value)
			{
				switch(ch)
				{
					case '\\':
						ret+="\\5c";
						break;
					case '*':
						ret+="\\2a";
						break;
					case '(':
						ret+="\\28";
						break;
					case ')':
						ret+="\\29";
						break;
					case '\0':
						ret+="\\00";
						break;
					default:
						ret+=ch;
						break;
				}
			}
			return (ret);
		}

		#endregion

		#region Function GetActiveDirectoryEntryGuid

		/// <summary>
		/// Returns GUID assigned to the entry </br>
		/// If the entry not found, return empty string
		/// </summary>
		/// <param name="entry">login in foll form computer\login or email address</param>
		/// <returns></returns>
		public static string GetActiveDirectoryEntryGuid(string entry)
		{
			SearchResult sresult=null;
			try
			{
				// Without "@" the entry is split at the first backslash. With no backslash, i is
				// -1 and Substring(0,-1) throws, so the result is "".
				int i=entry.IndexOf("\\");
				if (entry.Contains("@"))
				{
					//search against the email address
					DirectorySearcher searcher=new DirectorySearcher();
					// The email search uses the default search root of the current process.
					searcher.Filter = "(mail="+EscapeLdapFilterValue(entry)+")";
					sresult=searcher.FindOne();
				}
				else
				{
					string loginname=entry.Substring(i+1);
					string domainname=entry.Substring(0,i);
					DirectoryEntry root=new DirectoryEntry("LDAP://"+domainname);
					DirectorySearcher searcher=new DirectorySearcher(root);
					searcher.Filter = "(SAMAccountName="+EscapeLdapFilterValue(loginname)+")";
					sresult=searcher.FindOne();
				}

				// NativeGuid is the hex string that IsWindowsLoginMemeberOfWindowsGroup puts into
				// a GUID binding path.
				if (sresult!=null)
					return (sresult.GetDirectoryEntry().NativeGuid);
			}
			catch
			{}
			return ("");
		}

		#endregion

		#region Function IsWindowsLoginMemeberOfWindowsGroup
		/// <summary>
		/// Function IsWindowsLoginMemeberOfWindowsGroup
		/// </summary>
		/// <param name="login"></param>
		/// <param name="group"></param>
		/// <returns></returns>
		public static bool IsWindowsLoginMemeberOfWindowsGroup(string login, string group)
		{
			try
			{
				//mark it as Everyone
				if (group.ToLower()=="everyone")
				{
					// Everyone matches any login without a directory lookup. The name compares
					// case-insensitively.
					return (true);
				}

				string id=GetActiveDirectoryEntryGuid(login);
				// An empty id means the entry was not found or the lookup failed.
				if (id=="")
				{
					return (false);
				}

				string gid=GetActiveDirectoryEntryGuid(group);
				if (gid=="")
				{
					return (false);
				}

				DirectoryEntry userEntry=new DirectoryEntry("LDAP://<GUID={"+id+"}>");

				// Only the groups this call returns are compared; groups that contain those groups
				// are not searched.
				object groups=userEntry.Invoke("Groups");
				foreach(object gp in (System.Collections.IEnumerable)groups)
				{
					DirectoryEntry groupEntry=new DirectoryEntry(gp);
					//compare the group ID with the expected one
					if (groupEntry.NativeGuid==gid)
					{
						return (true);
					}
				}
				
				return (false);
			}
			catch
			{
				// Any failure, including a null group, counts as not a member.
				return (false);
			}
		}

		#endregion

		#region Function IsDomainPasswordValid
		/// <summary>
		/// Function IsDomainPasswordValid
		/// </summary>
		/// <param name="login"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		public static bool IsDomainPasswordValid(string login, string password)
		{
			try
			{
				// An empty login or password would bind with the process's own credentials.
				if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
					return (false);
				DirectoryEntry adsObj=null;
				if (login.Contains("@"))
				{
					//try to login by email
					adsObj=new DirectoryEntry(@"LDAP://RootDSE",login,password,AuthenticationTypes.Secure);
				}
				else
				{
					adsObj=new DirectoryEntry(@"LDAP://RootDSE",login,password,AuthenticationTypes.Secure);
				}
				// Constructing the entry does not connect. Reading NativeGuid forces the bind, so
				// wrong credentials throw here and give false.
				string nativeGUID=adsObj.NativeGuid;
				return (true);
			}
			catch
			{
				return (false);
			}
		}
		#endregion

	}
}
