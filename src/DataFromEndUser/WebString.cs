using System.Text;

namespace AlvaVia.DataFromEndUser
{
	/// <summary>
	/// A string fit to travel as XML, to the local store and to the web service. A null string
	/// becomes an empty one, and characters that XML 1.0 cannot hold are left out.
	/// </summary>
	public struct WebString
	{
		private string m_Value;

		public WebString(string value)
		{
			m_Value = RemoveInvalidXmlCharacters(value);
		}

		/// <summary>
		/// Keeps tab, line feed, carriage return, the characters from 0x20 to 0xFFFD outside the
		/// surrogate range, and well-formed surrogate pairs.
		/// </summary>
		private static string RemoveInvalidXmlCharacters(string value)
		{
			if (value == null)
				return "";
			StringBuilder sb = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char ch = value[i];
				if (char.IsHighSurrogate(ch))
				{
					if (i + 1 < value.Length && char.IsLowSurrogate(value[i + 1]))
					{
						sb.Append(ch);
						sb.Append(value[++i]);
					}
				}
				else if (ch == '\t' || ch == '\n' || ch == '\r' || (ch >= 0x20 && ch <= 0xD7FF) || (ch >= 0xE000 && ch <= 0xFFFD))
				{
					sb.Append(ch);
				}
			}
			return sb.ToString();
		}

		public override string ToString()
		{
			return m_Value == null ? "" : m_Value;
		}

		public static implicit operator WebString(string value)
		{
			return new WebString(value);
		}

		public static implicit operator string(WebString value)
		{
			return value.ToString();
		}
	}
}
