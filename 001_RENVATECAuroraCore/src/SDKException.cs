/*
 * Exception carrying an ErrorType and an optional remark alongside the message and any inner
 * exception; the remark stays empty unless the four-argument constructor or the setter supplies
 * one.
 */
using System;

namespace RENVATEC.Aurora.Core
{
    class SDKException: Exception
    {
        public string remark { get; set; } = String.Empty;
        public SDKException()
        {

        }
        public ErrorType errorType { get; set; }
        /// <summary>
        /// Leaves remark at its empty default.
        /// </summary>
        public SDKException(ErrorType errorType, String message, Exception e = null) : base(message,e)
        {
            this.errorType = errorType;
        }
        public SDKException(ErrorType errorType, String message, String remark, Exception e = null) : base(message, e)
        {
            this.remark = remark;
            this.errorType = errorType;
        }
    }
}
