/*
 * Inherits every group 2 command from v1_2.Group2ImplV1_2 unchanged.
 */
using RENVATEC.Aurora.Core.Entity;

namespace RENVATEC.Aurora.Core.Protocol.v1_3
{
    internal class Group2ImplV1_3 :v1_2.Group2ImplV1_2
    {
         
    }
}
