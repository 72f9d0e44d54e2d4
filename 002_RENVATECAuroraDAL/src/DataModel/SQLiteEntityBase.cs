/*
 * Base entity with an integer id, used to choose between insert and update.
 */
namespace RENVATEC.Aurora.DAL.DataModel
{
    public class SQLiteEntityBase
    {
        public int id
        { get; set; }
    }
}
