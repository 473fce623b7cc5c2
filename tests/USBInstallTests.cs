/*
 * Runs the command helper, the Windows version query and driver setup end to end, with setup
 * pointed at a temporary working directory.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Bots.TestBench.Util.USBInstall;
using Xunit;

namespace Bots.TestBench.Util.Tests
{
    /// <summary>
    /// 命令行、Windows版本与驱动安装测试（运行于cmd.exe、reg、pnputil与注册表的替身之上）
    /// </summary>
    public class USBInstallTests
    {
        [Fact]
        public async Task ExecuteAsyncReturnsTheOutputAndThrowsTheErrorText()
        {
            Assert.Equal("hello", (await CMDService.ExecuteAsync("echo hello")).Trim());

            // A failing command is expected to throw a plain Exception whose message carries the
            // error text, here naming the missing file.
            Exception error = await Assert.ThrowsAsync<Exception>(() => CMDService.ExecuteAsync("reg import \"missing.reg\""));
            Assert.Contains("missing.reg", error.Message);
        }

        [Fact]
        public void GetWindowsVersionReadsTheProductName()
        {
            Assert.Equal("Windows 10 Pro", USBInstallHelper.GetWindowsVersion());
        }

        [Fact]
        public async Task SetupAsyncInstallsTheDriverFromTheWorkingDirectory()
        {
            string previous = Environment.CurrentDirectory;
            string dir = Path.Combine(Path.GetTempPath(), "USBInstallTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "driver", "TelveriaUSBDevice"));
            try
            {
                Environment.CurrentDirectory = dir;
                // With the driver folder present but EVRootCA.reg absent, setup fails and names
                // that file; once the reg file and the inf file exist, it completes.
                Exception missing = await Assert.ThrowsAsync<Exception>(() => USBInstallHelper.SetupAsync());
                Assert.Contains("EVRootCA.reg", missing.Message);

                File.WriteAllText(Path.Combine(dir, "driver", "EVRootCA.reg"), "");
                File.WriteAllText(Path.Combine(dir, "driver", "TelveriaUSBDevice", "TelveriaUSBsDriver.inf"), "");
                await USBInstallHelper.SetupAsync();
            }
            finally
            {
                // CurrentDirectory is process-wide, so it is restored first, before the folder it
                // pointed into is deleted.
                Environment.CurrentDirectory = previous;
                Directory.Delete(dir, true);
            }
        }
    }
}
