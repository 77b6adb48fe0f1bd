using System;
using System.Xml;
using System.Data.SqlClient;
using System.Collections;

namespace AlvaVia.DataFromOnSite
{
	/// <summary>
	/// Represents a strongly typed collection of AssetData_Item class objects.
	/// </summary>
	public class AssetData_ItemList : System.Collections.CollectionBase
    {
        /// <summary>
        /// Constant for the name of the XML element name for this element.
        /// </summary>
        public const string ElementName = "ItemList";


        /// <summary>
        /// Returns the AssetData_Item at the indexed position.
        /// </summary>
        public AssetData_Item this[int index]
        {
            // Read-only indexer. Setting an item through IList would skip the serial number
            // tracking.
            get { return (AssetData_Item)List[index]; }
        }


        /// <summary>
        /// Matches IList.Add.
        /// </summary>
        public void Add(AssetData_Item Item)
        {
            // The serial number is recorded alongside the item, and duplicates are kept, so the
            // same number can appear twice.
            arSerialNumbers.Add(Item.SerialNumber);
            List.Add(Item);
        }


        /// <summary>
        /// Empties the serial numbers with the items, however the list is cleared.
        /// </summary>
        protected override void OnClear()
        {
            arSerialNumbers.Clear();
        }


        /// <summary>
        /// IList.IndexOf (CollectionBase).
        /// </summary>
        public int IndexOf(AssetData_Item value)
        {
            return List.IndexOf(value);
        }


        /// <summary>
        /// IList.Insert.
        /// </summary>
        public void Insert(int index, AssetData_Item value)
        {
            // The position is ignored for serial tracking; only membership matters for
            // ContainsSerialNumber.
            arSerialNumbers.Add(value.SerialNumber);

            List.Insert(index, value);
        }


        /// <summary>
        /// IList.Remove.
        /// </summary>
        public void Remove(AssetData_Item value)
        {
            // Removes one occurrence of the serial number, which is the one the item carried when
            // it was added. Changing SerialNumber after adding leaves the stale value in place.
            arSerialNumbers.Remove(value.SerialNumber);
            List.Remove(value);
        }


        /// <summary>
        /// IList.Contains (CollectionBase).
        /// </summary>
        public bool Contains(AssetData_Item value)
        {
            return List.Contains(value);
        }


        /// <summary>
        /// Verifies if the serial number is in the list.
        /// </summary>
        public bool ContainsSerialNumber(string SerialNumber)
        {
            // Exact, case-sensitive match against the numbers recorded by Add and Insert.
            return arSerialNumbers.Contains(SerialNumber);
        }


        /// <summary>
        /// Gets the XML data.
        /// </summary>
        public XmlElement GetXmlData(XmlDocument xmlDoc)
        {
            XmlElement el = xmlDoc.CreateElement(ElementName);

            foreach (AssetData_Item item in List)
                el.AppendChild(item.GetXmlData(xmlDoc));

            return el;
        }


        /// <summary>
        /// Loads from XML data.
        /// </summary>
        public void LoadFromXml(XmlElement elData)
        {
            AssetData_Item item;

            // Non-element nodes such as whitespace and comments are skipped.
            foreach (XmlNode xmlNode in elData.ChildNodes)
            {
                if (xmlNode.NodeType == XmlNodeType.Element)
                {
                    switch (xmlNode.Name)
                    {
                        case AssetData_Item.ElementName:
                            item = new AssetData_Item();
                            item.LoadFromXml((XmlElement)xmlNode);
                            // Add is used so that serial tracking stays in step with the list.
                            Add(item);
                            break;

                        default:
                            // Any element other than Item aborts the load, leaving the items read
                            // so far in the list.
                            throw (new Exception("Unknown element " + xmlNode.Name + " found in XML data."));
                    }
                }
            }
        }


        /// <summary>
        /// Load from database results.
        /// </summary>
        public void LoadFromDatabase(SqlDataReader rdrLoad)
        {
            // Reads every remaining row; the reader must already be positioned on the item result
            // set.
            while (rdrLoad.Read())
            {
                AssetData_Item item = new AssetData_Item();
                item.LoadFromDatabase(rdrLoad);
                Add(item);
            }
        }


        /// <summary>
        /// Converts local class data to WebService class data.
        /// </summary>
        public AlvaVia.WebServiceForOnSite.AssetData_Item[] ConvertToWebServiceData()
        {
            ArrayList arrayList = new ArrayList();

            foreach (AssetData_Item item in List)
            {
                arrayList.Add(item.ConvertToWebServiceData());
            }

            // Returns an empty array, not null, when the list has no items.
            return (AlvaVia.WebServiceForOnSite.AssetData_Item[])(arrayList.ToArray(
                typeof(AlvaVia.WebServiceForOnSite.AssetData_Item)));
        }


        /// <summary>
        /// An ArrayList containing the serial numbers added to the list.
        /// </summary>
        private ArrayList arSerialNumbers = new ArrayList();
	}
}
