/*
 * Uses WMI to map USB devices to their serial-port names. It lists every Plug and Play entity,
 * keeps those whose device ID starts with "USB" and asks each for its device properties. From
 * these it pairs the entry that follows the friendly name with the text in the name's last
 * parentheses. Any failure during the scan returns null instead of a partial dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Bots.TestBench.Util
{
    public class USBHelper
    {
        /// <summary>
        /// 获取USB设备名称与COM口的对应（Key:USB端口名称，Values:COM设备名称）
        /// </summary>
        public static Dictionary<string, string> GatherUsbInformation()
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            try
            {
                ArrayList usbs;
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"select DeviceID from Win32_PnPEntity"))
                using (ManagementObjectCollection collection = searcher.Get())
                {
                    // The collection is copied into a list before the searcher and collection are
                    // disposed.
                    usbs = new ArrayList(collection);
                }
                Dictionary<string, string[]> hw_usbs = new Dictionary<string, string[]>();

                for (int i = 0; i < usbs.Count; i++)
                {
                    ManagementBaseObject usb = usbs[i] as ManagementBaseObject;
                    if (usb == null) continue;
                    string devId = usb.Properties["DeviceID"].Value as string;

                    // Device IDs that are missing or do not begin with "USB" are skipped.
                    if (!(devId != null && devId.StartsWith("USB"))) continue;
                    //如果设备已添加，则跳过
                    if (!hw_usbs.ContainsKey(devId))
                        hw_usbs.Add(devId, new string[8]);
                    else continue;

                    ManagementObject obj = usb as ManagementObject;
                    var methodParams = obj.GetMethodParameters("GetDeviceProperties");
                    // GetDeviceProperties returns the device's property list as an array of
                    // objects, each with a KeyName and a Data value.
                    ManagementBaseObject output = obj.InvokeMethod("GetDeviceProperties", methodParams, new InvokeMethodOptions());
                    if (output == null || output.Properties["deviceProperties"].Value == null) continue;
                    ManagementBaseObject[] dp = output.Properties["deviceProperties"].Value as ManagementBaseObject[];
                    for (int j = 0; j < dp.Length; j++)
                    {
                        string strName = dp[j].Properties["KeyName"].Value as string;
                        string data = dp[j].Properties["Data"].Value as string;

                        if (strName != "DEVPKEY_Device_FriendlyName") continue;
                        // The dictionary key is the Data of the property entry right after the
                        // friendly name. This relies on the order in which properties come back.
                        // The first device to give a key wins, and later duplicates are ignored.
                        string key = dp[j + 1].Properties["Data"].Value.ToString();
                        if (!info.ContainsKey(key))
                            info.Add(key, data.Substring(data.LastIndexOf("(") + 1).Replace(")", ""));
                        j++;//遍历下一条，不再需要重新判断
                    }
                }
                return info;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
