/*
 * Collects printers found among the system's devices, keeps them in a typed list, and converts the
 * list to XML, from XML and a SQL reader, and to web service arrays. Beside the list it keeps a
 * parallel list of serial numbers, so callers can test for a serial without scanning the printers.
 */
using System.Collections;
using System.Xml;

namespace AlvaVia.DataFromEndUser {
	public class AssetData_PrinterList : CollectionBase {
		public const string ElementName = "PrinterList";

		public AssetData_Printer this[int index] {
			get {
				return (AssetData_Printer)List[index];
			}
		}

		public void Add(AssetData_Printer value) {
			arSerialNumbers.Add(value.SerialNumber);
			List.Add(value);
		}

		public int IndexOf(AssetData_Printer value) {
			return List.IndexOf(value);
		}

		public void Insert(int index, AssetData_Printer value) {
			arSerialNumbers.Add(value.SerialNumber);
			List.Insert(index, value);
		}

		public void Remove(AssetData_Printer value) {
			// Only one matching serial is dropped. If two printers share a serial,
			// ContainsSerialNumber still finds it after one of them is removed.
			arSerialNumbers.Remove(value.SerialNumber);
			List.Remove(value);
		}

		public bool Contains(AssetData_Printer value) {
			return List.Contains(value);
		}

		private ArrayList arSerialNumbers = new ArrayList();
		public bool ContainsSerialNumber(string SerialNumber) {
			return arSerialNumbers.Contains(SerialNumber);
		}

		public int CountSelected {
			get {
				// The count is made by walking the list: three printers with one deselected give
				// 2.
				int currentCount = 0;
				foreach(AssetData_Printer printer in List) {
					if(printer.IsSelected) {
						currentCount++;
					}
				}
				return currentCount;
			}
		}

		public event Constants.delegateOnScanStepStart OnScanStepStart;

		private void Fire_OnScanStepStart(string description) {
			if(OnScanStepStart != null) {
				OnScanStepStart(description);
			}
		}

		public void LoadData() {
			Fire_OnScanStepStart("SystemDevices");
			AlvaVia.Classes.SystemDevices.ClassInfo classInfoPrinter = new AlvaVia.Classes.SystemDevices.ClassInfo("Printer");
			foreach(AlvaVia.Classes.SystemDevices.DeviceInfo device in classInfoPrinter.Devices) {
				// Each device's name is stored as the printer model.
				AssetData_Printer asset = new AssetData_Printer(device.Manufacturer, device.DeviceName, device.SerialNumber);
				Add(asset);
			}
		}

		public XmlElement GetXmlData(XmlDocument xmlDoc) {
			XmlElement elData = xmlDoc.CreateElement(ElementName);
			foreach(AssetData_Printer x in List) {
				elData.AppendChild(x.GetXmlData(xmlDoc));
			}
			return elData;
		}

		public void LoadFromXml(XmlElement elData) {
			foreach(XmlNode el in elData.ChildNodes) {
				if(el.NodeType == XmlNodeType.Element) {
					switch(el.Name) {
						// Only elements named as AssetData_Printer.ElementName are accepted.
						// Non-element nodes are skipped, and any other element throws, leaving the
						// printers already added in the list.
						case AssetData_Printer.ElementName:
							AssetData_Printer assetRow = new AssetData_Printer();
							assetRow.LoadFromXml((XmlElement)el);
							Add(assetRow);
							break;
						default:
							throw new System.Exception("Unknown element " + el.Name + " found in XML data.");
					}
				}
			}
		}

		public void LoadFromDatabase(System.Data.SqlClient.SqlDataReader rdrLoad) {
			// Every remaining reader row becomes one printer, and Add records its serial number as
			// well.
			while(rdrLoad.Read()) {
				AssetData_Printer printer = new AssetData_Printer();
				printer.LoadFromDatabase(rdrLoad);
				Add(printer);
			}
		}

		public AlvaVia.WebServiceForEndUser.AssetData_Printer[] ConvertToWebServiceData() {
			System.Collections.ArrayList arData = new ArrayList();
			foreach(AssetData_Printer x in List) {
				arData.Add(x.ConvertToWebServiceData());
			}
			return (AlvaVia.WebServiceForEndUser.AssetData_Printer[])arData.ToArray(typeof(AlvaVia.WebServiceForEndUser.AssetData_Printer));
		}
	}
}
