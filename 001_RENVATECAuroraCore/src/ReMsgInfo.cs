/*
 * Result holder with a payload, an error message and code, and a flag.
 */
namespace RENVATEC.Aurora.Core
{
    public class ReMsgInfo
    {
        public object Data { get; set; }
        public string ErrorMsg { get; set; }
        public int ErrorCode { get; set; }
        public bool Sign { get; set; }
    }
}
