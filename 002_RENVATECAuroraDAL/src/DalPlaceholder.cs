/*
 * Empty public class with only a parameterless constructor and no members.
 */
namespace RENVATEC.Aurora.DAL
{
    public class DalPlaceholder
    {
        public DalPlaceholder()
        {
        }
    }
}
