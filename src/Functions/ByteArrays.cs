using System;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Contains functions related to the manipulation of byte arrays.
	/// </summary>
	public class ByteArrays
	{
        /// <summary>
		/// Returns true if two byte arrays are identical.
		/// </summary>
		/// <param name="value1">First byte array.</param>
        /// <param name="value2">Second byte array.</param> 
		public static bool IsIdenticalByteArray(byte[] value1, byte[] value2)
		{
			//if not same length, false.
			if (value1.Length!=value2.Length) return false;
			//if not any same bytes, false.
			for (int i=0;i<value1.Length;i++)
				if (value1[i]!=value2[i]) return false;
			//if same, return true
			return true;
		}
		
		/// <summary>
		/// Returns the next index after the byte array in the byte array occurs.
		/// </summary>
		/// <param name="findIn">The byte array to search with.</param>
        /// <param name="findWhat">The byte array to search for.</param>
		public static int GetNextIndexOfArrayInArray(byte[] findIn, byte[] findWhat)
		{
			//  only seach if find string is smaller than
			if (findWhat.Length > findIn.Length) return -1;
			//  find start, verify avaiable string
			if (findWhat.Length==0) return -1;
			//only search if find string is smaller than
			int i,j;
			// The loop stops once fewer than findWhat.Length bytes remain, so findIn[i+j] never
			// goes out of range.
			bool IsMatch = false; 
			for (i = 0;((i < findIn.Length) && ((findIn.Length - i) >= findWhat.Length)); i++)
			{                            
				IsMatch = true;
				for (j = 0; j < findWhat.Length; j++)
				{
					if (findIn[i+j] != findWhat[j])
					{
						IsMatch = false;
						break;
					}
				}
				if (IsMatch) break;
				IsMatch = false;
			}
			// Returns the index just past the match, not where it starts. For example, finding
			// {2,3} in {1,2,3,4} returns 3.
			if (IsMatch) return i+findWhat.Length;
			return -1;
		}
		
		/// <summary>
		/// Shortcut to copy an array a simple way.
		/// </summary>
        public static byte[] CopyArray(Array source, int position, int length)
		{
			// Throws if position plus length runs past the end of source; the EDID callers need at
			// least 128 bytes.
			byte[] returnData = new byte[length];
			Array.Copy(source,position,returnData,0,length);
			return returnData;
		}
	}
}
