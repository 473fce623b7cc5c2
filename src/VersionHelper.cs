using System;
using System.Text.RegularExpressions;

namespace Bots.TestBench.Util
{
    /// <summary>
    /// Splits a version string into prefix, numeric version and suffix. The regex finds the
    /// leftmost run of two to four dot-separated numbers.
    /// </summary>
    public class VersionHelper
    {
        /// <summary>
        /// 解析版本，如果成功，前缀将在字段Prefix中，后缀将在字段Suffix中，
        /// </summary>
        public static VersionEX AnalysisVersion(string versionStr)
        {
            VersionEX hw = new VersionEX();
            Regex reg = new Regex(@"(\d+(\.\d+){1,3})");
            string hwStr = reg.Match(versionStr).Value;
            if (!string.IsNullOrEmpty(hwStr))
            {
                Version ver;
                if (Version.TryParse(hwStr, out ver))
                {
                    hw.Version = ver;
                    int beginIndex = versionStr.IndexOf(hwStr);
                    hw.Prefix = versionStr.Substring(0, beginIndex);
                    hw.Suffix = versionStr.Substring(beginIndex + hwStr.Length);
                }
            }
            // With no match or a failed parse, the result keeps Version 0.0, a null Prefix and an
            // empty Suffix.
            return hw;
        }
    }

    public class VersionEX
    {
        /// <summary>
        /// 版本前缀，例如  V1.2.1  的前缀为  V
        /// </summary>
        public string Prefix { get; set; }
        public Version Version { get; set; } = new Version();
        /// <summary>
        /// 版本后缀，例如  V1.2.1(A)  的后缀为  (A)
        /// </summary>
        public string Suffix { get; set; }  = string.Empty ;
    }
}
