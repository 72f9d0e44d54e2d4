/*
 * Inherits every group 1 command from v1.Group1Impl unchanged.
 */
namespace RENVATEC.Aurora.Core.Protocol.v1_1
{
    internal class Group1ImplV1_1 :v1.Group1Impl
    {
        
    }
}
