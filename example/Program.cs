/*
 * Console entry point that walks one device check: it prints the USB-port-to-COM map, asks whether
 * the device with the given VID and PID is connected, and runs driver setup only when it is not,
 * returning 0 in both cases.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bots.TestBench.Util.USBInstall;

namespace Bots.TestBench.Util.Example
{
    /// <summary>
    /// 测试台的用法示例：列出USB端口与COM口的对应，检查指定VID、PID的设备，未连接时安装驱动
    /// </summary>
    public class Program
    {
        public static async Task<int> Main(string[] args)
        {
            // Any argument count other than two prints usage and exits with code 1 before any USB
            // query is made.
            if (args.Length != 2)
            {
                Console.WriteLine("usage: Bots.TestBench.Util.Example VID PID   (e.g. 0x1A86 0x7523)");
                return 1;
            }

            Dictionary<string, string> ports = USBHelper.GatherUsbInformation();
            if (ports == null)
            {
                Console.WriteLine("USB information unavailable");
            }
            else
            {
                foreach (KeyValuePair<string, string> port in ports)
                {
                    Console.WriteLine(port.Key + " -> " + port.Value);
                }
            }

            bool connected = await USBInstallHelper.CheckStateAsync(args[0], args[1]);
            Console.WriteLine("Device " + args[0] + "/" + args[1] + (connected ? " connected" : " not connected"));
            if (!connected)
            {
                Console.WriteLine("Windows version: " + USBInstallHelper.GetWindowsVersion());
                // SetupAsync reads its driver files relative to the working directory, which is
                // why that directory is printed next.
                await USBInstallHelper.SetupAsync();
                Console.WriteLine("USB driver installed from " + Environment.CurrentDirectory);
            }
            return 0;
        }
    }
}
