// Stand-in for Active Directory (System.DirectoryServices), a sign-in service that Mono leaves
// unimplemented. Its users and groups come from the XML file named by the DIRECTORY_FILE
// setting; each attribute other than guid and password is a directory attribute, and memberOf
// names a group by its sAMAccountName:
//   <directory guid="...">
//     <user guid="..." sAMAccountName="jdoe" cn="John Doe" mail="jdoe@example.org" password="pw">
//       <memberOf>Staff</memberOf>
//     </user>
//     <group guid="..." sAMAccountName="Staff" cn="Staff" />
//   </directory>
// Any "LDAP://domain" or "LDAP://RootDSE" path names the whole directory, whose GUID is the
// root's; "LDAP://<GUID={native guid}>" names one entry.
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace System.DirectoryServices
{
	[Flags]
	public enum AuthenticationTypes
	{
		None = 0,
		Secure = 1
	}

	public class DirectoryEntry
	{
		private string m_Path;
		private string m_Username;
		private string m_Password;
		private XmlElement m_Element;

		public DirectoryEntry(string path)
		{
			m_Path = path;
		}

		public DirectoryEntry(string path, string username, string password, AuthenticationTypes authenticationType)
		{
			m_Path = path;
			m_Username = username;
			m_Password = password;
		}

		/// <summary>
		/// Wraps an object that Invoke returned.
		/// </summary>
		public DirectoryEntry(object adsObject)
		{
			m_Element = ((DirectoryEntry)adsObject).Element;
		}

		internal DirectoryEntry(XmlElement element)
		{
			m_Element = element;
		}

		internal static XmlElement Root
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("DIRECTORY_FILE");
				if (string.IsNullOrEmpty(path))
					throw new COMException("The server is not operational.");
				XmlDocument doc = new XmlDocument();
				doc.Load(path);
				return doc.DocumentElement;
			}
		}

		/// <summary>
		/// The element the path names, bound with the credentials when there are any. A failed
		/// bind throws, and an empty user name binds as the running process, as on Windows.
		/// </summary>
		internal XmlElement Element
		{
			get
			{
				if (m_Element != null)
					return m_Element;
				XmlElement root = Root;
				if (!string.IsNullOrEmpty(m_Username) && FindUser(root, m_Username, m_Password) == null)
					throw new COMException("The user name or password is incorrect.");
				Match guid = Regex.Match(m_Path, @"^LDAP://<GUID=\{?([0-9a-fA-F]+)\}?>$");
				if (!guid.Success)
					return root;
				foreach (XmlElement entry in root.SelectNodes("user|group"))
				{
					if (string.Compare(NativeGuidOf(entry), guid.Groups[1].Value, StringComparison.OrdinalIgnoreCase) == 0)
						return entry;
				}
				throw new COMException("There is no such object on the server.");
			}
		}

		/// <summary>
		/// A user whose login (with or without its domain) or e-mail address is the user name, and
		/// whose password matches.
		/// </summary>
		private static XmlElement FindUser(XmlElement root, string username, string password)
		{
			string login = username.Substring(username.IndexOf('\\') + 1);
			foreach (XmlElement user in root.SelectNodes("user"))
			{
				bool named = string.Compare(user.GetAttribute("sAMAccountName"), login, StringComparison.OrdinalIgnoreCase) == 0
					|| string.Compare(user.GetAttribute("mail"), username, StringComparison.OrdinalIgnoreCase) == 0;
				if (named && user.GetAttribute("password") == password)
					return user;
			}
			return null;
		}

		/// <summary>
		/// The GUID's bytes in hex, in the order Windows reports them.
		/// </summary>
		private static string NativeGuidOf(XmlElement element)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in new Guid(element.GetAttribute("guid")).ToByteArray())
				sb.Append(b.ToString("x2"));
			return sb.ToString();
		}

		public string NativeGuid
		{
			get { return NativeGuidOf(Element); }
		}

		public PropertyCollection Properties
		{
			get { return new PropertyCollection(Element); }
		}

		/// <summary>
		/// Only "Groups" is known: the groups the entry is a member of.
		/// </summary>
		public object Invoke(string methodName, params object[] args)
		{
			if (methodName != "Groups")
				throw new COMException("Unknown name.");
			XmlElement element = Element;
			ArrayList groups = new ArrayList();
			foreach (XmlElement memberOf in element.SelectNodes("memberOf"))
			{
				foreach (XmlElement group in element.OwnerDocument.DocumentElement.SelectNodes("group"))
				{
					if (string.Compare(group.GetAttribute("sAMAccountName"), memberOf.InnerText, StringComparison.OrdinalIgnoreCase) == 0)
						groups.Add(new DirectoryEntry(group));
				}
			}
			return groups;
		}
	}

	public class PropertyCollection
	{
		private XmlElement m_Element;

		internal PropertyCollection(XmlElement element)
		{
			m_Element = element;
		}

		/// <summary>
		/// An attribute the entry lacks gives a collection with no value, as on Windows.
		/// </summary>
		public PropertyValueCollection this[string propertyName]
		{
			get
			{
				foreach (XmlAttribute a in m_Element.Attributes)
				{
					if (string.Compare(a.Name, propertyName, StringComparison.OrdinalIgnoreCase) == 0 && a.Name != "guid" && a.Name != "password")
						return new PropertyValueCollection(a.Value);
				}
				return new PropertyValueCollection(null);
			}
		}
	}

	public class PropertyValueCollection
	{
		private object m_Value;

		internal PropertyValueCollection(object value)
		{
			m_Value = value;
		}

		public object Value
		{
			get { return m_Value; }
		}
	}

	public class DirectorySearcher
	{
		private DirectoryEntry m_SearchRoot;
		private string m_Filter = "";

		public DirectorySearcher()
		{
			m_SearchRoot = new DirectoryEntry("LDAP://RootDSE");
		}

		public DirectorySearcher(DirectoryEntry searchRoot)
		{
			m_SearchRoot = searchRoot;
		}

		public string Filter
		{
			get { return m_Filter; }
			set { m_Filter = value; }
		}

		/// <summary>
		/// Takes a filter "(Attribute=value)" and finds the first user or group whose attribute
		/// equals the value, in any case, after the LDAP escapes \5c, \2a, \28, \29 and \00 are
		/// undone. Null when none does.
		/// </summary>
		public SearchResult FindOne()
		{
			Match match = Regex.Match(m_Filter, @"^\((\w+)=(.*)\)$");
			if (!match.Success)
				throw new ArgumentException("The search filter is invalid.");
			string value = Regex.Replace(match.Groups[2].Value, @"\\([0-9a-fA-F]{2})",
				m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
			foreach (XmlElement entry in m_SearchRoot.Element.SelectNodes("user|group"))
			{
				string found = (string)new PropertyCollection(entry)[match.Groups[1].Value].Value;
				if (found != null && string.Compare(found, value, StringComparison.OrdinalIgnoreCase) == 0)
					return new SearchResult(entry);
			}
			return null;
		}
	}

	public class SearchResult
	{
		private XmlElement m_Element;

		internal SearchResult(XmlElement element)
		{
			m_Element = element;
		}

		public DirectoryEntry GetDirectoryEntry()
		{
			return new DirectoryEntry(m_Element);
		}
	}
}
