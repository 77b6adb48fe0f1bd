using System;
using System.IO;
using System.Xml;
using AlvaVia;
using AlvaVia.DataFromEndUser;

namespace Example
{
	/// <summary>
	/// Does what a caller of the library does: starts an end-user record, scans this computer,
	/// prints the record's XML and appends it to the local store.
	/// </summary>
	class Program
	{
		static void Main()
		{
			AssetData data = new AssetData();
			data.OnScanStepStart += delegate(string step) { Console.WriteLine("Scanning: " + step); };
			data.Initialize();
			data.LoadData(true, true);

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(Console.Out, settings))
				data.GetXmlData().WriteTo(writer);
			Console.WriteLine();

			string storePath = Path.Combine(Constants.LocalStoreDirectory, "LocalStore.xml");
			XmlFileStore store = new XmlFileStore(storePath);
			store.AppendNewAssetData(data);
			store.Save();
			Console.WriteLine("Appended to " + storePath);
		}
	}
}
