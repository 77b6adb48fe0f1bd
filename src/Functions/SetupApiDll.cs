using System.Runtime.InteropServices;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Setup Api Dll wrapper classes
	/// </summary>
	public class SetupApiDll
	{
		#region Function CM_Is_Dock_Station_Present

		/// <summary>
		/// bool is marshalled as a 4-byte Win32 BOOL. The int result is a configuration manager
		/// status where 0 means success, and only then is value set.
		/// </summary>
		[DllImport("setupapi.dll",EntryPoint="CM_Is_Dock_Station_Present")]
		public static extern int CM_Is_Dock_Station_Present(ref bool value);

		#endregion
	}
}
