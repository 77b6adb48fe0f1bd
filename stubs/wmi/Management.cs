// Stand-in for Windows Management Instrumentation (System.Management), which Mono leaves
// unimplemented. It answers "SELECT * FROM Class" queries with the instances of that class in
// the XML file named by the WMI_REPOSITORY setting:
//   <wmi>
//     <instance class="Win32_BIOS">
//       <property name="SerialNumber" type="string">ABC</property>
//       <property name="ChassisTypes" type="uint16[]"><value>10</value></property>
//     </instance>
//   </wmi>
// Property types are the CIM types string, boolean, uint16, uint32 and uint64, each also as an
// array ("uint16[]"), and GetPropertyValue returns the matching .NET type as Windows does.
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

namespace System.Management
{
	public class SelectQuery
	{
		private string m_QueryString;

		public SelectQuery(string queryString)
		{
			m_QueryString = queryString;
		}

		/// <summary>
		/// The class named by a query of the form "SELECT * FROM Class", in any case.
		/// </summary>
		internal string ClassName
		{
			get
			{
				Match match = Regex.Match(m_QueryString, @"^\s*select\s+\*\s+from\s+(\w+)\s*$", RegexOptions.IgnoreCase);
				if (!match.Success)
					throw new ManagementException("Invalid query: " + m_QueryString);
				return match.Groups[1].Value;
			}
		}
	}

	public class ManagementException : Exception
	{
		public ManagementException(string message) : base(message)
		{
		}
	}

	public class ManagementObjectSearcher
	{
		private SelectQuery m_Query;

		public ManagementObjectSearcher(SelectQuery query)
		{
			m_Query = query;
		}

		public ManagementObjectCollection Get()
		{
			string className = m_Query.ClassName;
			string path = Environment.GetEnvironmentVariable("WMI_REPOSITORY");
			if (string.IsNullOrEmpty(path))
				throw new ManagementException("WMI_REPOSITORY names no repository file.");
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			ArrayList objects = new ArrayList();
			foreach (XmlElement instance in doc.DocumentElement.SelectNodes("instance"))
			{
				if (string.Compare(instance.GetAttribute("class"), className, StringComparison.OrdinalIgnoreCase) == 0)
					objects.Add(new ManagementObject(instance));
			}
			return new ManagementObjectCollection(objects);
		}
	}

	public class ManagementObjectCollection : IEnumerable
	{
		private ArrayList m_Objects;

		internal ManagementObjectCollection(ArrayList objects)
		{
			m_Objects = objects;
		}

		public ManagementObjectEnumerator GetEnumerator()
		{
			return new ManagementObjectEnumerator(m_Objects);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public class ManagementObjectEnumerator : IEnumerator
		{
			private ArrayList m_Objects;
			private int m_Index = -1;

			internal ManagementObjectEnumerator(ArrayList objects)
			{
				m_Objects = objects;
			}

			public bool MoveNext()
			{
				if (m_Index < m_Objects.Count)
					m_Index++;
				return m_Index < m_Objects.Count;
			}

			public ManagementObject Current
			{
				get { return (ManagementObject)m_Objects[m_Index]; }
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			public void Reset()
			{
				m_Index = -1;
			}
		}
	}

	public class ManagementObject
	{
		private XmlElement m_Instance;

		internal ManagementObject(XmlElement instance)
		{
			m_Instance = instance;
		}

		/// <summary>
		/// A property the instance lacks throws, as on Windows.
		/// </summary>
		public object GetPropertyValue(string propertyName)
		{
			foreach (XmlElement property in m_Instance.SelectNodes("property"))
			{
				if (string.Compare(property.GetAttribute("name"), propertyName, StringComparison.OrdinalIgnoreCase) != 0)
					continue;
				string type = property.GetAttribute("type");
				if (!type.EndsWith("[]"))
					return Convert(type, property.InnerText);
				XmlNodeList values = property.SelectNodes("value");
				Array array = Array.CreateInstance(Convert(type.Substring(0, type.Length - 2), "0").GetType(), values.Count);
				for (int i = 0; i < values.Count; i++)
					array.SetValue(Convert(type.Substring(0, type.Length - 2), values[i].InnerText), i);
				return array;
			}
			throw new ManagementException("Not found: " + propertyName);
		}

		private static object Convert(string cimType, string text)
		{
			switch (cimType)
			{
				case "string": return text;
				case "boolean": return bool.Parse(text);
				case "uint16": return UInt16.Parse(text, CultureInfo.InvariantCulture);
				case "uint32": return UInt32.Parse(text, CultureInfo.InvariantCulture);
				case "uint64": return UInt64.Parse(text, CultureInfo.InvariantCulture);
			}
			throw new ManagementException("Type mismatch: " + cimType);
		}
	}
}
