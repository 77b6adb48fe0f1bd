/*
 * Writes messages to the Windows Application event log. The three wrappers only fix the entry
 * type.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Summary description for EventLog.
	/// </summary>
	public class EventLog
	{
		#region Function WriteEvent
		public static void WriteEvent(string message,System.Diagnostics.EventLogEntryType logtype)
		{
			using (System.Diagnostics.EventLog Log= new System.Diagnostics.EventLog("Application"))
			{
				// Entries are written under the product name as the event source.
				Log.Source = Application.ProductName;
				Log.WriteEntry(message,logtype);
			}
		}
		#endregion

		#region Function WriteEventInfo
		public static void WriteEventInfo(string message)
		{
			WriteEvent(message,EventLogEntryType.Information);
		}
		public static void WriteEventError(string message)
		{
			WriteEvent(message,EventLogEntryType.Error);
		}
		public static void WriteEventWarning(string message)
		{
			WriteEvent(message,EventLogEntryType.Warning);
		}
		#endregion

	}
}
