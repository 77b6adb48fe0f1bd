/*
 * Reads identifying and capability data for one device from a SetupAPI device information set and
 * exposes it as public fields. The constructor stores the owning class object and the device's
 * SP_DEVINFO_DATA, then LoadInfo fills the name, manufacturer, serial number, capability flags and
 * device type. The serial number comes from parsing the device instance ID with DeviceInstanceId.
 * If that ID has no serial, LoadInfo climbs to parent devices through the configuration manager
 * while they share the same vendor and product IDs. The typed property readers all query
 * Class.DeviceInfoSet, so Class must be set before any of them run.
 */
using System;
using System.Text;
using System.Management;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace AlvaVia.Classes.SystemDevices
{
    class DeviceInfo
    {
        public string DeviceName = String.Empty;
        public string SerialNumber = String.Empty;
        public string Manufacturer = String.Empty;
        /// <summary>
        /// Supplies the DeviceInfoSet handle passed to every SetupAPI call in this class.
        /// </summary>
        public ClassInfo Class;
        public API.SP_DEVINFO_DATA DeviceInfoData = new API.SP_DEVINFO_DATA();
        public API.DeviceCapabilities Capabilities;
        /// <summary>
        /// Keeps its default of false when LoadInfo returns early because no name could be read.
        /// </summary>
        public bool IsRemovable = false;
        public API.DeviceType DeviceType = API.DeviceType.FILE_DEVICE_UNKNOWN;
        //************************************************************************
        public DeviceInfo(ClassInfo Class, API.SP_DEVINFO_DATA DeviceInfoData)
        {
            this.Class = Class;
            this.DeviceInfoData = DeviceInfoData;
            // Runs last because LoadInfo reads both fields set above.
            LoadInfo();
        }
        //************************************************************************
        private void LoadInfo()
        {
            int RequiredSize = 0;
            bool result = false;
            //Get the device name (friendly name will be suplyied if available)
            StringBuilder PropertyValue = new StringBuilder();
            PropertyValue.Capacity = API.MAX_SIZE_DEVICE_DESCRIPTION;
            // The friendly name is tried first and the device description is the fallback. If both
            // fail, LoadInfo returns here and serial number, capabilities, removability and device
            // type all keep their defaults.
            result = API.SetupDiGetDeviceRegistryPropertyA(Class.DeviceInfoSet, DeviceInfoData, API.SPDRP_FRIENDLYNAME, 0, PropertyValue, API.MAX_SIZE_DEVICE_DESCRIPTION, IntPtr.Zero);
            if (!result)
            {
                result = API.SetupDiGetDeviceRegistryPropertyA(Class.DeviceInfoSet, DeviceInfoData, API.SPDRP_DEVICEDESC, 0, PropertyValue, API.MAX_SIZE_DEVICE_DESCRIPTION, IntPtr.Zero);
                if (!result)
                {
                    return;
                }
            }
            // The same buffer serves both calls, so it holds the description when only the
            // fallback succeeded.
            DeviceName = PropertyValue.ToString();
            //Get the manufacturer
            StringBuilder PropertyValue2 = new StringBuilder();
            PropertyValue2.Capacity = API.MAX_SIZE_DEVICE_DESCRIPTION;
            result = API.SetupDiGetDeviceRegistryPropertyA(Class.DeviceInfoSet, DeviceInfoData, API.SPDRP_MFG, 0, PropertyValue2, API.MAX_SIZE_DEVICE_DESCRIPTION, IntPtr.Zero);
            // Manufacturer takes the buffer's text whatever the call returned.
            Manufacturer = PropertyValue2.ToString();

            StringBuilder PropertyValue3 = new StringBuilder();
            RequiredSize = 0;
            // This first call passes a zero-length buffer only to learn the needed size, which
            // comes back in RequiredSize while the call reports failure.
            result = API.SetupDiGetDeviceInstanceId(Class.DeviceInfoSet, DeviceInfoData, PropertyValue3, RequiredSize, ref RequiredSize);

            // Continues only when the size probe failed and reported a length. If the probe
            // unexpectedly succeeded, or gave no size, no serial lookup happens.
            if (!result & RequiredSize > 0)
            {
                PropertyValue3 = new StringBuilder(RequiredSize);
                API.SetupDiGetDeviceInstanceId(Class.DeviceInfoSet, DeviceInfoData, PropertyValue3, RequiredSize, ref RequiredSize);
                DeviceInstanceId did = new DeviceInstanceId(PropertyValue3.ToString());

                // The device's own ID yields a serial only when its instance segment has no '&'.
                if (did.SerialNumber != String.Empty)
                {
                    SerialNumber = did.SerialNumber;
                }

                uint DevInstParent = DeviceInfoData.DevInst;

                // Walks up the device tree until a serial is found. It stops when a parent ID
                // cannot be read or the parent's vendor or product ID differs, compared
                // case-insensitively. Example: a child whose instance part is "7&14815015&0&3" has
                // no serial. Its parent, with the same VID/PID and instance "ABC123", supplies
                // SerialNumber "ABC123".
                while (SerialNumber == String.Empty)
                {
                    uint NextDevInstParent = 0;
                    string ParentInstanceId = GetParentDeviceInstanceId(DevInstParent, out NextDevInstParent);
                    if (ParentInstanceId == String.Empty)
                        break;

                    DeviceInstanceId did2 = new DeviceInstanceId(ParentInstanceId);
                    if (did2.VendorId.ToUpper() != did.VendorId.ToUpper() || did2.ProductId.ToUpper() != did.ProductId.ToUpper())
                        break;

                    if (did2.SerialNumber != String.Empty)
                    {
                        SerialNumber = did2.SerialNumber;
                        break;
                    }
                    // Moves one level up; NextDevInstParent came from the lookup above.
                    DevInstParent = NextDevInstParent;
                }
            }

            //Get the Capability of the device and check if it is removable
            Capabilities = (API.DeviceCapabilities)GetPropertyInt(API.SPDRP_CAPABILITIES, 0);
            // Removable is a bit flag, so it is tested with a mask rather than equality.
            IsRemovable = ((Capabilities & API.DeviceCapabilities.Removable) != 0);

            // The default of 0 is returned if the property is absent.
            DeviceType = (API.DeviceType)GetPropertyInt(API.SPDRP_DEVICE_TYPE, 0);
        }

        //************************************************************************
        //get the instance info of the parent device
        private string GetParentDeviceInstanceId(uint DevInst, out uint DevInstParent)
        {
            // Returns the parent's instance ID string and its handle through DevInstParent. Any
            // configuration manager call that fails gives an empty string, which the caller treats
            // as the top of the walk.
            int result = 0;
            int buffLen = 0;

            DevInstParent = 0;

            result = API.CM_Get_Parent(ref DevInstParent, DevInst, 0);
            if (result == API.CR_SUCCESS)
            {
                buffLen = 0;
                result = API.CM_Get_Device_ID_Size(ref buffLen, DevInstParent, 0);
                if (result == API.CR_SUCCESS)
                {
                    // Leaves one extra character for the terminating null beyond the reported ID
                    // length.
                    StringBuilder PropertyValue = new StringBuilder(buffLen + 1);
                    result = API.CM_Get_Device_ID(DevInstParent, PropertyValue, PropertyValue.Capacity, 0);
                    if (result == API.CR_SUCCESS)
                    {
                        return PropertyValue.ToString();
                    }
                }
            }

            return String.Empty;
        }
        #region Properties

        //*********************************************************************
        //Get the string value of a given property
        internal string GetPropertyString(int property, string defaultValue)
        {
            //check if we have valid data
            if (DeviceInfoData == null) { throw new System.ArgumentNullException("DeviceInfoData"); }
            // Reads into a fixed 1024-byte buffer.
            int propertyRegDataType;
            int RequiredSize;
            int PropertyBufferSize = 1024;

            //create a buffer to get the data
            IntPtr PropertyBuffer = Marshal.AllocHGlobal(PropertyBufferSize);

            if (!API.SetupDiGetDeviceRegistryProperty(
                Class.DeviceInfoSet,
                DeviceInfoData,
                property,
                out propertyRegDataType,
                PropertyBuffer,
                PropertyBufferSize,
                out RequiredSize))
            {
                // The unmanaged buffer is released on the failure path as well as after a
                // successful read. ERROR_INVALID_DATA, returned when the device lacks the
                // property, yields defaultValue. Every other error is thrown as a Win32Exception.
                Marshal.FreeHGlobal(PropertyBuffer);
                int LastError = Marshal.GetLastWin32Error();
                if (LastError != API.ERROR_INVALID_DATA)
                {
                    throw new Win32Exception(LastError);
                }
                return defaultValue;
            }

            //all ok convert buffer to string
            string strRtn = Marshal.PtrToStringAuto(PropertyBuffer);
            Marshal.FreeHGlobal(PropertyBuffer);   //free buffer
            return strRtn;
        }

        //*********************************************************************
        //Get the Integer value of a given property
        internal int GetPropertyInt(int property, int defaultValue)
        {
            //check if we have valid data
            if (DeviceInfoData == null) { throw new System.ArgumentNullException("DeviceInfoData"); }
            int propertyRegDataType;
            int RequiredSize;
            // The buffer holds exactly one int (4 bytes). LoadInfo uses this reader for the
            // capabilities and device type, with defaults of 0.
            int PropertyBufferSize = Marshal.SizeOf(typeof(int));

            //create a buffer to get the data
            IntPtr PropertyBuffer = Marshal.AllocHGlobal(PropertyBufferSize);

            if (!API.SetupDiGetDeviceRegistryProperty(
                Class.DeviceInfoSet,
                DeviceInfoData,
                property,
                out propertyRegDataType,
                PropertyBuffer,
                PropertyBufferSize,
                out RequiredSize))
            {
                Marshal.FreeHGlobal(PropertyBuffer);
                int LastError = Marshal.GetLastWin32Error();
                if (LastError != API.ERROR_INVALID_DATA)
                {
                    throw new Win32Exception(LastError);
                }
                return defaultValue;
            }

            //all ok convert buffer to integer
            int rtnInt = (int)Marshal.PtrToStructure(PropertyBuffer, typeof(int));
            Marshal.FreeHGlobal(PropertyBuffer);   //free buffer
            return rtnInt;
        }

        //*********************************************************************
        //Get a guid value of a given property
        internal Guid GetPropertyGuid(int property, Guid defaultValue)
        {
            //check if we have valid data
            if (DeviceInfoData == null) { throw new System.ArgumentNullException("DeviceInfoData"); }
            int propertyRegDataType;
            int RequiredSize;
            // The buffer is sized to one Guid (16 bytes). Errors follow the same rules as the
            // string and int readers.
            int PropertyBufferSize = Marshal.SizeOf(typeof(Guid));

            //create a buffer to get the data
            IntPtr PropertyBuffer = Marshal.AllocHGlobal(PropertyBufferSize);

            if (!API.SetupDiGetDeviceRegistryProperty(
                Class.DeviceInfoSet,
                DeviceInfoData,
                property,
                out propertyRegDataType,
                PropertyBuffer,
                PropertyBufferSize,
                out RequiredSize))
            {
                Marshal.FreeHGlobal(PropertyBuffer);
                int LastError = Marshal.GetLastWin32Error();
                if (LastError != API.ERROR_INVALID_DATA)
                {
                    throw new Win32Exception(LastError);
                }
                return defaultValue;
            }

            //all ok convert buffer to guid
            Guid rtnGuid = (Guid)Marshal.PtrToStructure(PropertyBuffer, typeof(Guid));
            Marshal.FreeHGlobal(PropertyBuffer);   //free buffer
            return rtnGuid;
        }
        #endregion
    }
}
