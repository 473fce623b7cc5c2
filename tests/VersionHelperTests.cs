/*
 * Checks how AnalysisVersion splits text into a prefix, a version number and a suffix.
 */
using Xunit;

namespace Bots.TestBench.Util.Tests
{
    /// <summary>
    /// 版本字符串解析测试
    /// </summary>
    public class VersionHelperTests
    {
        /// <summary>
        /// Text with no version in it gives a null prefix, version 0.0 and an empty suffix instead
        /// of failing.
        /// </summary>
        [Theory]
        [InlineData("HW V1.0.2-20231201", "HW V", "1.0.2", "-20231201")]
        [InlineData("V1.2.1(A)", "V", "1.2.1", "(A)")]
        [InlineData("no version", null, "0.0", "")]
        public void AnalysisVersionSplitsPrefixVersionAndSuffix(string text, string prefix, string version, string suffix)
        {
            VersionEX result = VersionHelper.AnalysisVersion(text);

            Assert.Equal(prefix, result.Prefix);
            Assert.Equal(version, result.Version.ToString());
            Assert.Equal(suffix, result.Suffix);
        }
    }
}
