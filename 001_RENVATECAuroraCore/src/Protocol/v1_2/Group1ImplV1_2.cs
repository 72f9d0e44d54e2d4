/*
 * Inherits every group 1 command from v1_1.Group1ImplV1_1 unchanged.
 */
using RENVATEC.Aurora.Core.Entity;


namespace RENVATEC.Aurora.Core.Protocol.v1_2
{
    internal class Group1ImplV1_2 :v1_1.Group1ImplV1_1
    {
       
    }
}
