/*
 * Runs one command line through a hidden cmd.exe on a pool thread and returns the text the command
 * printed. A non-zero exit code raises an exception carrying the error output.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;

namespace Bots.TestBench.Util.USBInstall
{
    public static class CMDService
    {
        public static Task<string> ExecuteAsync(string cmd)
        {
           return Task.Run(() =>
           {
                // Appending "& exit" makes the shell quit after the command, so reading output to
                // the end can finish.
                cmd += " & exit";
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = @"C:\Windows\System32\cmd.exe";
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.StartInfo.CreateNoWindow = true;
                    process.Start();
                    process.StandardInput.AutoFlush = true;
                    process.StandardInput.WriteLine(cmd);
                    string output = process.StandardOutput.ReadToEnd();
                    string error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode!=0)
                    {
                        throw new Exception(error);
                    }
                    // The shell echoes the command it receives, so the result starts after that
                    // echo and the two characters that end its line.
                    int cmdIndex = output.IndexOf(cmd);
                    return output.Substring(cmdIndex + cmd.Length+2);
                }
            });
        }
    }
}
