namespace CalvaVo.FieldSoftware.Collections
{
    /// <summary>
    /// Directed edge from Source to Target, as AdjacencyList stores them.
    /// </summary>
    public class Edge<TVertex> : IEdge<TVertex>
    {
        public Edge(TVertex source, TVertex target)
        {
            Source = source;
            Target = target;
        }

        public TVertex Source { get; private set; }

        public TVertex Target { get; private set; }
    }
}
