using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AlvaVia.Classes.SystemDevices
{
	/// <summary>
	/// Access to the Windows API functions in original form.
	/// </summary>
	internal class API
	{
        /// <summary>
        /// Upper bound used when sizing device description buffers; the same value as MAX_DEV_LEN.
        /// </summary>
        internal const Int32 MAX_SIZE_DEVICE_DESCRIPTION = 1000;

		// From cfgmgr32.h
		// Configuration Manager return values for all the APIs.

		internal const Int32 CR_SUCCESS=0x00000000;
		/// <summary>
		/// Return codes of the Configuration Manager calls below. Some pairs share one value
		/// (DEVNODE and DEVINST both 5, and both 0x0D), so a switch must not list both names of a
		/// pair.
		/// </summary>
		internal const Int32 CR_OUT_OF_MEMORY=0x00000002;
		internal const Int32 CR_FAILURE=0x00000013;
		internal const Int32 CR_BUFFER_SMALL=0x0000001A;
		internal const Int32 CR_INVALID_DATA=0x0000001F;
		internal const Int32 CR_INVALID_POINTER=0x00000003;
		internal const Int32 CR_INVALID_FLAG=0x00000004;
		internal const Int32 CR_INVALID_DEVNODE=0x00000005;
		internal const Int32 CR_INVALID_DEVINST=0x00000005;
		internal const Int32 CR_NO_SUCH_DEVNODE=0x0000000D;
		internal const Int32 CR_NO_SUCH_DEVINST=0x0000000D;
		internal const Int32 CR_REGISTRY_ERROR=0x0000001D;
		internal const Int32 CR_INVALID_DEVICE_ID=0x0000001E;
		internal const Int32 CR_NO_SUCH_VALUE=0x00000025;
		internal const Int32 CR_INVALID_MACHINENAME=0x0000002F;
		internal const Int32 CR_ACCESS_DENIED=0x00000033;
		internal const Int32 CR_NO_SUCH_REGISTRY_KEY=0x0000002E;

		/// <summary>
		/// Flag for SetupDiGetClassDevs that limits the set to devices currently present.
		/// </summary>
		internal const Int32 DIGCF_PRESENT=0x00000002;
		internal const Int32 DIOCR_INSTALLER=0x00000001;
		internal const Int32 MAXIMUM_ALLOWED=0x02000000;
		internal const Int32 MAX_DEV_LEN=1000;

		/// <summary>
		/// Win32 error codes as read through Marshal.GetLastWin32Error after SetupDi calls; 259
		/// marks the end of an enumeration.
		/// </summary>
		internal const Int32 ERROR_NO_MORE_ITEMS=259;
		internal const Int32 ERROR_INSUFFICIENT_BUFFER=122;
		internal const Int32 ERROR_INVALID_DATA=13;

		/// <summary>
		/// Device registry property codes as plain integers, with the values of the SPDRP enum
		/// below.
		/// </summary>
		internal const Int32 SPDRP_DEVICEDESC=(Int32)SPDRP.SPDRP_DEVICEDESC;
		internal const Int32 SPDRP_MFG=(Int32)SPDRP.SPDRP_MFG;
		internal const Int32 SPDRP_FRIENDLYNAME=(Int32)SPDRP.SPDRP_FRIENDLYNAME;
		internal const Int32 SPDRP_CAPABILITIES=(Int32)SPDRP.SPDRP_CAPABILITIES;
		internal const Int32 SPDRP_DEVICE_TYPE=(Int32)SPDRP.SPDRP_DEVTYPE;

        /// <summary>
        /// Returns CR_SUCCESS (0) while ClassIndex names a class. Any other value, such as
        /// CR_NO_SUCH_VALUE past the last class, ends the loop.
        /// </summary>
        [DllImport("cfgmgr32.dll")]
        internal static extern UInt32 CM_Enumerate_Classes(UInt32 ClassIndex,
            ref Guid ClassGuid, UInt32 Params);

        /// <summary>
        /// Declared as a class, so it is passed by reference without ref. cbSize must be set to the
        /// marshalled size of this layout before any SetupDi call, or the call fails.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class SP_DEVINFO_DATA
        {
            public UInt32 cbSize;
            public Guid ClassGuid;
            public UInt32 DevInst;
            public IntPtr Reserved;
        }

        /// <summary>
        /// ANSI variant; ClassNameSize counts characters, and RequiredSize gets the length needed
        /// including the terminator.
        /// </summary>
        [DllImport("setupapi.dll")]
        internal static extern bool SetupDiClassNameFromGuidA(ref Guid ClassGuid,
            StringBuilder ClassName, UInt32 ClassNameSize, ref UInt32 RequiredSize);

        /// <summary>
        /// Overload for a named enumerator. Use the IntPtr overload below to pass no enumerator.
        /// </summary>
        [DllImport("setupapi.dll")]
        internal static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid,
            [MarshalAs(UnmanagedType.LPTStr)] String Enumerator, IntPtr hwndParent, UInt32 Flags);

        [DllImport("setupapi.dll")]
        internal static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid,
            IntPtr Enumerator, IntPtr hwndParent, UInt32 Flags);

        [DllImport("setupapi.dll")]
        internal static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        [DllImport("setupapi.dll")]
        internal static extern bool SetupDiClassGuidsFromNameA(String ClassN,
            ref Guid guids, UInt32 ClassNameSize, ref UInt32 ReqSize);

        /// <summary>
        /// Returns false once MemberIndex passes the last device, with ERROR_NO_MORE_ITEMS as the
        /// last error.
        /// </summary>
        [DllImport("setupapi.dll")]
        internal static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet,
            UInt32 MemberIndex, SP_DEVINFO_DATA DeviceInfoData);

        /// <summary>
        /// ANSI variant with no way to report the required size; PropertyBufferSize must not exceed
        /// the StringBuilder capacity.
        /// </summary>
        [DllImport("setupapi.dll")]
        internal static extern bool SetupDiGetDeviceRegistryPropertyA(IntPtr DeviceInfoSet,
            SP_DEVINFO_DATA DeviceInfoData, UInt32 Property, UInt32 PropertyRegDataType,
            StringBuilder PropertyBuffer, UInt32 PropertyBufferSize, IntPtr RequiredSize);

        [DllImport("setupapi.dll")]
        internal static extern bool SetupDiGetDeviceInstanceId(IntPtr DeviceInfoSet,
            SP_DEVINFO_DATA DeviceInfoData, StringBuilder DeviceInstanceId,
            Int32 DeviceInstanceIdSize, ref Int32 RequiredSize);

        /// <summary>
        /// These CM_* entries are bound through setupapi.dll, while CM_Enumerate_Classes above uses
        /// cfgmgr32.dll.
        /// </summary>
        [DllImport("setupapi.dll")]
        internal static extern int CM_Get_Parent(ref UInt32 pdnDevInst, UInt32 dnDevInst, Int32 ulFlags);

        [DllImport("setupapi.dll")]
        internal static extern int CM_Get_Device_ID_Size(ref Int32 pulLen, UInt32 dnDevInst, Int32 ulFlags);

        [DllImport("setupapi.dll")]
        internal static extern int CM_Get_Device_ID(UInt32 pdnDevInst, StringBuilder buffer, Int32 bufferLen, Int32 ulFlags);

		/// <summary>
		/// Raw-buffer variant. Call it once with a zero size to learn requiredSize, then allocate
		/// that many bytes and call again.
		/// </summary>
		[DllImport("setupapi.dll", SetLastError=true, CharSet=CharSet.Auto)]
		internal static extern bool SetupDiGetDeviceRegistryProperty(
			IntPtr deviceInfoSet,
			SP_DEVINFO_DATA deviceInfoData,
			int property,
			out int propertyRegDataType, 
			IntPtr propertyBuffer,
			int propertyBufferSize,
			out int requiredSize);


        /// <summary>
        /// Fills ClassName with the name of the class at ClassIndex and returns the CR_* code. A
        /// nonzero return means the index is past the end, and ClassName is left untouched.
        /// </summary>
        internal static int EnumerateClasses(UInt32 ClassIndex, StringBuilder ClassName)
        {
            // The return class's GUID:
            Guid ClassGuid = Guid.Empty;
            UInt32 ret, RequiredSize = 0;
            ret = CM_Enumerate_Classes(ClassIndex, ref ClassGuid, 0);
            // Stops before the name lookup, so ClassName is only written when a class was found.
            if (ret != CR_SUCCESS) return (Int32)ret;
            // Since the GUID is returned we need to check if we did
            // a full cycle and already returned everything:
            SetupDiClassNameFromGuidA(ref ClassGuid, ClassName, RequiredSize, ref RequiredSize);
            if (RequiredSize > 0)
            {
                // The buffer is grown to the reported length before the second call, so the name
                // fits, for example 9 characters for a name of 8 plus its terminator.
                ClassName.Capacity = (Int32)RequiredSize;
                SetupDiClassNameFromGuidA(ref ClassGuid, ClassName, RequiredSize, ref RequiredSize);
            }
            return (Int32)ret;
        }

		/// <summary>
		/// Specifies the requested device registry property.
		/// </summary>
		public enum SPDRP : int
		{
			/// <summary>
			/// Device description string
			/// </summary>
			SPDRP_DEVICEDESC,
			/// <summary>
			/// Hardware ID
			/// </summary>
			SPDRP_HARDWAREID,
			/// <summary>
			/// Compatible device ID list
			/// </summary>
			SPDRP_COMPATIBLEIDS,
			/// <summary>
			/// No longer used
			/// </summary>
			SPDRP_UNUSED0,
			/// <summary>
			/// Service name
			/// </summary>
			SPDRP_SERVICE,
			/// <summary>
			/// No longer used
			/// </summary>
			SPDRP_UNUSED1,
			/// <summary>
			/// No longer used
			/// </summary>
			SPDRP_UNUSED2,
			/// <summary>
			/// Device setup class name
			/// </summary>
			SPDRP_CLASS,
			/// <summary>
			/// Device setup class GUID
			/// </summary>
			SPDRP_CLASSGUID,
			/// <summary>
			/// Driver key name
			/// </summary>
			SPDRP_DRIVER,
			/// <summary>
			/// Device configuration flags (supersedes Problem and Status)
			/// </summary>
			SPDRP_CONFIGFLAGS,
			/// <summary>
			/// Device's mfg name string
			/// </summary>
			SPDRP_MFG,
			/// <summary>
			/// Deivce's friendly name string
			/// </summary>
			SPDRP_FRIENDLYNAME,
			/// <summary>
			/// Hardware location information
			/// </summary>
			SPDRP_LOCATION_INFORMATION,
			/// <summary>
			/// Reserved
			/// </summary>
			SPDRP_PHYSICAL_DEVICE_OBJECT_NAME,
			/// <summary>
			/// Device capability flags (CM_DEVCAP_XXX)
			/// </summary>
			SPDRP_CAPABILITIES,
			/// <summary>
			/// User mode UI handle
			/// </summary>
			SPDRP_UI_NUMBER,
			/// <summary>
			/// Upper class filter names (list of strings)
			/// </summary>
			SPDRP_UPPERFILTERS,
			/// <summary>
			/// Lower class filter names (list of strings)
			/// </summary>
			SPDRP_LOWERFILTERS,
			/// <summary>
			/// Bus type GUID
			/// </summary>
			SPDRP_BUSTYPEGUID,
			/// <summary>
			/// Legacy bus number
			/// </summary>
			SPDRP_LEGACYBUSTYPE,
			/// <summary>
			/// The devcies bus number
			/// </summary>
			SPDRP_BUSNUMBER,
			/// <summary>
			/// Enumerator name string
			/// </summary>
			SPDRP_ENUMERATOR_NAME,
			/// <summary>
			/// Security data descriptor
			/// </summary>
			SPDRP_SECURITY,
			/// <summary>
			/// Security data descriptor string (SDDL redspect)
			/// </summary>
			SPDRP_SECURITY_SDS,
			/// <summary>
			/// Device's device type
			/// </summary>
			SPDRP_DEVTYPE,
			/// <summary>
			/// These members have no summaries, but they must keep their place: the values follow
			/// declaration order from 0, and inserting or reordering one would shift every later
			/// code.
			/// </summary>
			SPDRP_EXCLUSIVE,
			SPDRP_CHARACTERISTICS,
			SPDRP_ADDRESS,
			SPDRP_UI_NUMBER_DESC_FORMAT,
			SPDRP_DEVICE_POWER_DATA,
			/// <summary>
			/// Device's removal policy
			/// </summary>
			SPDRP_REMOVAL_POLICY,
			/// <summary>
			/// Driver's default removal policy
			/// </summary>
			SPDRP_REMOVAL_POLICY_HW_DEFAULT,
			/// <summary>
			/// Driver's overriden removal policy
			/// </summary>
			SPDRP_REMOVAL_POLICY_OVERRIDE,
			/// <summary>
			/// Device's install state
			/// </summary>
			SPDRP_INSTALL_STATE,
			/// <summary>
			/// List of hardware paths to the device
			/// </summary>
			SPDRP_LOCATION_PATHS
		}

		/// <summary>
		/// Bits combine; for example 0x4 | 0x10 is Removable and UniqueId, which is 0x14.
		/// </summary>
		[Flags]
		public enum DeviceCapabilities:int 
		{
			Unknown = 0,
			/// <summary>
			///  This flag is set if the device can be locked
			/// </summary>
			LockSupported = 0x1,
			/// <summary>
			///  This flag is set if the device can be ejected
			/// </summary>
			EjectSupported = 0x2,
			/// <summary>
			///  This flag is set if the device can be removed
			/// </summary>
			Removable = 0x4,
			/// <summary>
			///  This flag is set if the device is a docking device
			/// </summary>
			DockDevice = 0x8,
			/// <summary>
			///  This flag is set if the device supports unique IDs
			/// </summary>
			UniqueId = 0x10,
			/// <summary>
			///  This flag is set if the device supports silent install
			/// </summary>
			SilentInstall = 0x20,
			/// <summary>
			///  This device supports a raw mode
			/// </summary>
			RawDeviceOk = 0x40,
			/// <summary>
			///  This device is safe form unexpected removal
			/// </summary>
			SurpriseRemovalOk = 0x80,
			/// <summary>
			///  This flag is set if the device is hardware disabled
			/// </summary>
			HardwareDisabled = 0x100,
			/// <summary>
			///  This device supports non-dynamic
			/// </summary>
			NonDynamic = 0x200
		}

		/// <summary>
		/// Values are explicit, so the order of members here does not matter, but each number must
		/// stay as it is.
		/// </summary>
		public enum DeviceType : int
		{
			FILE_DEVICE_8042_PORT = 39,
			FILE_DEVICE_ACPI = 50,
			FILE_DEVICE_BATTERY = 41,
			FILE_DEVICE_BEEP = 1,
			FILE_DEVICE_BUS_EXTENDER = 42,
			FILE_DEVICE_CD_ROM = 2,
			FILE_DEVICE_CD_ROM_FILE_SYSTEM = 3,
			FILE_DEVICE_CHANGER = 48,
			FILE_DEVICE_CONTROLLER = 4,
			FILE_DEVICE_DATALINK = 5,
			FILE_DEVICE_DFS = 6,
			FILE_DEVICE_DFS_FILE_SYSTEM = 53,
			FILE_DEVICE_DFS_VOLUME = 54,
			FILE_DEVICE_DISK = 7,
			FILE_DEVICE_DISK_FILE_SYSTEM = 8,
			FILE_DEVICE_DVD = 51,
			FILE_DEVICE_FILE_SYSTEM = 9,
			FILE_DEVICE_FIPS = 58,
			FILE_DEVICE_FULLSCREEN_VIDEO = 52,
			FILE_DEVICE_INPORT_PORT = 10,
			FILE_DEVICE_KEYBOARD = 11,
			FILE_DEVICE_KS = 47,
			FILE_DEVICE_KSEC = 57,
			FILE_DEVICE_MAILSLOT = 12,
			FILE_DEVICE_MASS_STORAGE = 45,
			FILE_DEVICE_MIDI_IN = 13,
			FILE_DEVICE_MIDI_OUT = 14,
			FILE_DEVICE_MODEM = 43,
			FILE_DEVICE_MOUSE = 15,
			FILE_DEVICE_MULTI_UNC_PROVIDER = 16,
			FILE_DEVICE_NAMED_PIPE = 17,
			FILE_DEVICE_NETWORK = 18,
			FILE_DEVICE_NETWORK_BROWSER = 19,
			FILE_DEVICE_NETWORK_FILE_SYSTEM = 20,
			FILE_DEVICE_NETWORK_REDIRECTOR = 40,
			FILE_DEVICE_NULL = 21,
			FILE_DEVICE_PARALLEL_PORT = 22,
			FILE_DEVICE_PHYSICAL_NETCARD = 23,
			FILE_DEVICE_PRINTER = 24,
			FILE_DEVICE_SCANNER = 25,
			FILE_DEVICE_SCREEN = 28,
			FILE_DEVICE_SERENUM = 55,
			FILE_DEVICE_SERIAL_MOUSE_PORT = 26,
			FILE_DEVICE_SERIAL_PORT = 27,
			FILE_DEVICE_SMARTCARD = 49,
			FILE_DEVICE_SMB = 46,
			FILE_DEVICE_SOUND = 29,
			FILE_DEVICE_STREAMS = 30,
			FILE_DEVICE_TAPE = 31,
			FILE_DEVICE_TAPE_FILE_SYSTEM = 32,
			FILE_DEVICE_TERMSRV = 56,
			FILE_DEVICE_TRANSPORT = 33,
			FILE_DEVICE_UNKNOWN = 34,
			FILE_DEVICE_VDM = 44,
			FILE_DEVICE_VIDEO = 35,
			FILE_DEVICE_VIRTUAL_DISK = 36,
			FILE_DEVICE_WAVE_IN = 37,
			FILE_DEVICE_WAVE_OUT = 38
		}
	}
}
