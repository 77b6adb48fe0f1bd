using System;
using System.Runtime.InteropServices;

namespace AlvaVia.Classes.SystemDevices
{
    /// <summary>
    /// A device setup class and the devices of that class that are present. The device
    /// information set is open only while the devices are being read.
    /// </summary>
    class ClassInfo
    {
        public IntPtr DeviceInfoSet = IntPtr.Zero;
        public DeviceInfoList Devices = new DeviceInfoList();

        //************************************************************************
        public ClassInfo(string ClassName)
        {
            Guid ClassGuid = Guid.Empty;
            UInt32 RequiredSize = 0;
            // A name that matches no class leaves the list empty.
            if (!API.SetupDiClassGuidsFromNameA(ClassName, ref ClassGuid, 1, ref RequiredSize) || RequiredSize == 0)
                return;
            DeviceInfoSet = API.SetupDiGetClassDevs(ref ClassGuid, IntPtr.Zero, IntPtr.Zero, API.DIGCF_PRESENT);
            if (DeviceInfoSet == IntPtr.Zero || DeviceInfoSet == new IntPtr(-1))
                return;
            try
            {
                for (UInt32 i = 0; ; i++)
                {
                    API.SP_DEVINFO_DATA DeviceInfoData = new API.SP_DEVINFO_DATA();
                    DeviceInfoData.cbSize = (UInt32)Marshal.SizeOf(DeviceInfoData);
                    if (!API.SetupDiEnumDeviceInfo(DeviceInfoSet, i, DeviceInfoData))
                        break;
                    Devices.Add(new DeviceInfo(this, DeviceInfoData));
                }
            }
            finally
            {
                API.SetupDiDestroyDeviceInfoList(DeviceInfoSet);
                DeviceInfoSet = IntPtr.Zero;
            }
        }
    }
}
