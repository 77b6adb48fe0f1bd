using System;
using System.Management;
using System.Collections;
using System.DirectoryServices;


namespace AlvaVia.Classes.SystemDevices
{
	/// <summary>
	/// Summary description for DeviceInfoList.
	/// </summary>
	internal class DeviceInfoList : System.Collections.CollectionBase
	{
		/// <summary>
		/// Plain typed collection with no extra index, so duplicates and null entries are allowed.
		/// </summary>
		public DeviceInfoList()
		{

		}

        /// <summary>
        /// Item by indexer
        /// </summary>
		public DeviceInfo this[ int index ]  
		{
			get  
			{
				// Throws ArgumentOutOfRangeException for an index outside the list.
				return( (DeviceInfo) List[index] );
			}
		}

        /// <summary>
        /// Add item into list
        /// </summary>
        /// <param name="value">Item to add</param>
		public void Add(DeviceInfo value)  
		{
			List.Add(value);
		}

        /// <summary>
        /// Get item index
        /// </summary>
        /// <param name="value">item</param>
        /// <returns>index</returns>
		public int IndexOf(DeviceInfo value)  
		{
			return( List.IndexOf(value) );
		}

        /// <summary>
        /// Insert item into list at index
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="value">item to insert</param>
		public void Insert(int index, DeviceInfo  value)  
		{
			List.Insert(index, value);
		}

        /// <summary>
        /// Remove item
        /// </summary>
        /// <param name="value">item to remove</param>
		public void Remove(DeviceInfo value)  
		{
			// Removes the first matching entry only and fails if the value is not in the list.
			List.Remove(value);
		}
	
        /// <summary>
        /// Check item in list
        /// </summary>
        /// <param name="value">item to check</param>
        /// <returns>Whether item is in list</returns>
		public bool Contains( DeviceInfo value )  
		{
			return( List.Contains( value ) );
		}
	}
}
