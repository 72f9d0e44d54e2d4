namespace RENVATEC.Aurora.Core
{
    /// <summary>
    /// SDK异常类型
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// 网络错误
        /// </summary>
        NetworkError,
        /// <summary>
        /// 接收数据错误
        /// </summary>
        RecvDataError,
        /// <summary>
        /// 设备返回错误状态
        /// </summary>
        ServerError,
    }

    /// <summary>
    /// 日志类型，决定日志目录与文件名
    /// </summary>
    public enum LogType
    {
        SDK,
        PCClient,
        Tcp,
    }

    /// <summary>
    /// 日志级别
    /// </summary>
    public enum Level
    {
        INFO,
        WARN,
        ERROR,
        FATAL,
    }
}
