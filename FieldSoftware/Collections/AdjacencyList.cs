/*
 * Stores a directed graph as a map from each vertex to the list of edges leaving it. Edges can
 * only be added between vertices that already exist. Incoming edges are found by scanning every
 * out-list, so removing a vertex or using a predicate walks all edges. A null vertex is always
 * treated as absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvaVo.FieldSoftware.Collections
{
	public class AdjacencyList<TVertex, TEdge> where TEdge : IEdge<TVertex>
	{
		/// <summary>
		/// Keyed by vertex; each list holds the edges whose Source is that key.
		/// </summary>
		Dictionary<TVertex, IList<TEdge>> outEdges;

		public AdjacencyList()
		{
			this.outEdges = new Dictionary<TVertex, IList<TEdge>>();
		}

		public bool AddEdge(TEdge e)
		{
			// Both endpoints must already be present, otherwise nothing is stored and false is
			// returned. Duplicates are not checked, so adding the same edge twice stores it twice.
			bool containsVertex = ContainsVertex(e.Source) && ContainsVertex(e.Target);
			if(containsVertex)        
				outEdges[e.Source].Add(e);
			return containsVertex;
		}

		public bool AddVertex(TVertex v)
		{
			bool added = !ContainsVertex(v);
			if(added)
				outEdges.Add(v, new List<TEdge>());
			return added;
		}

		public bool ContainsEdge(TVertex source, TVertex target)
		{
			// Only the target is compared, so any edge from source to target counts.
			return ContainsVertex(source) && ContainsVertex(target) && outEdges[source].Any(edge => Equals(target, edge.Target));
		}

		public bool ContainsVertex(TVertex v)
		{
			// Dictionary.ContainsKey throws on a null key, so null is answered here first.
			if(Object.ReferenceEquals(v, null))
				return false;
			return outEdges.ContainsKey(v);
		}

		/// <summary>
		/// Returns edges that terminate at the given vertex (non-directional)
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public IEnumerable<TEdge> GetEdges(TVertex item)
		{
			// Returns the stored out-list, i.e. edges whose Source is item; an unknown vertex
			// throws KeyNotFoundException.
			return outEdges[item];
		}

		public TVertex GetVertexOrDefault(object key)
		{
			// Linear scan using item.Equals(key); SingleOrDefault throws if more than one key
			// matches and returns default when none does.
			return outEdges.Keys.SingleOrDefault(item => item.Equals(key));
		}

		public bool RemoveEdge(TEdge e)
		{
			IList<TEdge> edges = null;
			// The list is fetched inside the condition so it is only indexed once the source is
			// known to exist; Remove then drops the first matching occurrence.
			bool removed = ContainsVertex(e.Source) && (edges = outEdges[e.Source]).Contains(e);
			if(removed)
                edges.Remove(e);
			return removed;
		}

		public void RemoveEdges(IEnumerable<TEdge> edges)
		{
			edges.ForEach(edge => RemoveEdge(edge));
		}

		public void RemoveEdges(Func<TEdge, bool> predicate)
		{
			// ToList takes a snapshot first, because Edges lazily walks the same lists that
			// RemoveEdge modifies.
			RemoveEdges(Edges.Where(predicate).ToList());
		}

		/// <summary>
		/// Removes vertex from the graph.  Removes all edges with this as a target as well.
		/// </summary>
		/// <param name="vertex"></param>
		/// <returns></returns>
		public bool RemoveVertex(TVertex vertex)
		{
			var removed = ContainsVertex(vertex);
			if(removed)
			{
				outEdges.Remove(vertex);
				// The vertex's own out-edges went with its key; this pass removes edges from other
				// vertices that point at it.
				this.RemoveEdges(edge => Equals(edge.Target, vertex));
			}
			return removed;
		}

		public bool TryGetVertex(object key, out TVertex vertex)
		{
			vertex = GetVertexOrDefault(key);
			return !ReferenceEquals(vertex, null);
		}

		/// <summary>
		/// Lazy iterator over the live lists; changing the graph while enumerating it throws.
		/// </summary>
		public IEnumerable<TEdge> Edges
		{
			get
			{
				foreach(var pair in outEdges)
				{
					foreach(TEdge edge in pair.Value)
					{
						yield return edge;
					}
				}
			}
		}

		public IEnumerable<TVertex> Vertices
		{
			get { return outEdges.Keys; }
		}
	}
}
