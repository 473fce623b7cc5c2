/*
 * Queries USB devices through WMI and checks the port map and the connection state reported for
 * given VID and PID pairs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bots.TestBench.Util.USBInstall;
using Xunit;

namespace Bots.TestBench.Util.Tests
{
    /// <summary>
    /// 通过WMI查询USB设备的测试（运行于设备表替身之上）
    /// </summary>
    public class USBTests
    {
        [Fact]
        public void GatherUsbInformationMapsUsbPortsToComPorts()
        {
            // Keys are hub port locations and values are COM port names; Assert.Equal compares the
            // two dictionaries entry by entry.
            Assert.Equal(new Dictionary<string, string>
            {
                { "Port_#0001.Hub_#0001", "COM3" },
                { "Port_#0002.Hub_#0001", "COM5" },
            }, USBHelper.GatherUsbInformation());
        }

        [Theory]
        [InlineData("0x1A86", "0x7523", true)]
        [InlineData("0x0403", "0x6001", false)]
        [InlineData("0x1234", "0x5678", false)]
        public async Task CheckStateAsyncIsTrueOnlyForAPresentDeviceWithStatusOk(string vId, string pId, bool connected)
        {
            Assert.Equal(connected, await USBInstallHelper.CheckStateAsync(vId, pId));
        }
    }
}
