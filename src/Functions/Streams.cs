using System.IO;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Summary description for Streams.
	/// </summary>
	public static class Streams
	{
		#region Function ReadStream
		/// <summary>
		/// A seekable input is read from its start; any other input is read from its current
		/// position. The input is read in 100000-byte chunks until Read returns 0. It is not
		/// closed, and the copy is returned at position 0.
		/// </summary>
		public static MemoryStream ReadStream(Stream input)
		{
			MemoryStream ret=new MemoryStream();
			if (input.CanSeek)
				input.Position=0;
			byte[] read;
			int bytesRead;
			do
			{
				//we cannot use input.Length, since it may be too long for .netCF
				//RemoteService may return a memory stream of a silly length
				read=new byte[100000];
				//re-read the remote file
				bytesRead = input.Read(read,0,read.Length);
				//save recived bytes 
				ret.Write(read,0,bytesRead);
				//finish read operation, if there are no available bytes
			} while (bytesRead !=0);

			//reset the current stream position to the beginning
			ret.Position=0;
			return (ret);
		}

		#endregion
	}
}
