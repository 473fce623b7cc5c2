/*
 * Installs a USB driver and checks a device's state. SetupAsync first imports a registry file,
 * then adds the driver's INF file with pnputil, choosing the syntax by the Windows product name.
 * CheckStateAsync and GetPnPEntity query WMI for a device by vendor and product ID and report
 * whether it is working. Paths are resolved against the current working directory, so the driver
 * folder must sit there.
 */
using System;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using Microsoft.Win32;
using System.Threading;
using Bots.TestBench.Util.USBInstall;
using System.IO;

namespace Bots.TestBench.Util.USBInstall
{
    public static class USBInstallHelper
    {
        public async static Task SetupAsync()
        {
            string regPath = Path.Combine(Environment.CurrentDirectory,@"driver\EVRootCA.reg");
            string cmd1 = "reg import \"" + regPath + "\"";
            // The registry import is awaited before the driver step; if it fails, CMDService
            // throws and the driver is not added.
            await CMDService.ExecuteAsync(cmd1);

            string driverPath = Path.Combine(Environment.CurrentDirectory, @"driver\TelveriaUSBDevice\TelveriaUSBsDriver.inf");
            // The product name decides the pnputil syntax: "Windows 10 Pro" contains "10" and uses
            // /add-driver, while other names use the -i -a form.
            string cmd2 = GetWindowsVersion().Contains("10") ?
                        "pnputil /add-driver \"" + driverPath + "\"" :
                        "pnputil -i -a \"" + driverPath + "\"";
            await CMDService.ExecuteAsync(cmd2);
        }

        public static Task<bool> CheckStateAsync(string vId, string pId)
        {
         return   Task.Run(() =>
            {
                // Marks the pool thread as foreground, so the process will not exit while the WMI
                // query is running; it is set back to background when the query ends.
                Thread.CurrentThread.IsBackground = false;
                try
                {
                    PnPEntity pnP = GetPnPEntity(vId, pId);
                    // True only when a matching device exists and WMI reports its Status as "OK".
                    return pnP != null && pnP.Status == "OK";
                }
                finally
                {
                    Thread.CurrentThread.IsBackground = true;
                }
            });
        }
        public static string GetWindowsVersion()
        {
            return Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion").GetValue("ProductName") as string;
        }
        private static PnPEntity GetPnPEntity(string vId, string pId)
        {
            // Removes "0x" and escapes backslashes and single quotes for the WQL string literal:
            // vId "0x1234" with pId "ABCD" becomes LIKE '%VID_1234&PID_ABCD%'.
            string vIdStr = vId.Replace("0x", "").Replace("\\", "\\\\").Replace("'", "\\'");
            string pIdStr = pId.Replace("0x", "").Replace("\\", "\\\\").Replace("'", "\\'");
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE DeviceID LIKE '%VID_" + vIdStr + "&PID_" + pIdStr + "%'"))
            {
                using (ManagementObjectCollection collection = searcher.Get())
                {
                    foreach (ManagementObject device in collection)
                    {
                        string deviceId = device["PNPDeviceID"] as string;
                        string name = device["Name"] as string;
                        string desc = device["Description"] as string;
                        string service = device["Service"] as string;
                        string status = device["Status"] as string;
                        Guid classGUID;
                        Guid.TryParse(device["ClassGuid"] as string, out classGUID);
                        // Only the first matching device is returned, even if several share the
                        // IDs. ClassGUID stays Guid.Empty when the value is missing or does not
                        // parse.
                        return new PnPEntity(deviceId, name, desc, service, status, vId, pId, classGUID);
                    }
                   

                }
            }
            return null;
        }
    }

    /// <summary>
    /// Immutable snapshot of one device's WMI fields. VId and PId keep the caller's strings as
    /// given, "0x" included.
    /// </summary>
    public class PnPEntity
    {
         
        public string DeviceId { get; }
        public string Name { get; }
        public string Description { get; }
        public string Service { get; }
        public string Status { get; }
        public string VId { get; }
        public string PId { get; }
        public Guid ClassGUID { get; }
        public PnPEntity( string deviceId, string name, string description, string service, string status, string vId, string pId, Guid classGUID)
        { 
            this.DeviceId = deviceId;
            this.Name = name;
            this.Description = description;
            this.Service = service;
            this.Status = status;
            this.VId = vId;
            this.PId = pId;
            this.ClassGUID = classGUID;
        }
        
    }
}
