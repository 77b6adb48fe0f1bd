/*
 * A typed list of network adapter entries that is filled from the adapters WMI reports, from the
 * children of an XML element or from database rows, and is turned back into an XML element or a
 * web-service array. Each path hands the work for one adapter to AssetData_NetworkAdapter and
 * keeps the list's order. None of the loading methods clears the list first, so every call appends
 * to what is already there.
 */
using System;
using System.Collections;
using System.Management;
using System.Xml;
using System.Data.SqlClient;
using AlvaVia.Functions;

namespace AlvaVia.DataFromEndUser
{
	/// <summary>
	/// This class represents a list of NetworkAdapters collected from a machine.
	/// </summary>

	public class AssetData_NetworkAdapterList : CollectionBase
	{
		public const string ElementName = "NetworkAdapterList";	// Element in the XML data

		public AssetData_NetworkAdapter this[int index] 
		{
			get { return (AssetData_NetworkAdapter) List[index]; }
		}

		public void Add(AssetData_NetworkAdapter adapter)
		{
			List.Add(adapter);
		}

		public int IndexOf(AssetData_NetworkAdapter value)
		{
			return(List.IndexOf(value));
		}

		public void Insert(int index, AssetData_NetworkAdapter value)
		{
			List.Insert(index, value);
		}

		public void Remove(AssetData_NetworkAdapter value)
		{
			List.Remove(value);
		}

		public bool Contains(AssetData_NetworkAdapter value)
		{
			return(List.Contains(value));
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

		/// <summary>
		/// Adds one entry per adapter configuration that has IP enabled, so repeated calls append
		/// the same adapters again.
		/// </summary>
		public void LoadData()
		{
			Fire_OnScanStepStart("Win32_NetworkAdapterConfiguration");

			ManagementObjectCollection colAdapters = WMI.GetWMICollection("SELECT * FROM Win32_NetworkAdapterConfiguration");
			foreach(ManagementObject WMIObjectAdapter in colAdapters)
			{
				// The property's text must equal true.ToString(), that is "True"; any other value
				// skips the adapter.
				if (WMI.GetItemPropertyString(WMIObjectAdapter, "IPEnabled") != true.ToString())
					continue;
				AssetData_NetworkAdapter objAdapter = new AssetData_NetworkAdapter(WMIObjectAdapter);
				Add(objAdapter);
			}
		}

		public XmlElement GetXmlData(XmlDocument xmlDoc)
		{
			XmlElement elNew = xmlDoc.CreateElement(ElementName);
			foreach(AssetData_NetworkAdapter adapter in List)
			{
				elNew.AppendChild(adapter.GetXmlData(xmlDoc));
			}
			return elNew;
		}

		public void LoadFromXml(XmlElement elData)
		{
			// Nodes that are not elements, such as whitespace or comments, are passed over. Any
			// other child element throws, and the adapters read before it stay in the list.
			foreach (XmlNode node in elData.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					switch(node.Name)
					{
						case AssetData_NetworkAdapter.ElementName:
							AssetData_NetworkAdapter obj = new AssetData_NetworkAdapter();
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
			// Reads until the reader runs out of rows. Each row must have the column order that
			// AssetData_NetworkAdapter.LoadFromDatabase expects.
			while(rdrLoad.Read())
			{
				AssetData_NetworkAdapter adapter = new AssetData_NetworkAdapter();
				adapter.LoadFromDatabase(rdrLoad);
				Add(adapter);
			}
		}

		public AlvaVia.WebServiceForEndUser.AssetData_NetworkAdapter[] ConvertToWebServiceData()
		{
			ArrayList arList = new ArrayList();

			foreach(AssetData_NetworkAdapter data in List)
			{
				arList.Add(data.ConvertToWebServiceData());
			}

			// Passing the element type makes ToArray return a typed array. An empty list gives an
			// empty array, not null.
			return (AlvaVia.WebServiceForEndUser.AssetData_NetworkAdapter[]) arList.ToArray(typeof(AlvaVia.WebServiceForEndUser.AssetData_NetworkAdapter));
		}
	}
}
