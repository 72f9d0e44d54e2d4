/*
 * Groups input sources under one source kind, identified by ISID and ISName. InputSources starts
 * as an empty list.
 */
using RENVATEC.Aurora.Core.Entity;
using System.Collections.Generic;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// UMD 类型信号源显示
    /// </summary>
    public class ISourceKinds
    {
        public byte ISID { get; set; }
        public string ISName { get; set; }

        public List<InputSource> InputSources { get; set; } = new List<InputSource>();
    }
}
