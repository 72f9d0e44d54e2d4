/*
 * Inherits every group 3 command from v1.Group3Impl unchanged.
 */
using RENVATEC.Aurora.Core.Entity;


namespace RENVATEC.Aurora.Core.Protocol.v1_1
{
    internal class Group3ImplV1_1 :v1.Group3Impl
    {
       
    }
}
