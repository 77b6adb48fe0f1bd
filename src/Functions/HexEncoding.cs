using System;
using System.Text;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Converts byte arrays to hexadecimal text and back.
	/// </summary>
	public class HexEncoding
	{
		/// <summary>
		/// Two upper-case hex digits a byte; a null or empty array gives "".
		/// </summary>
		public static string ToString(byte[] bytes)
		{
			if (bytes == null)
				return "";
			StringBuilder sb = new StringBuilder(bytes.Length * 2);
			foreach (byte b in bytes)
				sb.Append(b.ToString("X2"));
			return sb.ToString();
		}

		/// <summary>
		/// Reads the hex digits of a string two at a time. Characters that are not hex digits are
		/// skipped and counted in discarded, and so is a last digit that has no partner.
		/// </summary>
		public static byte[] GetBytes(string hexString, out int discarded)
		{
			discarded = 0;
			StringBuilder digits = new StringBuilder();
			foreach (char ch in hexString)
			{
				if (Uri.IsHexDigit(ch))
					digits.Append(ch);
				else
					discarded++;
			}
			if (digits.Length % 2 != 0)
			{
				discarded++;
				digits.Length--;
			}
			byte[] bytes = new byte[digits.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = Convert.ToByte(digits.ToString(i * 2, 2), 16);
			return bytes;
		}
	}
}
