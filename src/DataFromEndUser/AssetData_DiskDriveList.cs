/*
 * Gathers disk drive records through WMI, holds them in a typed collection, and moves them between
 * XML, a SQL data reader and web service arrays. Each direction hands the per-drive work to
 * AssetData_DiskDrive, so this class only iterates and wraps. LoadData raises OnScanStepStart
 * before querying, so a listener can report scan progress.
 */
using System.Collections;
using System.Xml;

namespace AlvaVia.DataFromEndUser {
	public class AssetData_DiskDriveList: CollectionBase {
		public const string ElementName = "DiskDriveList";

		public AssetData_DiskDrive this[int index] {
			get {
				return (AssetData_DiskDrive)List[index];
			}
		}

		public void Add(AssetData_DiskDrive disk) {
			List.Add(disk);
		}

		public int IndexOf(AssetData_DiskDrive value) {
			return List.IndexOf(value);
		}

		public void Insert(int index, AssetData_DiskDrive value) {
			List.Insert(index, value);
		}

		public void Remove(AssetData_DiskDrive value) {
			List.Remove(value);
		}

		public bool Contains(AssetData_DiskDrive value) {
			return List.Contains(value);
		}

		public event Constants.delegateOnScanStepStart OnScanStepStart;

		private void Fire_OnScanStepStart(string description) {
			if(OnScanStepStart != null) {
				OnScanStepStart(description);
			}
		}

		public void LoadData() {
			Fire_OnScanStepStart("Win32_PhysicalMedia");
			System.Management.ManagementObjectCollection wmiColPhysicalMedia = AlvaVia.Functions.WMI.GetWMICollection(@"SELECT * FROM Win32_PhysicalMedia");
			System.Management.ManagementObjectCollection.ManagementObjectEnumerator oPhysMediaEnum = wmiColPhysicalMedia.GetEnumerator();

			// Drives and physical media are paired by position in their two WMI results, so the
			// first drive gets the first media object. With 3 drives and 2 media objects, the
			// third drive is built with null, and any extra media objects are ignored.
			bool bMoveNext = oPhysMediaEnum.MoveNext();
			foreach (System.Management.ManagementObject oDiskDrive in AlvaVia.Functions.WMI.GetWMICollection(@"SELECT * FROM Win32_DiskDrive")) {
				System.Management.ManagementObject oPhysMedia = null;
				if(bMoveNext) {
					oPhysMedia = (System.Management.ManagementObject)oPhysMediaEnum.Current;
				}
				AssetData_DiskDrive diskDrive = new AssetData_DiskDrive(oDiskDrive, oPhysMedia);
				Add(diskDrive);
				bMoveNext = oPhysMediaEnum.MoveNext();
			}
		}

		public XmlElement GetXmlData(XmlDocument xmlDoc) {
			XmlElement elData = xmlDoc.CreateElement(ElementName);
			foreach(AssetData_DiskDrive x in List) {
				elData.AppendChild(x.GetXmlData(xmlDoc));
			}
			return elData;
		}

		public void LoadFromXml(XmlElement elData) {
			foreach(XmlNode el in elData.ChildNodes) {
				// Non-element nodes such as whitespace or comments are skipped. Any element not
				// named DiskDrive throws, and the drives added before it stay in the list.
				if(el.NodeType == XmlNodeType.Element) {
					switch(el.Name) {
						case "DiskDrive":
							AssetData_DiskDrive assetRow = new AssetData_DiskDrive();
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
			// Every remaining row of the reader becomes one drive, which reads its own columns
			// from the current row.
			while(rdrLoad.Read()) {
				AssetData_DiskDrive disk = new AssetData_DiskDrive();
				disk.LoadFromDatabase(rdrLoad);
				Add(disk);
			}
		}

		public AlvaVia.WebServiceForEndUser.AssetData_DiskDrive[] ConvertToWebServiceData() {
			System.Collections.ArrayList arData = new ArrayList();
			foreach(AssetData_DiskDrive x in List) {
				arData.Add(x.ConvertToWebServiceData());
			}
			// ToArray with the element type yields a typed array, which is empty when the list is
			// empty.
			return (AlvaVia.WebServiceForEndUser.AssetData_DiskDrive[])arData.ToArray(typeof(AlvaVia.WebServiceForEndUser.AssetData_DiskDrive));
		}
	}
}
