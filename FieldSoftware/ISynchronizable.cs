/*
 * Lets an object be given, write-only, the synchronizer it uses.
 */
namespace CalvaVo.FieldSoftware
{
    public interface ISynchronizable
    {
        ISynchronizer Synchronizer { set; }
    }
}
