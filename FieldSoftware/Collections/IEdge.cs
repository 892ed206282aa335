/*
 * Declares a directed link between a source vertex and a target vertex.
 */
namespace CalvaVo.FieldSoftware.Collections
{
    public interface IEdge<TVertex>
    {
        TVertex Source { get; }
        TVertex Target { get; }
    }
}
