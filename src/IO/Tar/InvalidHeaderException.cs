using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Bots.TestBench.Util.IO.Tar
{
    /// <summary>
    /// 配置文件中校验值与实际计算值不相等时抛出的异常
    /// </summary>
    [Serializable]
    public class InvalidHeaderException : TarException
    {
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="information">序列化信息</param>
        /// <param name="context">流上下文的解析</param>
        protected InvalidHeaderException(SerializationInfo information, StreamingContext context)
            : base(information, context)
        {
        }
        /// <summary>
        /// 初始化异常实例
        /// </summary>
        public InvalidHeaderException() : base() { }

        /// <summary>
        /// 初始化异常实例
        /// </summary>
        /// <param name="message">异常信息</param>
        public InvalidHeaderException(string message) : base(message) { }

        /// <summary>
        /// 初始化异常实例
        /// </summary>
        /// <param name="message">异常信息</param>
        /// <param name="exception">异常</param>
        public InvalidHeaderException(string message, Exception exception) : base(message, exception) { }
    }
}
