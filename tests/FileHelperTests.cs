/*
 * Exercises FileHelper's file routines on real files: naming, creating, listing, deleting,
 * attribute clearing, logging, image detection and hex reading. xUnit builds a new instance for
 * each test, so every test gets its own new temporary folder, which Dispose removes with all its
 * contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Bots.TestBench.Util.IO;
using Xunit;

namespace Bots.TestBench.Util.Tests
{
    /// <summary>
    /// FileHelper 的文件操作测试，每个测试使用自己的临时目录
    /// </summary>
    public class FileHelperTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "FileHelperTests-" + Guid.NewGuid().ToString("N"));

        public FileHelperTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string PathOf(params string[] parts)
        {
            return Path.Combine(new[] { dir }.Concat(parts).ToArray());
        }

        /// <summary>
        /// The compiler fills line with the caller's line number, so calling this on the same line
        /// as another call records that call's line.
        /// </summary>
        private static int LineHere([CallerLineNumber] int line = 0)
        {
            return line;
        }

        [Fact]
        public void ToValidFileNameReplacesEachInvalidCharWithDash()
        {
            // The slash and the NUL character are both invalid in file names, so each becomes its
            // own dash and the other characters are kept.
            Assert.Equal("a-b-c.txt", FileHelper.ToValidFileName("a/b\0c.txt"));
        }

        [Fact]
        public void CreateFileWritesLinesAndLeavesAnExistingFileUntouched()
        {
            string file = PathOf("a.txt");
            FileHelper.CreateFile(file, new List<string> { "first", "second" });
            // The second call targets an existing file and is expected to change nothing; reading
            // a missing file is expected to give null rather than throw.
            FileHelper.CreateFile(file, new List<string> { "other" });

            Assert.Equal(new[] { "first", "second" }, FileHelper.GetTxtFileContent(file));
            Assert.Null(FileHelper.GetTxtFileContent(PathOf("missing.txt")));
        }

        [Fact]
        public void GetFilesRecursesByPatternWithSubfoldersFirst()
        {
            Directory.CreateDirectory(PathOf("sub", "deep"));
            File.WriteAllText(PathOf("top.txt"), "");
            File.WriteAllText(PathOf("top.log"), "");
            File.WriteAllText(PathOf("sub", "mid.txt"), "");
            File.WriteAllText(PathOf("sub", "deep", "low.txt"), "");

            // The expected order puts the deepest folder's match first and the top folder's last;
            // top.log is excluded by the pattern, and a missing folder gives null.
            Assert.Equal(new[] { PathOf("sub", "deep", "low.txt"), PathOf("sub", "mid.txt"), PathOf("top.txt") },
                FileHelper.GetFiles(dir, "*.txt"));
            Assert.Null(FileHelper.GetFiles(PathOf("missing"), "*.txt"));
        }

        [Fact]
        public void DeleteHelpersRemoveTheNamedOrAllFiles()
        {
            foreach (string name in new[] { "a", "b", "c", "d" })
                File.WriteAllText(PathOf(name), "");

            FileHelper.DeleteFile(PathOf("a"));
            // b is named by its full path and is deleted, while the bare name c leaves that file
            // in place.
            FileHelper.DeleteSomeFiles(dir, new List<string> { PathOf("b"), "c" });
            Assert.Equal(new[] { PathOf("c"), PathOf("d") }, Directory.GetFiles(dir).OrderBy(f => f));

            FileHelper.DeleteAllFile(dir);
            Assert.Empty(Directory.GetFiles(dir));
        }

        [Fact]
        public void RemoveFileReadOnlyClearsTheFlag()
        {
            string file = PathOf("ro.txt");
            File.WriteAllText(file, "");
            File.SetAttributes(file, FileAttributes.ReadOnly);

            Assert.True(FileHelper.RemoveFileReadOnly(file));
            Assert.False(File.GetAttributes(file).HasFlag(FileAttributes.ReadOnly));
            Assert.False(FileHelper.RemoveFileReadOnly(PathOf("missing.txt")));
        }

        [Fact]
        public void SaveTxtFileWritesOneLineACallWithTheCaller()
        {
            string file = PathOf("log.txt");
            // LineHere shares this line with the call, so its number is the line the log entry
            // should name; the second call shows that each call appends one line.
            FileHelper.SaveTxtFile("line one\r\nline two\n", file); int line = LineHere();
            FileHelper.SaveTxtFile("again", file);

            string[] lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            // Both line breaks of the message are stripped, which is why the two parts run
            // together and the file holds only two lines.
            Assert.Contains("  --->   line oneline two ^ 方法名  --->   " + nameof(SaveTxtFileWritesOneLineACallWithTheCaller)
                + " ^ 行号  --->   " + line + " ^ 文件路径  --->   ", lines[0]);
            Assert.Contains("FileHelperTests.cs", lines[0]);
        }

        [Fact]
        public void SaveTxtFileDefaultsToTheLogsFolderOfTheBaseDirectory()
        {
            // The folder is created and any old file deleted first, so text found afterwards can
            // only come from this call writing to the default path.
            string logs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            Directory.CreateDirectory(logs);
            string file = Path.Combine(logs, "指令接收日志.txt");
            File.Delete(file);

            FileHelper.SaveTxtFile("default log");

            Assert.Contains("  --->   default log ^ 方法名", File.ReadAllText(file));
        }

        [Theory]
        [InlineData(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, true)]
        [InlineData(new byte[] { 0xFF, 0xD8, 0xFF }, true)]
        [InlineData(new byte[] { 0x47, 0x49, 0x46, 0x38 }, true)]
        [InlineData(new byte[] { 0x42, 0x4D }, true)]
        [InlineData(new byte[] { 0x74, 0x65, 0x78, 0x74 }, false)]
        public void IsImageChecksTheFirstTwoBytes(byte[] header, bool image)
        {
            string file = PathOf("file");
            File.WriteAllBytes(file, header);

            // Each row pairs a header with the expected answer; a missing file must give false
            // rather than throw.
            Assert.Equal(image, FileHelper.IsImage(file));
            Assert.False(FileHelper.IsImage(PathOf("missing.png")));
        }

        [Fact]
        public void ReadAllTextTakesHexRecordDataUpToTheEndRecord()
        {
            string hex = PathOf("image.hex");
            File.WriteAllLines(hex, new[]
            {
                ":020000040800F2",
                ":10000000000102030405060708090A0B0C0D0E0F78",
                ":10001000101112131415161718191A1B1C1D1E1F68",
                ":040020002021222356",
                ":00000001FF",
                ":10002000202122232425262728292A2B2C2D2E2F58",
            });
            // Intel HEX input: the type 04 address record and everything after the type 01 end
            // record are skipped, and the data bytes of the three data records are joined as hex
            // text, 16 + 16 + 4 = 36 bytes or 72 characters.
            Assert.Equal("000102030405060708090A0B0C0D0E0F101112131415161718191A1B1C1D1E1F20212223", FileHelper.ReadAllText(hex));

            File.WriteAllText(PathOf("image.BIN"), "raw");
            File.WriteAllText(PathOf("notes.txt"), "text");
            // The upper-case .BIN file and the .txt file come back as raw text; a missing .hex
            // file gives an empty string.
            Assert.Equal("raw", FileHelper.ReadAllText(PathOf("image.BIN")));
            Assert.Equal("text", FileHelper.ReadAllText(PathOf("notes.txt")));
            Assert.Equal(string.Empty, FileHelper.ReadAllText(PathOf("missing.hex")));
        }
    }
}
