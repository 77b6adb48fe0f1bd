/*
 * Tests for the end-user AssetData model, mostly built from Records.EndUser: its XML round trip,
 * derived properties, the encrypted XmlFileStore, conversion to the web-service type and the
 * AssetData_List table view. The XML tests write with GetXmlData and read back with LoadFromXml on
 * the document element, so both must agree on element and attribute names. The store test runs the
 * save inside Records.WithKeyBesideProgram, then decrypts the file with the key that call returns.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using AlvaVia;
using AlvaVia.DataFromEndUser;
using Xunit;

namespace Tests
{
	public class EndUserTests
	{
		[Fact]
		public void XmlRoundTripKeepsEverySection()
		{
			AssetData data = Records.EndUser();
			// A control character and a lone surrogate cannot appear in XML; the round trip is
			// expected to drop both and return the user name without them.
			data.CurrentUser = "DOMAIN\\j\u0001doe\uD800";
			XmlDocument doc = data.GetXmlData();
			AssetData back = new AssetData();
			back.LoadFromXml(doc.DocumentElement);

			Assert.Equal(data.UniqueValue, back.UniqueValue);
			Assert.Equal(data.CurrentDate, back.CurrentDate);
			Assert.Equal(-330, back.CurrentUTCOffset);
			Assert.True(back.CurrentUTCSpecified);
			Assert.Equal("DOMAIN\\jdoe", back.CurrentUser);
			// Audit maps to BasicTransactionType Unknown, while receive and return types map to
			// their own categories, as the rules test below checks.
			Assert.Equal(AssetData.EnumTransactionType.Audit, back.TransactionType);
			Assert.Equal(AssetData.EnumBasicTransactionType.Unknown, back.BasicTransactionType);
			Assert.Equal("Tool", back.AdditionalData_TicketingTool);
			Assert.True(back.IsShared && back.ExtraCheckBox1 && !back.HasDockingStation);
			Assert.Equal("REF-1", back.ExternalReference);
			Assert.Equal("CSN", back.AssetData_Computer.SerialNumber);
			Assert.Equal(AssetData_Computer.EnumChassisType.Notebook, back.AssetData_Computer.ChassisType);
			Assert.Equal(2400, back.CPUSpeed);
			Assert.Equal(512, back.AssetData_ProcessorList[0].L2CacheSize);
			Assert.Equal("00:11:22:33:44:55", back.AssetData_NetworkAdapterList[0].MACAddress);
			Assert.Equal(500107862016, back.DiskSize);
			Assert.Equal("DVD Writer", back.AssetData_CDROMDriveList[0].MediaType);
			Assert.Equal(new byte[] { 0x00, 0xFF, 0x10, 0xAC }, back.AssetData_MonitorList[0].EDID);
			Assert.False(back.AssetData_MonitorList[0].IsSelected);
			Assert.Equal("E1", back.AssetData_MonitorList[0].ExtraField1);
			Assert.True(back.AssetData_PrinterList[0].IsSelected);
			Assert.Equal("LaserJet", back.AssetData_PrinterList[0].Model);
		}

		[Fact]
		public void XmlWithUnknownElementOrNoOffsetIsHandled()
		{
			XmlDocument doc = Records.EndUser().GetXmlData();
			// Without the offset attribute the loader reports no offset rather than assuming one.
			doc.DocumentElement.RemoveAttribute(AssetData.Attribute_CurrentUTCOffset);
			AssetData back = new AssetData();
			back.LoadFromXml(doc.DocumentElement);
			Assert.False(back.CurrentUTCSpecified);

			// An element name the monitor list does not recognise makes LoadFromXml throw a plain
			// Exception naming it; Assert.Throws requires that exact type.
			doc.DocumentElement["MonitorList"].AppendChild(doc.CreateElement("Keyboard"));
			Exception e = Assert.Throws<Exception>(() => new AssetData().LoadFromXml(doc.DocumentElement));
			Assert.Contains("Keyboard", e.Message);
		}

		[Fact]
		public void BasicTransactionTypeAndDiskSizeFollowTheirRules()
		{
			AssetData data = Records.EndUser();
			data.TransactionType = AssetData.EnumTransactionType.ReceiveReused;
			Assert.Equal(AssetData.EnumBasicTransactionType.Receive, data.BasicTransactionType);
			data.TransactionType = AssetData.EnumTransactionType.ReturnToBeDisposed;
			Assert.Equal(AssetData.EnumBasicTransactionType.Return, data.BasicTransactionType);
			// A USB disk is left out of DiskSize: adding 1000 bytes over USB keeps the total at
			// the record's 500107862016.
			AssetData_DiskDrive usb = new AssetData_DiskDrive();
			usb.InterfaceType = "USB";
			usb.Size = 1000;
			data.AssetData_DiskDriveList.Add(usb);
			Assert.Equal(500107862016, data.DiskSize);
		}

		[Fact]
		public void StoreEncryptsEntriesWithTheKeyBesideTheProgram()
		{
			// A new Guid folder means no earlier store file exists at this path.
			string storePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "store.xml");
			AssetData data = Records.EndUser();
			RSACryptoServiceProvider key = Records.WithKeyBesideProgram(() =>
			{
				XmlFileStore store = new XmlFileStore(storePath);
				store.AppendNewAssetData(data);
				store.Save();
			});
			XmlDocument doc = new XmlDocument();
			doc.Load(storePath);
			Assert.Equal(XmlFileStore.RootElementName, doc.DocumentElement.Name);
			// The entry is encrypted: no plain AssetData element is in the file, and decrypting
			// without a key throws.
			Assert.Equal(0, doc.GetElementsByTagName(AssetData.ElementName).Count);
			Assert.Throws<Exception>(() => AlvaVia.Functions.RSA.DecryptXmlDocument(doc, null));

			// The private key is passed as the UTF-8 bytes of its XML form, the input
			// CreateFromArray takes.
			AlvaVia.Functions.RSA.DecryptXmlDocument(doc, AlvaVia.Functions.RSA.CreateFromArray(System.Text.Encoding.UTF8.GetBytes(key.ToXmlString(true))));
			AssetData back = new AssetData();
			back.LoadFromXml((XmlElement)doc.DocumentElement.FirstChild);
			Assert.Equal(data.UniqueValue, back.UniqueValue);
			Assert.Equal("MSN", back.AssetData_MonitorList[0].SerialNumber);

			// Without a key file a second entry, appended to the existing store, stays plain.
			XmlFileStore again = new XmlFileStore(storePath);
			again.AppendNewAssetData(Records.EndUser());
			again.Save();
			doc.Load(storePath);
			// The appended entry sits after the encrypted one as a plain AssetData element.
			Assert.Equal(2, doc.DocumentElement.ChildNodes.Count);
			Assert.Equal(AssetData.ElementName, doc.DocumentElement.LastChild.Name);
		}

		[Fact]
		public void ConvertsToWebServiceData()
		{
			AssetData data = Records.EndUser();
			AlvaVia.WebServiceForEndUser.AssetData ws = data.ConvertToWebServiceData();
			Assert.Equal(data.UniqueValue, ws.UniqueValue);
			Assert.Equal(AlvaVia.WebServiceForEndUser.EnumTransactionType.Audit, ws.TransactionType);
			Assert.Equal("jdoe@example.org", ws.CurrentUserEmail);
			Assert.Equal("John", ws.AdditionalData_FirstName);
			Assert.True(ws.IsShared);
			// The web-service type carries the chassis type as a plain int.
			Assert.Equal((int)AssetData_Computer.EnumChassisType.Notebook, ws.AssetData_Computer.ChassisType);
			Assert.Equal(2400, ws.AssetData_ProcessorList[0].Speed);
			Assert.Equal("127.0.0.2", ws.AssetData_NetworkAdapterList[0].IPAddress);
			Assert.Equal(500107862016, ws.AssetData_DiskDriveList[0].Size);
			Assert.Equal("CD0", ws.AssetData_CDROMDriveList[0].DeviceID);
			Assert.Equal(4, ws.AssetData_MonitorList[0].EDID.Length);
			Assert.Equal("PSN", ws.AssetData_PrinterList[0].SerialNumber);

			StringWriter text = new StringWriter();
			// XmlSerializer must be able to serialize the converted type, and it writes the
			// printer serial as an element.
			new XmlSerializer(typeof(AlvaVia.WebServiceForEndUser.AssetData)).Serialize(text, ws);
			Assert.Contains("<SerialNumber>PSN</SerialNumber>", text.ToString());
		}

		[Fact]
		public void ListsRecordsAsTableWithLookup()
		{
			AssetData_List list = new AssetData_List();
			AssetData first = Records.EndUser();
			// The two records differ only in selection flags and printers, which drive the
			// has_computer, has_monitor and has_printer columns.
			first.AssetData_MonitorList[0].IsSelected = true;
			AssetData second = Records.EndUser();
			second.AssetData_Computer.IsSelected = false;
			second.AssetData_MonitorList[0].IsSelected = false;
			second.AssetData_PrinterList.Clear();
			list.Add(first);
			list.Add(second);

			DataTable table = list.DataTable;
			Assert.Equal(2, table.Rows.Count);
			// full_name joins the first and last name with a space.
			Assert.Equal("John Doe", table.Rows[0]["full_name"]);
			Assert.Equal("jdoe@example.org", table.Rows[0]["cur_user_email"]);
			Assert.Equal(true, table.Rows[0]["has_computer"]);
			Assert.Equal(true, table.Rows[0]["has_monitor"]);
			Assert.Equal(false, table.Rows[1]["has_monitor"]);
			Assert.Equal(true, table.Rows[0]["has_printer"]);
			Assert.Equal(false, table.Rows[1]["has_computer"]);
			Assert.Equal(false, table.Rows[1]["has_printer"]);
			// The indexer looks records up by UniqueValue and returns the same instance, or null
			// for an unknown Guid.
			Assert.Same(second, list[second.UniqueValue]);
			Assert.Null(list[Guid.NewGuid()]);

			list.Remove(first);
			// Remove also drops the record's row from DataTable.
			Assert.Equal(1, list.DataTable.Rows.Count);
			Assert.Equal(second.UniqueValue, list.DataTable.Rows[0]["unique_value"]);
			// Adding the same record a second time throws ArgumentException.
			Assert.Throws<ArgumentException>(() => list.Add(second));
		}
	}
}
