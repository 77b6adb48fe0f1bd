/*
 * Collects AssetData_Monitor items and keeps a parallel ArrayList of their serial numbers, which
 * LoadData uses to skip monitors already collected. LoadData walks the Display enumeration key
 * under HKEY_LOCAL_MACHINE and parses the EDID of at most one instance per monitor key. It adds a
 * monitor for each new, non-empty serial number. The XML, database and web-service methods mirror
 * the optical drive list, and CountSelected feeds the has_monitor column of the asset table.
 */
using System;
using System.Collections;
using System.Xml;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.Windows.Forms;
using AlvaVia.Functions;

namespace AlvaVia.DataFromEndUser
{
	/// <summary>
	/// This class represents a list of Monitors collected from a machine.
	/// </summary>

	public class AssetData_MonitorList : CollectionBase
	{
		public const string ElementName = "MonitorList";	// Element in the XML data

		public AssetData_Monitor this[int index] 
		{
			get { return (AssetData_Monitor) List[index]; }
		}

		#region "Maintain an ArrayList of Serial # to prevent duplicates"
		/// <summary>
		/// Add, Insert and Remove keep this in step with List, but only LoadData checks it. Add
		/// itself accepts a repeated serial, and Remove drops the first matching string.
		/// </summary>
		private ArrayList arSerialNumbers = new ArrayList();

		public void Add(AssetData_Monitor monitor)
		{
			arSerialNumbers.Add(monitor.SerialNumber);
			List.Add(monitor);
		}

		public int IndexOf(AssetData_Monitor value)
		{
			return(List.IndexOf(value));
		}

		public void Insert(int index, AssetData_Monitor value)
		{
			arSerialNumbers.Add(value.SerialNumber);
			List.Insert(index, value);
		}

		public void Remove(AssetData_Monitor value)
		{
			arSerialNumbers.Remove(value.SerialNumber);
			List.Remove(value);
		}

		public bool Contains(AssetData_Monitor value)
		{
			return(List.Contains(value));
		}

		public bool ContainsSerialNumber(string SerialNumber)
		{
			return arSerialNumbers.Contains(SerialNumber);
		}
		#endregion

		/// <summary>
		/// Counts items whose IsSelected is true; for example, three monitors with one deselected
		/// give 2.
		/// </summary>
		public int CountSelected
		{
			get
			{
				int count = 0;
				foreach(AssetData_Monitor m in List)
				{
					if (m.IsSelected)
						count++;
				}

				return count;
			}
		}

		/// <summary>
		/// This event is fired when the BGWorker thread is about to start executing a step.
		/// </summary>
		/// <param name="description">Description of the step.</param>
		public event Constants.delegateOnScanStepStart OnScanStepStart;
		private void Fire_OnScanStepStart(string description)
		{
			if (OnScanStepStart != null)
			{
				OnScanStepStart(description);
			}
		}


		public void LoadData(int ChassisType)
		{
			Fire_OnScanStepStart("SystemRegistry");
				
			RegistryKey rkLM = Registry.LocalMachine;
			RegistryKey rkDisplay = rkLM.OpenSubKey(@"System\CurrentControlSet\Enum\Display", false);

			foreach(string sMonitorInstance in rkDisplay.GetSubKeyNames())
			{
				// Ignore the generic monitor definitions
				if (string.Equals(sMonitorInstance, "Default_Monitor", StringComparison.OrdinalIgnoreCase))
					continue;

				RegistryKey rkMonitorInstance = rkDisplay.OpenSubKey(sMonitorInstance, false);

				bool bFound = false;
				// Instances are scanned in registry order. An instance is parsed only when its
				// Class value is Monitor and it has both a Control and a Device Parameters subkey.
				foreach(string sMonitor in rkMonitorInstance.GetSubKeyNames())
				{
					// We already found the details about the monitor attached?
					if (bFound)
						// Break & start scanning the next monitor instance
						break;

					RegistryKey rkMonitor = rkMonitorInstance.OpenSubKey(sMonitor, false);

					string s_Class = (string)rkMonitor.GetValue("Class", "");
					if (s_Class == "Monitor")
					{
						RegistryKey rkControl = rkMonitor.OpenSubKey("Control", false);
						if (rkControl != null)
						{
							string s_Manufacturer = "";
							string s_Model = "";
							string s_SerialNumber = "";

							string s_Description = "";

							RegistryKey rkParams = rkMonitor.OpenSubKey(@"Device Parameters");
							if (rkParams != null)
							{
								// This is set before the serial check. Once an instance with
								// Device Parameters is reached, the next iteration breaks, even if
								// this instance yielded no serial number.
								bFound = true;

								byte[] aEDIDData = (byte[])rkParams.GetValue(@"EDID");
								PNP.ParseEDID(aEDIDData, ref s_Manufacturer, ref s_Model, ref s_SerialNumber, ref s_Description);

								if (s_SerialNumber != String.Empty)
								{
									// A serial already in the list ends the scan of this monitor
									// key, so a monitor seen again under another key is not added
									// twice.
									if (ContainsSerialNumber(s_SerialNumber))
										break;

									AssetData_Monitor objMonitor = new AssetData_Monitor(s_Manufacturer, s_Model, s_SerialNumber, aEDIDData);
									// Goes through Add so that the serial is recorded for later
									// duplicate checks.
									this.Add(objMonitor);
								}
							}
						}
					}
				}
			}
		}

		public XmlElement GetXmlData(XmlDocument xmlDoc)
		{
			XmlElement elNew = xmlDoc.CreateElement(ElementName);
			foreach(AssetData_Monitor monitor in List)
			{
				elNew.AppendChild(monitor.GetXmlData(xmlDoc));
			}
			return elNew;
		}

		public void LoadFromXml(XmlElement elData)
		{
			// Child elements other than Monitor throw. This method and LoadFromDatabase call Add
			// without the serial check, so stored duplicates are kept.
			foreach (XmlNode node in elData.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					switch(node.Name)
					{
						case AssetData_Monitor.ElementName:
							AssetData_Monitor obj = new AssetData_Monitor();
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
			while(rdrLoad.Read())
			{
				AssetData_Monitor monitor = new AssetData_Monitor();
				monitor.LoadFromDatabase(rdrLoad);
				Add(monitor);
			}
		}

		public AlvaVia.WebServiceForEndUser.AssetData_Monitor[] ConvertToWebServiceData()
		{
			ArrayList arList = new ArrayList();

			foreach(AssetData_Monitor data in List)
			{
				arList.Add(data.ConvertToWebServiceData());
			}

			return (AlvaVia.WebServiceForEndUser.AssetData_Monitor[]) arList.ToArray(typeof(AlvaVia.WebServiceForEndUser.AssetData_Monitor));
		}
	}
}
