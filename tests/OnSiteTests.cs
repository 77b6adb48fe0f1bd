/*
 * Exercises the on-site record built by Records.OnSite: its XML round trip and rejection of
 * altered XML, encrypted saving through XmlFileStore, conversion to the web-service type, and
 * listing in AssetData_List. Each test builds fresh records, so none depends on another.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using AlvaVia;
using AlvaVia.DataFromOnSite;
using Xunit;

namespace Tests
{
	public class OnSiteTests
	{
		[Fact]
		public void ItemsTravelThroughXml()
		{
			AssetData data = Records.OnSite();
			// RemoveDisposal falls under the basic Remove kind.
			Assert.Equal(AssetData.EnumBasicTransactionType.Remove, data.BasicTransactionType);
			Assert.True(data.AssetData_ItemList.ContainsSerialNumber("SN2"));
			XmlDocument doc = data.GetXmlData();
			AssetData back = new AssetData();
			// A new record loaded from the produced element must get back the id, date,
			// transaction type, stock code and both items in order, including empty extras and a
			// false checkbox.
			back.LoadFromXml(doc.DocumentElement);

			Assert.Equal(data.UniqueValue, back.UniqueValue);
			Assert.Equal(data.CurrentDate, back.CurrentDate);
			Assert.Equal(AssetData.EnumTransactionType.RemoveDisposal, back.TransactionType);
			Assert.Equal("ST", back.AdditionalData_StockTypeCode);
			Assert.Equal(2, back.AssetData_ItemList.Count);
			Assert.Equal(AssetData.EnumItemType.Monitor, back.AssetData_ItemList[0].ItemType);
			Assert.Equal("c", back.AssetData_ItemList[0].ExtraField3);
			Assert.True(back.AssetData_ItemList[0].ExtraCheckBox1);
			Assert.Equal(AssetData.EnumItemType.NetworkScanner, back.AssetData_ItemList[1].ItemType);
			Assert.False(back.AssetData_ItemList[1].ExtraCheckBox1);
			data.ClearItems();
			Assert.False(data.AssetData_ItemList.ContainsSerialNumber("SN2"));

			// With the attribute lowered and an unknown Extra child appended, loading throws
			// exactly Exception, since Assert.Throws rejects subclasses, and TransactionType stays
			// Unknown.
			doc.DocumentElement.SetAttribute(AssetData.Attribute_TransactionType, "removedisposal");
			doc.DocumentElement.AppendChild(doc.CreateElement("Extra"));
			AssetData bad = new AssetData();
			Assert.Throws<Exception>(() => bad.LoadFromXml(doc.DocumentElement));
			Assert.Equal(AssetData.EnumTransactionType.Unknown, bad.TransactionType);
		}

		[Fact]
		public void StoreEncryptsEntries()
		{
			string storePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "onsite.xml");
			AssetData data = Records.OnSite();
			// The public key file exists only while the store saves; the returned pair holds the
			// private key that decryption below needs.
			RSACryptoServiceProvider key = Records.WithKeyBesideProgram(() =>
			{
				XmlFileStore store = new XmlFileStore(storePath);
				store.AppendNewAssetData(data);
				store.Save();
			});
			XmlDocument doc = new XmlDocument();
			doc.Load(storePath);
			// No plain record element may be left in the saved file; after decryption the root's
			// first child is the record.
			Assert.Equal(0, doc.GetElementsByTagName(AssetData.ElementName).Count);
			AlvaVia.Functions.RSA.DecryptXmlDocument(doc, key);
			AssetData back = new AssetData();
			back.LoadFromXml((XmlElement)doc.DocumentElement.FirstChild);
			Assert.Equal(data.UniqueValue, back.UniqueValue);
			Assert.Equal("SN1", back.AssetData_ItemList[0].SerialNumber);
			// A bare file name that does not exist yet names a file in the current folder.
			new XmlFileStore(Guid.NewGuid() + ".xml");
		}

		[Fact]
		public void ConvertsToWebServiceData()
		{
			AssetData data = Records.OnSite();
			AlvaVia.WebServiceForOnSite.AssetData ws = data.ConvertToWebServiceData();
			Assert.Equal(data.UniqueValue, ws.UniqueValue);
			// 60 is the offset Records.OnSite sets, and items keep their order.
			Assert.Equal(60, ws.CurrentUTCOffset);
			Assert.Equal("ST", ws.AdditionalData_StockTypeCode);
			Assert.Equal(AlvaVia.WebServiceForOnSite.EnumTransactionType.RemoveDisposal, ws.TransactionType);
			Assert.Equal(2, ws.AssetData_ItemList.Length);
			Assert.Equal(AlvaVia.WebServiceForOnSite.EnumItemType.NetworkScanner, ws.AssetData_ItemList[1].ItemType);
			Assert.Equal("PN1", ws.AssetData_ItemList[0].ProductNumber);
		}

		[Fact]
		public void ListsRecordsAsTableWithLookup()
		{
			AssetData_List list = new AssetData_List();
			AssetData first = Records.OnSite();
			AssetData second = Records.OnSite();
			second.ClearItems();
			list.Add(first);
			list.Add(second);
			DataTable table = list.DataTable;
			Assert.Equal(2, table.Rows.Count);
			// asset_count is the item count of each record: two for the first, zero for the
			// cleared second.
			Assert.Equal(2, table.Rows[0]["asset_count"]);
			Assert.Equal(0, table.Rows[1]["asset_count"]);
			Assert.Equal("RemoveDisposal", table.Rows[0]["transaction_type"]);
			// The indexer looks records up by UniqueValue and returns the same instance, or null
			// for an unknown id; Clear empties both the lookup and the table.
			Assert.Same(first, list[first.UniqueValue]);
			Assert.Null(list[Guid.NewGuid()]);
			list.Clear();
			Assert.Null(list[first.UniqueValue]);
			Assert.Equal(0, list.DataTable.Rows.Count);
		}
	}
}
