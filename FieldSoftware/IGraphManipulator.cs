/*
 * Adds or removes an object within the graph the implementer manages.
 */
namespace CalvaVo.FieldSoftware
{
    public interface IGraphManipulator
    {
        void Append(object target);
        void Remove(object target);
    }
}
