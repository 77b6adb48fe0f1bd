using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Globalization;

namespace AlvaVia.Functions
{
    /// <summary>
	/// Contains functions related to XML data.
	/// </summary>
    public class Xml
    {
		/// <summary>
		/// Function to extract attribute as integer from an element.
		/// </summary>
		public static int GetAttributeInt(XmlElement elData, string AttributeName, int DefaultValue)
		{
			try
			{
				// Any parse failure, including a missing attribute read as an empty string, yields
				// the default.
				return int.Parse(elData.GetAttribute(AttributeName));
			} 
			catch 
			{
				return DefaultValue;
			}
		}


		/// <summary>
		/// Function to extract attribute as long from an element.
		/// </summary>
		public static long GetAttributeLong(XmlElement elData, string AttributeName, long DefaultValue)
		{
            try
			{
				return long.Parse(elData.GetAttribute(AttributeName));
			} 
			catch 
			{
				return DefaultValue;
			}
		}


		/// <summary>
		/// Function to extract attribute as Guid from an element.
		/// </summary>
		public static Guid GetAttributeGuid(XmlElement elData, string AttributeName, Guid DefaultValue)
		{
            try
			{
				string tmp = elData.GetAttribute(AttributeName);
				Guid ret = new Guid(tmp);
				return ret;
			} 
			catch 
			{
				return DefaultValue;
			}
		}


		/// <summary>
		/// Function to extract attribute as boolean from an element, where 'true' or 'yes' or '1' 
		/// equals true and 'false' or 'no' or '0' equals false, not case sensitive; any other value
		/// gives the default.
		/// </summary>
		public static bool GetAttributeBool(XmlElement elData, string AttributeName, bool DefaultValue)
		{
            try
			{
				string tmp = elData.GetAttribute(AttributeName);
				switch(tmp.ToLower())
				{
					case "true": return true;
					case "yes":	return true;
					case "1": return true;
					case "false": return false;
					case "no": return false;
					case "0": return false;
				}
				return DefaultValue;
			} 
			catch 
			{
				return DefaultValue;
			}
		}


		/// <summary>
		/// Function to extract attribute as DateTime from an element.
		/// </summary>
		public static DateTime GetAttributeDatetime(XmlElement elData, string AttributeName, DateTime DefaultValue)
		{
            try
			{
				// Fixed format, for example "20240131 14:05:00"; anything else yields the default.
				return DateTime.ParseExact(elData.GetAttribute(AttributeName),"yyyyMMdd HH:mm:ss",CultureInfo.InvariantCulture);
			} 
			catch 
			{
				return DefaultValue;
			}
		}


        /// <summary>
		/// Escapes a string for XML.
		/// </summary>
		public static string EscapeStringToXml(string input)
		{
			StringWriter stringWriter = new StringWriter();
			XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
			// Escapes &, < and > as text content. Quotes are left as they are.
			xmlTextWriter.WriteString(input);
			return stringWriter.ToString();
		}


		/// <summary>
		/// A shortcut to return an XML document's element's inner text.
		/// </summary>
		public static string GetElementText(XmlElement FindIn, string XPath)
		{
			XmlElement elem = (XmlElement)FindIn.SelectSingleNode(XPath);
			// Returns an empty string when nothing matches. A match that is not an element makes
			// the cast throw.
			if (elem == null) return "";
			return elem.InnerText;
		}


		/// <summary>
		/// A shortcut to return an XML document's element's inner text, using a NamespaceManager.
		/// </summary>
		public static string GetElementText(XmlElement FindIn, string XPath, XmlNamespaceManager NsManager)
		{
			XmlElement elem = (XmlElement)FindIn.SelectSingleNode(XPath, NsManager);
			if (elem == null) return "";
			return elem.InnerText;
		}


        /// <summary>
		/// A to create an XML NamespaceManager from the root element for a document.
		/// </summary>
		public static XmlNamespaceManager CreateNamespaceManagerFromRootElement(XmlDocument Doc)
		{
			XmlNamespaceManager NsManager = new XmlNamespaceManager(Doc.NameTable);
			foreach(XmlAttribute AttNode in Doc.DocumentElement.Attributes)
			{
				// Only prefixed declarations on the root are registered; a default xmlns namespace
				// is not added.
				if (AttNode.Prefix == "xmlns") NsManager.AddNamespace(AttNode.LocalName, AttNode.Value);
			}
			return NsManager;
		}
    }
}
