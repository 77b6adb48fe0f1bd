/*
 * Unit tests for the AlvaVia.Functions helpers that need no database: password storage and
 * checking, RSA encryption of XML, EDID parsing, typed XML and DataRow access, string conversions,
 * byte-array search, stream copying and hex encoding. Edid builds a 128-byte EDID block from a
 * maker code, a model and a serial. PnpDecodesMonitorEdid parses that block here, and the database
 * test and the monitor registry entries in Hosts reuse it. The alias at the top makes RSA refer to
 * AlvaVia.Functions.RSA rather than System.Security.Cryptography.RSA.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using RSA = AlvaVia.Functions.RSA;
using System.Text;
using System.Xml;
using AlvaVia.Functions;
using Xunit;

namespace Tests
{
	public class FunctionsTests
	{
		[Fact]
		public void PasswordsCheckAgainstTheirEncryption()
		{
			string encrypted = Passwords.EncryptPassword("secret");
			Assert.NotEqual("secret", encrypted);
			Assert.True(Passwords.IsPasswordValid("secret", encrypted));
			Assert.False(Passwords.IsPasswordValid("wrong!", encrypted));
			// Salted: the same password is stored differently each time.
			Assert.NotEqual(encrypted, Passwords.EncryptPassword("secret"));
			// A value that the DES encryption stored still checks.
			Assert.True(Passwords.IsPasswordValid("secret", "qJtqmiB1ra8="));
			// A non-ASCII password survives encryption and checking.
			Assert.True(Passwords.IsPasswordValid("pässwört", Passwords.EncryptPassword("pässwört")));
			// A stored value that does not decrypt matches no password, not even the error's text.
			Exception notBase64 = Record.Exception(() => Convert.FromBase64String("x"));
			Assert.False(Passwords.IsPasswordValid(notBase64.Message, "x"));
		}

		[Fact]
		public void RsaEncryptsAnElementAndDecryptsTheDocument()
		{
			RSACryptoServiceProvider key = new RSACryptoServiceProvider(1024);
			string keyFile = Path.GetTempFileName();
			// Only the public half goes to the file, since encryption needs no private key; the
			// file is deleted before any decryption.
			File.WriteAllText(keyFile, key.ToXmlString(false));
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<root><secret a=\"1\">text</secret></root>");
			RSA.EncryptXmlElement((XmlElement)doc.DocumentElement.FirstChild, RSA.CreateFromXmlFile(keyFile));
			File.Delete(keyFile);
			Assert.DoesNotContain("text", doc.OuterXml);
			// CreateFromArray returns null for a null array instead of throwing.
			Assert.Null(RSA.CreateFromArray(null));

			Exception noKey = Assert.Throws<Exception>(() => RSA.DecryptXmlDocument(doc, null));
			Assert.Contains("No decryption key", noKey.Message);
			// A key that does not match fails with an exception whose message mentions decrypt.
			Exception wrongKey = Assert.Throws<Exception>(() => RSA.DecryptXmlDocument(doc, new RSACryptoServiceProvider(1024)));
			Assert.Contains("decrypt", wrongKey.Message);

			RSA.DecryptXmlDocument(doc, RSA.CreateFromArray(Encoding.UTF8.GetBytes(key.ToXmlString(true))));
			// Decryption restores the element, its attribute and its text exactly.
			Assert.Equal("<root><secret a=\"1\">text</secret></root>", doc.OuterXml);
		}

		/// <summary>
		/// Builds a 128-byte block: the standard 8-byte EDID header, the three-letter maker code
		/// packed into bytes 8 and 9, and three 18-byte descriptors from offset 0x48 holding the
		/// model, the serial and a free text. All other bytes stay zero.
		/// </summary>
		internal static byte[] Edid(string id, string model, string serial)
		{
			byte[] edid = new byte[128];
			byte[] header = { 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00 };
			header.CopyTo(edid, 0);
			// Each letter becomes 5 bits with A as 1. For DEL that is 4, 5 and 12, so
			// (4<<10)|(5<<5)|12 = 4268 = 0x10AC, stored high byte first as 0x10 then 0xAC.
			int code = ((id[0] - 0x40) << 10) | ((id[1] - 0x40) << 5) | (id[2] - 0x40);
			edid[8] = (byte)(code >> 8);
			edid[9] = (byte)code;
			Descriptor(edid, 0x48, 0xFC, model);
			Descriptor(edid, 0x5A, 0xFF, serial);
			Descriptor(edid, 0x6C, 0xFE, "Office");
			return edid;
		}

		/// <summary>
		/// Writes the tag byte at offset 3 and, from offset 5, the text followed by a newline and
		/// space-padded to at least 13 bytes. The leading bytes stay zero, as in a display
		/// descriptor.
		/// </summary>
		static void Descriptor(byte[] edid, int position, byte tag, string text)
		{
			edid[position + 3] = tag;
			byte[] value = Encoding.ASCII.GetBytes((text + "\n").PadRight(13));
			value.CopyTo(edid, position + 5);
		}

		[Fact]
		public void PnpDecodesMonitorEdid()
		{
			string maker = "", model = "", serial = "", description = "";
			// The descriptor tags 0xFC, 0xFF and 0xFE come back as model, serial and description,
			// and the code DEL resolves to a full maker name.
			PNP.ParseEDID(Edid("DEL", "U2412M", "SER123"), ref maker, ref model, ref serial, ref description);
			Assert.Equal("Dell Inc.", maker);
			Assert.Equal("U2412M", model);
			Assert.Equal("SER123", serial);
			Assert.Equal("Office", description);

			maker = model = serial = description = "";
			// A maker code missing from the lookup comes back as its three letters, and
			// GetPNPManufacturerName gives an empty string for it. A 13-character model still
			// decodes whole.
			PNP.ParseEDID(Edid("QQZ", "ABCDEFGHIJKLM", "1"), ref maker, ref model, ref serial, ref description);
			Assert.Equal("QQZ", maker);
			Assert.Equal("ABCDEFGHIJKLM", model);
			Assert.Equal("", PNP.GetPNPManufacturerName("QQZ"));
		}

		[Fact]
		public void XmlReadsTypedAttributesAndText()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<r xmlns:a=\"urn:a\" i=\"12\" l=\"5000000000\" g=\"" + Guid.Empty.ToString().Replace('0', '1') +
				"\" d=\"20240131 14:05:00\" t=\"YES\" f=\"False\" n=\"0\" x=\"maybe\"><a:e>ns text</a:e><e>plain</e></r>");
			XmlElement r = doc.DocumentElement;
			// Each typed getter returns its default when the attribute is missing or does not
			// parse, as the x attribute shows.
			Assert.Equal(12, Xml.GetAttributeInt(r, "i", -1));
			Assert.Equal(-1, Xml.GetAttributeInt(r, "x", -1));
			// The long getter accepts values above int range.
			Assert.Equal(5000000000, Xml.GetAttributeLong(r, "l", -1));
			Assert.Equal(new Guid("11111111-1111-1111-1111-111111111111"), Xml.GetAttributeGuid(r, "g", Guid.Empty));
			Assert.Equal(Guid.Empty, Xml.GetAttributeGuid(r, "x", Guid.Empty));
			// Dates are read in the yyyyMMdd HH:mm:ss form; a plain number such as the i attribute
			// does not parse and yields the default.
			Assert.Equal(new DateTime(2024, 1, 31, 14, 5, 0), Xml.GetAttributeDatetime(r, "d", DateTime.MinValue));
			Assert.Equal(DateTime.MinValue, Xml.GetAttributeDatetime(r, "i", DateTime.MinValue));
			// YES reads as true, False and 0 as false; other text or a missing attribute falls
			// back to the default.
			Assert.True(Xml.GetAttributeBool(r, "t", false));
			Assert.False(Xml.GetAttributeBool(r, "f", true));
			Assert.False(Xml.GetAttributeBool(r, "n", true));
			Assert.True(Xml.GetAttributeBool(r, "x", true));
			Assert.True(Xml.GetAttributeBool(r, "missing", true));
			Assert.Equal("a &amp; &lt;b&gt;", Xml.EscapeStringToXml("a & <b>"));

			// The manager is built from the root element's xmlns declarations, so the a: prefix in
			// the path resolves to urn:a.
			XmlNamespaceManager ns = Xml.CreateNamespaceManagerFromRootElement(doc);
			Assert.Equal("ns text", Xml.GetElementText(r, "a:e", ns));
			Assert.Equal("plain", Xml.GetElementText(r, "e"));
			// A missing element reads as an empty string.
			Assert.Equal("", Xml.GetElementText(r, "none"));
		}

		[Fact]
		public void ConversionsFollowTheirRules()
		{
			// StringToBool accepts Yes, while null and other text such as no give false.
			Assert.True(Conversions.StringToBool("Yes"));
			Assert.False(Conversions.StringToBool(null));
			Assert.False(Conversions.StringToBool("no"));
			Assert.Equal(7, Conversions.StringToInt("7", 0));
			Assert.Equal(-2, Conversions.StringToInt("seven", -2));
			DateTime date = new DateTime(2026, 1, 1, 10, 0, 0);
			// The offset is in minutes: -330 is 5 h 30 min behind and is written as GMT -5:30.
			// Whole hours drop the minutes, and zero is written as +0. With the last argument
			// false, only the long time string is returned.
			Assert.EndsWith("(GMT -5)", Conversions.UtcDateToString(date, -300, true));
			Assert.EndsWith("(GMT -5:30)", Conversions.UtcDateToString(date, -330, true));
			Assert.EndsWith("(GMT +5:30)", Conversions.UtcDateToString(date, 330, true));
			Assert.EndsWith("(GMT +0)", Conversions.UtcDateToString(date, 0, true));
			Assert.Equal(date.ToLongTimeString(), Conversions.UtcDateToString(date, 60, false));
		}

		[Fact]
		public void DataTablesWriteNullForTheirNullValues()
		{
			DataTable table = new DataTable();
			table.Columns.Add("s", typeof(string));
			table.Columns.Add("b", typeof(bool));
			table.Columns.Add("i", typeof(int));
			DataRow row = table.NewRow();
			// Each setter's last argument is a null marker, and a value equal to it is written as
			// DBNull. SetValueInt also parses strings, and writes an unparsable one as null.
			DataTables.SetValueString(row, "s", "text", "");
			DataTables.SetValueBool(row, "b", true);
			DataTables.SetValueInt(row, "i", "42", "");
			Assert.Equal("text", DataTables.GetValueString(row, "s"));
			Assert.True(DataTables.GetValueBool(row, "b"));
			Assert.Equal(42, DataTables.GetValueInt(row, "i"));
			DataTables.SetValueString(row, "s", "", "");
			DataTables.SetValueInt(row, "i", -1, -1);
			Assert.True(row.IsNull("s") && row.IsNull("i"));
			// GetValueString returns null, not an empty string, for a DBNull cell.
			Assert.Null(DataTables.GetValueString(row, "s"));
			DataTables.SetValueInt(row, "i", "x", "");
			Assert.True(row.IsNull("i"));
		}

		[Fact]
		public void ByteArraysAndStreams()
		{
			// The result is the index one past the end of the first match: {2,3} starts at 1 in
			// {1,2,3,4}, so 1 + 2 = 3. A missing pattern, or one longer than the array, gives -1.
			Assert.Equal(3, ByteArrays.GetNextIndexOfArrayInArray(new byte[] { 1, 2, 3, 4 }, new byte[] { 2, 3 }));
			Assert.Equal(-1, ByteArrays.GetNextIndexOfArrayInArray(new byte[] { 1, 2, 3, 4 }, new byte[] { 3, 2 }));
			Assert.Equal(-1, ByteArrays.GetNextIndexOfArrayInArray(new byte[] { 1 }, new byte[] { 1, 2 }));
			Assert.True(ByteArrays.IsIdenticalByteArray(new byte[] { 5, 6 }, new byte[] { 5, 6 }));
			Assert.False(ByteArrays.IsIdenticalByteArray(new byte[] { 5, 6 }, new byte[] { 5 }));
			// CopyArray takes a start index and a length: from index 1, two bytes.
			Assert.Equal(new byte[] { 2, 3 }, ByteArrays.CopyArray(new byte[] { 1, 2, 3 }, 1, 2));

			byte[] data = new byte[250000];
			new Random(1).NextBytes(data);
			MemoryStream input = new MemoryStream(data);
			// ReadStream copies the whole stream even though its position is past the start, and
			// returns the copy rewound to 0.
			input.Position = 100;
			MemoryStream copy = Streams.ReadStream(input);
			Assert.Equal(0, copy.Position);
			Assert.Equal(data, copy.ToArray());
		}

		[Fact]
		public void HexEncodingSkipsWhatIsNotHex()
		{
			// Each byte becomes two uppercase hex digits; a null array gives an empty string.
			Assert.Equal("00FF10AC", HexEncoding.ToString(new byte[] { 0x00, 0xFF, 0x10, 0xAC }));
			Assert.Equal("", HexEncoding.ToString(null));
			int discarded;
			// GetBytes keeps hex digit pairs and skips everything else, counting what it skipped:
			// the dash, the space and the x make 3.
			Assert.Equal(new byte[] { 0x0A, 0xBC }, HexEncoding.GetBytes("0a-bc x", out discarded));
			Assert.Equal(3, discarded);
			Assert.Empty(HexEncoding.GetBytes("", out discarded));
			Assert.Equal(0, discarded);
		}
	}
}
