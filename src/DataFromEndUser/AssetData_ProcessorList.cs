/*
 * Keeps an ordered list of processors that is filled from WMI, XML or a database reader and
 * written out as XML or as a web service array. LoadData raises OnScanStepStart once and then adds
 * one item for each Win32_Processor object. Each loader appends to what is already in the list,
 * and every per-item step is handed to the matching AssetData_Processor method.
 */
using System;
using System.Xml;
using System.Collections;
using AlvaVia.Functions;
using AlvaVia.WebServiceForEndUser;

namespace AlvaVia.DataFromEndUser
{
	/// <summary>
	/// computer processors
	/// </summary>
	public class AssetData_ProcessorList:CollectionBase
	{
		#region Constants
		public const string ElementName="ProcessorList";
		#endregion

		#region Indexer
		/// <summary>
		/// The indexer is read-only. An index outside the list makes the CollectionBase list throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public AssetData_Processor this[int index]
		{
			// Indexer declaration - note the use of the CollectionBase list
			// as the underlying data structure.  This makes the indexer
			// very easy to define.
			get { return( (AssetData_Processor) List[index] ); }
		}
		#endregion

		#region Function Add

		public void Add(AssetData_Processor processor)
		{
			List.Add(processor);
		}
		#endregion

		#region Function IndexOf
		public int IndexOf(AssetData_Processor value)
		{
			return( List.IndexOf(value) );
		}
		#endregion

		#region Function Insert
		public void Insert(int index, AssetData_Processor value)
		{
			List.Insert(index, value);
		}
		#endregion

		#region Function Remove
		public void Remove(AssetData_Processor value)
		{
			List.Remove(value);
		}
		#endregion

		#region Function Contains
		public bool Contains(AssetData_Processor value)
		{
			return( List.Contains(value) );
		}
		#endregion

		#region Prepare for notification on steps

		/// <summary>
		/// Called, when the scan has changed to the next step in the inventory list
		/// </summary>
		public event Constants.delegateOnScanStepStart OnScanStepStart;

		/// <summary>
		/// With no subscribers the event is not raised.
		/// </summary>
		private void Fire_OnScanStepStart(string description)
		{
			if (OnScanStepStart != null)
				OnScanStepStart(description);
		}

		#endregion

		#region Function LoadData
		public void LoadData()
		{
			// The step is announced before the query runs, so it fires even when no processor is
			// found.
			Fire_OnScanStepStart("Win32_Processor");
			// The list is not cleared first, so calling LoadData twice adds every processor a
			// second time.
			foreach(System.Management.ManagementObject item in AlvaVia.Functions.WMI.GetWMICollection("select * from Win32_Processor"))
			{
				AssetData_Processor processor=new AssetData_Processor(item);
				Add(processor);
			}

		}
		#endregion

		#region Function GetXmlData
		public XmlElement GetXmlData(XmlDocument xmlDoc)
		{
			XmlElement el=xmlDoc.CreateElement(AssetData_ProcessorList.ElementName);
			foreach (AssetData_Processor processor in List)
			{
				el.AppendChild(processor.GetXmlData(xmlDoc));
			}
			return (el);
		}

		#endregion

		#region Function LoadFromXml

		public void LoadFromXml(XmlElement elData)
		{
			// Non-element children such as whitespace and comments are skipped, and new processors
			// are appended after any that are already held.
			foreach(XmlNode chNode in elData.ChildNodes)
			{
				if (chNode.NodeType==XmlNodeType.Element)
				{
					switch (chNode.Name)
					{
						case AssetData_Processor.ElementName:
							AssetData_Processor processor=new AssetData_Processor();
							processor.LoadFromXml((XmlElement)chNode);
							Add(processor);
							break;
						default:
							// Any child element other than Processor stops the load, but
							// processors added before it stay in the list.
							throw new Exception("Unknown element "+chNode.Name+" found in XML data.");
					}
				}
			}
		}
		#endregion

		#region Function LoadFromDatabase
		public void LoadFromDatabase(System.Data.SqlClient.SqlDataReader rdrLoad)
		{
			// Read moves to each row before it is used, so the reader must not have been advanced
			// yet. Every remaining row becomes a processor.
			while(rdrLoad.Read())
			{
				AssetData_Processor processor=new AssetData_Processor();
				processor.LoadFromDatabase(rdrLoad);
				Add(processor);
			}
		}
		#endregion

		#region Function ConvertToWebServiceData
		public AlvaVia.WebServiceForEndUser.AssetData_Processor[] ConvertToWebServiceData()
		{
			ArrayList ar=new ArrayList();
			foreach (AssetData_Processor processor in List)
			{
				ar.Add(processor.ConvertToWebServiceData());
			}
			// ToArray with a type returns a typed array, and an empty list gives an array of
			// length zero.
			return ((AlvaVia.WebServiceForEndUser.AssetData_Processor[])ar.ToArray(typeof(AlvaVia.WebServiceForEndUser.AssetData_Processor)));
		}
		#endregion
	}
}
