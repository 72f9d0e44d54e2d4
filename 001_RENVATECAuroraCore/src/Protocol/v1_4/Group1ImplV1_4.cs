/*
 * Inherits every group 1 command from v1_3.Group1ImplV1_3 unchanged.
 */
using RENVATEC.Aurora.Core.Entity;

namespace RENVATEC.Aurora.Core.Protocol.v1_4
{
    internal class Group1ImplV1_4 : v1_3.Group1ImplV1_3
    {
          
    }
}
