/*
 * Breaks a device instance ID into its backslash-separated segments, then splits the middle
 * segment on '&' to get vendor, product and revision parts. The last segment is kept as the serial
 * number only when it contains no '&'. Missing parts become empty strings, so a short or empty ID
 * never throws.
 */
using System;

namespace AlvaVia.Classes.SystemDevices
{
    class DeviceInstanceId
    {
        private string device_type = String.Empty;
        private string device_id = String.Empty;
        private string instance_id = String.Empty;
        private string vendor_id = String.Empty;
        private string product_id = String.Empty;
        private string revison_id = String.Empty;
        private string serial_number = String.Empty;

        public string SerialNumber
        {
            get
            {
                return serial_number;
            }
        }

        public string VendorId
        {
            get
            {
                return vendor_id;
            }
        }

        public string ProductId
        {
            get
            {
                return product_id;
            }
        }

        public DeviceInstanceId(string id)
        {
            SetId(id);
        }

        private void SetId(string id)
        {
            //USB\VID_061A&PID_0100\7&14815015&0&3
            //|   |   |        |  \ Instance Id
            //|   |   |         \Interface_Num/Revision
            //|   |   |Product-ID (idProduct)
            //|   |Vendor-ID (idVendor)
            //|Type


            string[] Parts = id.Split('\\');

            device_type = GetArrayValue(Parts, 0);
            device_id = GetArrayValue(Parts, 1);
            instance_id = GetArrayValue(Parts, 2);

            // Example: "VID_061A&PID_0100" gives vendor "VID_061A" and product "PID_0100". The
            // prefixes are kept, and the revision stays empty.
            string[] VidPidSplit = device_id.Split('&');
            vendor_id = GetArrayValue(VidPidSplit, 0);
            product_id = GetArrayValue(VidPidSplit, 1);
            revison_id = GetArrayValue(VidPidSplit, 2);

            // An instance segment such as "7&14815015&0&3" contains '&', so it gives no serial.
            if (!instance_id.Contains("&"))
            {
                serial_number = instance_id;
            }
            else
            {
                serial_number = String.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string for any index past the end, which keeps IDs with fewer segments
        /// from throwing.
        /// </summary>
        private string GetArrayValue(string[] ar, int index)
        {
            if (ar.Length > index)
            {
                return ar[index];
            }
            else
            {
                return String.Empty;
            }
        }
    }
}
