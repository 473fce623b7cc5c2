using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Bots.TestBench.Util.IO.Tar
{
    /// <summary>
    /// Tar处理过程中出现错误时抛出的异常
    /// </summary>
    [Serializable]
    public class TarException : Exception
    {
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="information">序列化信息</param>
        /// <param name="context">流上下文的解析</param>
        protected TarException(SerializationInfo information, StreamingContext context)
            : base(information, context)
        {
        }
        /// <summary>
        /// 初始化异常实例
        /// </summary>
        public TarException() : base() { }

        /// <summary>
        /// 初始化异常实例
        /// </summary>
        /// <param name="message">异常信息</param>
        public TarException(string message) : base(message) { }

        /// <summary>
        /// 初始化异常实例
        /// </summary>
        /// <param name="message">异常信息</param>
        /// <param name="exception">异常</param>
        public TarException(string message, Exception exception) : base(message, exception) { }
    }
}
