/*
 * Static helpers for everyday file work: clearing the read-only bit, replacing characters that are
 * not allowed in file names, creating, appending to, listing, reading and deleting files, checking
 * a file's first two bytes, and pulling data fields out of hex record files. The methods share no
 * state and may be called in any order, and each opens and closes its own streams. Several report
 * a missing file or folder through the return value (false, null or an empty string). Others let
 * I/O errors through, except single-file delete failures, which are swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Bots.TestBench.Util.IO
{
    public class FileHelper
    {
        /// <summary>
        /// 移除文件属性Readonly
        /// </summary>
        public static bool RemoveFileReadOnly(string file)
        {
            // Returns false only when the file does not exist; otherwise the attribute is changed
            // on disk and the result is true.
            FileInfo info = new FileInfo(file);
            if (!info.Exists)
                return false;
            // Clears just the ReadOnly bit and keeps every other attribute bit, such as Hidden or
            // Archive, as it was.
            info.Attributes &= ~FileAttributes.ReadOnly;
            return true;
        }
        /// <summary>
        /// 过滤无效的文件名字符串
        /// </summary>
        public static string ToValidFileName(string fileName)
        {
            string strFileName = fileName;
            // 过滤非法字符
            char[] invalidChar = Path.GetInvalidFileNameChars();
            // Each invalid character is swapped one-for-one with '-', so the length never changes:
            // on Windows "a:b?.txt" becomes "a-b-.txt". A null name throws at ToCharArray.
            char[] newChar = strFileName.ToCharArray();

            for (int index = 0; index < newChar.Length; ++index)
            {
                if (Array.IndexOf(invalidChar, newChar[index]) >= 0)
                    newChar[index] = '-';
            }

            // 过滤非法内容
            strFileName = new string(newChar);

            // 返回文件名
            return strFileName;
        }
        /// <summary>
        /// 创建文件
        /// </summary>
        public static void CreateFile(string fileName, List<string> content = null)
        {
            // An existing file is left untouched and is never overwritten; a null or empty list
            // creates an empty file.
            if (!File.Exists(fileName))
            {
                FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                if (content != null && content.Count > 0)
                {
                    StreamWriter sw = new StreamWriter(fs);
                    foreach (string item in content)
                    {
                        sw.WriteLine(item);
                    }
                    // Closing the writer flushes the lines and also closes fs, so the later
                    // fs.Close only matters when no writer was made.
                    sw.Close();
                }
                fs.Close();
            }
        }
        /// <summary>
        /// 保存文本到文件理
        /// </summary>
        public static void SaveTxtFile(string content, string fileName = "", [System.Runtime.CompilerServices.CallerMemberName] string memberName = "", [System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
        {
            // With no file name the entry goes to a Logs folder under the application base
            // directory. FileMode.Append creates a missing file but not a missing folder, so that
            // folder must already exist.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = AppDomain.CurrentDomain.BaseDirectory + @"Logs\指令接收日志.txt";
            }

            FileStream fs = new FileStream(fileName, FileMode.Append, FileAccess.Write);
            // Whitespace-only content still opens the file, creating it if needed, but writes
            // nothing.
            if (!string.IsNullOrWhiteSpace(content))
            {
                StreamWriter sw = new StreamWriter(fs);
                // Each call writes exactly one line: the local time, the content with line breaks
                // removed and ends trimmed, then the caller's member name, line number and source
                // path. The call site fills these in through the CallerMemberName,
                // CallerLineNumber and CallerFilePath attributes.
                sw.Write(DateTime.Now.ToString() + "  --->   " + content.Replace("\r\n", "").Replace("\n", "").Trim());
                sw.Write(" ^ 方法名  --->   " + memberName);
                sw.Write(" ^ 行号  --->   " + sourceLineNumber.ToString());
                sw.Write(" ^ 文件路径  --->   " + sourceFilePath);
                sw.WriteLine("");
                sw.Close();
            }
            fs.Close();

        }
        /// <summary>
        /// 删除目录下的所有文件
        /// </summary>
        public static void DeleteAllFile(string folder)
        {
            // Only files directly in the folder are removed; subfolders and their files stay. A
            // missing folder throws, but a file that cannot be deleted is skipped silently.
            string[] fileNames = Directory.GetFiles(folder);
            foreach (string fileName in fileNames)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        public static void DeleteFile(string fileName)
        {
            // Unlike most methods here, nothing is checked first, so errors such as access denied
            // reach the caller.
            File.Delete(fileName);
        }
        /// <summary>
        /// 删除某些文件
        /// </summary>
        public static void DeleteSomeFiles(string folder, List<string> fileName)
        {
            // Entries are compared by exact, case-sensitive string equality with the paths
            // Directory.GetFiles returns, which join folder and file name. With folder "C:\data",
            // the list must hold "C:\data\a.txt"; a bare "a.txt" never matches.
            string[] filePaths = Directory.GetFiles(folder);
            foreach (string filePath in filePaths)
            {
                foreach (string file in fileName)
                {
                    if (filePath == file)
                    {
                        try
                        {
                            File.Delete(filePath);
                        }
                        catch
                        {
                        }
                        // A match has been handled, so the rest of the name list is not scanned
                        // for this path.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 获取某个目录下的所有文件
        /// </summary>
        /// <param name="searchPattern">搜索模式的所有文件(eg:*.txt)</param>
        public static List<string> GetFiles(string path, String searchPattern)
        {
            // A missing folder gives null, while an existing folder with no matching files gives
            // an empty list, so callers must check for both.
            if (!Directory.Exists(path))
                return null;

            List<string> files = new List<String>();

            DirectoryInfo directory = new DirectoryInfo(path);
            //第一步把所有子目录下的文件递归
            DirectoryInfo[] subDirectorys = directory.GetDirectories();
            if (subDirectorys != null && subDirectorys.Length != 0)
            {
                foreach (var subDirectory in subDirectorys)
                {
                    List<string> fileList = GetFiles(subDirectory.FullName, searchPattern);
                    if (fileList != null && fileList.Count > 0)
                        files.AddRange(fileList);
                }
            }
            //第二部获取当前文件夹下的文件
            FileInfo[] subFiles = directory.GetFiles(searchPattern);
            if (subFiles != null)
            {
                foreach (var subFile in subFiles)
                {
                    files.Add(subFile.FullName);
                }
            }
            return files;
        }
        /// <summary>
        /// 获取文本内容
        /// </summary>
        public static List<string> GetTxtFileContent(string fileName)
        {
            if (!File.Exists(fileName))
                return null;
            // Reads every line into memory. A missing file gives null; an empty file gives an
            // empty list.
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);

            // Encoding.Default is the platform's default encoding; this StreamReader constructor
            // still honours a byte order mark at the start of the file.
            StreamReader sr = new StreamReader(fs, Encoding.Default);
            List<string> content = new List<string>();
            String lineStr = "";
            while ((lineStr = sr.ReadLine()) != null)
            {
                content.Add(lineStr);
            }
            sr.Close();
            fs.Close();
            return content;
        }
        /// <summary>
        /// 判断是否是图片
        /// </summary>
        public static bool IsImage(string fileName)
        {
            bool boolIdentificationCode = false;

            if (File.Exists(fileName))
            {
                try
                {
                    FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read); //创建读取给定字符串路径的文件流
                    byte[] bytePicture = new byte[2];
                    // ReadByte returns -1 past the end of the file, and the cast turns that into
                    // 255. Short files therefore still yield two bytes to compare instead of
                    // throwing.
                    bytePicture[0] = (byte)fileStream.ReadByte(); //返回当前文件中数据流.
                    bytePicture[1] = (byte)fileStream.ReadByte();
                    fileStream.Close();//关闭当前的文件流
                    fileStream.Dispose();//清除当前对象调用的流...类似于GC的C#清理内存垃圾

                    // The file counts as an image only when its first two bytes equal one of four
                    // fixed pairs. Any other pair, an unreadable file or a missing file gives
                    // false.
                    if ((bytePicture[0] == 255 && bytePicture[1] == 216) || (bytePicture[0] == 71 && bytePicture[1] == 73) || (bytePicture[0] == 66 && bytePicture[1] == 77) || (bytePicture[0] == 137 && bytePicture[1] == 80))
                    {
                        boolIdentificationCode = true; //设置标记为TRUE
                    }
                    else
                    {
                        boolIdentificationCode = false; //设置标记为FALSE
                    }
                }
                catch
                {
                    boolIdentificationCode = false;
                }
            }
            else
            {
                boolIdentificationCode = false;
            }
            return boolIdentificationCode; //返回最终的状态
        }
        /// <summary>
        /// 读取bin,hex文件的内容
        /// </summary>
        public static string ReadAllText(string fileName)
        {
            string content = string.Empty;
            if (File.Exists(fileName))
            {
                // The extension check is case-insensitive, so ".HEX" is parsed like ".hex". A
                // missing file returns an empty string.
                string ext = Path.GetExtension(fileName).ToLowerInvariant();
                if (ext == ".bin")
                {
                    // A ".bin" file is read as plain text, the same as any extension other than
                    // ".hex".
                    content = File.ReadAllText(fileName);
                }
                else if (ext == ".hex")
                {
                    using (StreamReader sr = new StreamReader(fileName))
                    {
                        while (true)
                        {
                            string line = sr.ReadLine();

                            // 文件尾
                            if (line == null)
                            {
                                break;
                            }

                            // 解析Hex文件
                            if (line.Substring(0, 1) == ":")
                            {
                                // 00000001 为文件尾
                                if (line.Substring(1, 8) == "00000001")
                                {
                                    break;
                                }
                                else if (line.Substring(7, 2) == "00")
                                {
                                    // Keeps the data between the record header and the checksum:
                                    // ":0300300002337A1E" has length 17, so Substring(9, 6)
                                    // appends "02337A". Data from all records is joined without
                                    // separators.
                                    content += line.Substring(9, line.Length - 11);
                                }
                            }
                        }
                    }
                }
                else
                    content = File.ReadAllText(fileName);
            }

            return content;
        }
    }
}
