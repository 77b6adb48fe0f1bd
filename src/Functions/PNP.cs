using System;
using System.Xml;
using System.Text;
using AlvaVia.Resources;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Contains Plug-and-Play functions.
	/// </summary>
	public class PNP
	{
		/// <summary>
		/// Gets a manufacturer's name based on a PNPID (3-character EISA ID).
		/// </summary>
		/// <param name="PNPID">The 3-char manufacturer ID to lookup</param>
		/// <returns>The manufacturer name.</returns>
		public static string GetPNPManufacturerName( string PNPID )
		{
			string ret = "";
			XmlDocument xmlDoc = new XmlDocument();
			// The lookup table is parsed again on every call.
			xmlDoc.LoadXml( Scanner.PNPID );

			// The ID is escaped before it goes into the XPath. A quote would still end the
			// literal, but the IDs here are 3 letters.
			XmlNode xml = xmlDoc.DocumentElement.SelectSingleNode("PNPID[@ID='" + 
                Xml.EscapeStringToXml(PNPID) + "']");
			if (xml != null) 
				ret = ((XmlElement)xml).GetAttribute("name");

			return ret;
		}

        /// <summary>
		/// Converts EDID data to manufacturer PNPID (EISA ID).
		/// </summary>
		/// <param name="EDID">The two EDID bytes holding the manufacturer ID.</param>
		/// <returns>The 3-char manufacturer ID.</returns>
		public static string GetMfgFromEDID( byte[] EDID )
		{
			// Each letter is 0x40 plus a 5-bit code, so codes 1 to 26 map to 'A' through 'Z'.
			byte alpha1 = 0x40;
			byte alpha2 = 0x40;
			byte alpha3 = 0x40;
			
			byte first = EDID[0];
			byte second = EDID[1];
			// The first letter takes bits 6 to 2 of the first byte. The second letter takes bits 1
			// and 0 of the first byte plus bits 7 to 5 of the second. The third letter takes the
			// low 5 bits of the second byte.
			if ((first & 0x40) > 0) alpha1 += 0x10;
			if ((first & 0x20) > 0) alpha1 += 0x08;
			if ((first & 0x10) > 0) alpha1 += 0x04;
			if ((first & 0x08) > 0) alpha1 += 0x02;
			if ((first & 0x04) > 0) alpha1 += 0x01;
			if ((first & 0x02) > 0) alpha2 += 0x10;
			if ((first & 0x01) > 0) alpha2 += 0x08;
			if ((second & 0x80)> 0) alpha2 += 0x04;
			if ((second & 0x40)> 0) alpha2 += 0x02;
			if ((second & 0x20)> 0) alpha2 += 0x01;
			// The low bits are already in the right place, so they are added unshifted.
			alpha3 += (byte)(second & 0x10);
			alpha3 += (byte)(second & 0x08);
			alpha3 += (byte)(second & 0x04);
			alpha3 += (byte)(second & 0x02);
			alpha3 += (byte)(second & 0x01);
			byte[] idBytes = {alpha1,alpha2,alpha3};
			return System.Text.Encoding.ASCII.GetString(idBytes);
		}
		
		/// <summary>
		/// Parses the manufacturer, model, serial number and description from EDID data. 
		/// </summary>
		/// <param name="EDID">The EDID data.</param>
		/// <param name="strEdidManufacturer">The manufacturer, by reference.</param>
		/// <param name="strEdidModel">The Model, by reference.</param>
		/// <param name="strEdidSerialNumber">The SerialNumber, by reference.</param>
		/// <param name="strEdidDescription">The description,by reference].</param>
		public static void ParseEDID( byte[] EDID, ref string strEdidManufacturer,
            ref string strEdidModel, ref string strEdidSerialNumber, 
            ref string strEdidDescription )
		{
			//display the manufacturer from the EDID
			byte[] desc_hdr_monitorname =    {0,0,0,0xfc,0};
			byte[] desc_hdr_monitordesc =    {0,0,0,0xfe,0};
			byte[] desc_hdr_monitorserial =  {0,0,0,0xff,0};
			byte[] theCode = null;
			
			// Bytes 8 and 9 of the EDID hold the packed manufacturer ID.
			theCode = ByteArrays.CopyArray(EDID,8,2);
			string decodedMfg = GetMfgFromEDID(theCode);
			strEdidManufacturer = GetPNPManufacturerName(decodedMfg);
			// Falls back to the raw 3-letter ID when the table has no name for it.
			if (strEdidManufacturer == "") strEdidManufacturer = decodedMfg;
			
			// Offsets of three of the 18-byte descriptor blocks; each starts with a 5-byte header
			// whose fourth byte gives the tag.
			int[] headerPosList = {0x48,0x5a,0x6c};
			foreach (int headerPos in headerPosList) 
			{
				theCode = ByteArrays.CopyArray(EDID,headerPos,5);
				if ( ByteArrays.IsIdenticalByteArray(theCode,desc_hdr_monitorname))
				{
					// Parts are appended with a space between them, so callers must pass in empty
					// strings or accept prefixed text.
					if (strEdidModel.Length > 0) strEdidModel += " ";
					strEdidModel += ExtractMonitorDescriptor(EDID,headerPos);
				}      
				else if ( ByteArrays.IsIdenticalByteArray(theCode,desc_hdr_monitorserial))
				{
					if (strEdidSerialNumber.Length > 0) strEdidSerialNumber += " ";
					strEdidSerialNumber += ExtractMonitorDescriptor(EDID,headerPos);
				}
				else if ( ByteArrays.IsIdenticalByteArray(theCode,desc_hdr_monitordesc))
				{
					if (strEdidDescription.Length > 0) strEdidDescription += " ";
					strEdidDescription += ExtractMonitorDescriptor(EDID,headerPos);
				}
			}
		}

		private static string ExtractMonitorDescriptor(byte[] EDID, int posHeader)
		{
			byte[] descriptorBlockValue = null;
			int descriptorBlockValueLen = 0;

			// Text starts after the 5-byte header and holds at most 13 bytes.
			descriptorBlockValue = ByteArrays.CopyArray(EDID,posHeader+5,13);      
			// The text ends at the first 0x0A; if there is none, all 13 bytes are used.
			descriptorBlockValueLen = Array.IndexOf(descriptorBlockValue,(byte)0x0A);
			if (descriptorBlockValueLen == -1) 
				descriptorBlockValueLen = descriptorBlockValue.Length;
			return System.Text.Encoding.ASCII.GetString(descriptorBlockValue,0,descriptorBlockValueLen);
		}
    }
}
