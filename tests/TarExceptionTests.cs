/*
 * Checks that InvalidHeaderException derives from TarException and keeps the message and inner
 * exception it is built with.
 */
using System;
using Bots.TestBench.Util.IO.Tar;
using Xunit;

namespace Bots.TestBench.Util.Tests
{
    /// <summary>
    /// Tar异常层次测试
    /// </summary>
    public class TarExceptionTests
    {
        [Fact]
        public void InvalidHeaderExceptionIsCaughtAsTarException()
        {
            Exception inner = new FormatException("checksum");
            // ThrowsAny accepts subclasses, so the exact type is checked separately below.
            TarException caught = Assert.ThrowsAny<TarException>(new Action(() => { throw new InvalidHeaderException("bad header", inner); }));

            Assert.IsType<InvalidHeaderException>(caught);
            Assert.Equal("bad header", caught.Message);
            Assert.Same(inner, caught.InnerException);
        }
    }
}
