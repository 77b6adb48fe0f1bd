/*
 * Collects AssetData_CDROMDrive items in a typed CollectionBase and fills it from one of three
 * sources: a WMI query on the scanning machine, a CDRomDriveList XML element, or the rows of a SQL
 * reader. Each load method appends to whatever the list already holds, so calling one twice adds a
 * second copy. GetXmlData and ConvertToWebServiceData walk the items in list order and hand each
 * one to the item's own method, so both outputs keep the same order.
 */
using System;
using System.Collections;
using System.Management;
using System.Xml;
using System.Data.SqlClient;
using Microsoft.Win32;
using AlvaVia.Functions;

namespace AlvaVia.DataFromEndUser
{
	/// <summary>
	/// This class represents a list of CDROMDrives collected from a machine.
	/// </summary>

	public class AssetData_CDROMDriveList : CollectionBase
	{
		public const string ElementName = "CDRomDriveList";	// Element in the XML data

		public AssetData_CDROMDrive this[int index] 
		{
			get { return (AssetData_CDROMDrive) List[index]; }
		}

		public void Add(AssetData_CDROMDrive cdrom)
		{
			List.Add(cdrom);
		}

		public int IndexOf(AssetData_CDROMDrive value)
		{
			return(List.IndexOf(value));
		}

		public void Insert(int index, AssetData_CDROMDrive value)
		{
			List.Insert(index, value);
		}

		public void Remove(AssetData_CDROMDrive value)
		{
			List.Remove(value);
		}

		public bool Contains(AssetData_CDROMDrive value)
		{
			return(List.Contains(value));
		}

		/// <summary>
		/// This event is fired when the BGWorker thread is about to start executing a step.
		/// </summary>
		/// <param name="description">Description of the step.</param>
		public event Constants.delegateOnScanStepStart OnScanStepStart;
		/// <summary>
		/// Invokes subscribers synchronously on the calling thread and does nothing when none are
		/// attached.
		/// </summary>
		private void Fire_OnScanStepStart(string description)
		{
			if (OnScanStepStart != null)
			{
				OnScanStepStart(description);
			}
		}

		/// <summary>
		/// Announces the step before running the query, so a listener sees it even when no drives
		/// are returned.
		/// </summary>
		public void LoadData()
		{
			Fire_OnScanStepStart("Win32_CDROMDrive");

			ManagementObjectCollection colCDRomDrives = WMI.GetWMICollection("SELECT * FROM Win32_CDROMDrive");
			foreach(ManagementObject WMIObjectCDRomDrive in colCDRomDrives)
			{
				AssetData_CDROMDrive objCDROMDrive = new AssetData_CDROMDrive(WMIObjectCDRomDrive);
				Add(objCDROMDrive);
			}
		}

		public XmlElement GetXmlData(XmlDocument xmlDoc)
		{
			XmlElement elNew = xmlDoc.CreateElement(ElementName);
			foreach(AssetData_CDROMDrive drive in List)
			{
				elNew.AppendChild(drive.GetXmlData(xmlDoc));
			}
			return elNew;
		}

		public void LoadFromXml(XmlElement elData)
		{
			// Text, whitespace and comment nodes are skipped. Any child element other than
			// CDRomDrive throws, and the drives read before it stay in the list.
			foreach (XmlNode node in elData.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					switch(node.Name)
					{
						case AssetData_CDROMDrive.ElementName:
							AssetData_CDROMDrive obj = new AssetData_CDROMDrive();
							obj.LoadFromXml((XmlElement) node);
							Add(obj);
							break;
						default:
							throw new Exception("Unknown element " + node.Name + " found in XML data.");
					}
				}
			}
		}

		public void LoadFromDatabase(SqlDataReader rdrLoad)
		{
			// Reads until the current result set is exhausted, adding one drive per row.
			while(rdrLoad.Read())
			{
				AssetData_CDROMDrive cdrom = new AssetData_CDROMDrive();
				cdrom.LoadFromDatabase(rdrLoad);
				Add(cdrom);
			}
		}

		public AlvaVia.WebServiceForEndUser.AssetData_CDROMDrive[] ConvertToWebServiceData()
		{
			ArrayList arList = new ArrayList();

			foreach(AssetData_CDROMDrive data in List)
			{
				arList.Add(data.ConvertToWebServiceData());
			}

			// An empty list yields a zero-length array of the proxy type, not null.
			return (AlvaVia.WebServiceForEndUser.AssetData_CDROMDrive[]) arList.ToArray(typeof(AlvaVia.WebServiceForEndUser.AssetData_CDROMDrive));
		}
	}
}
