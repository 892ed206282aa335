/*
 * Hands out shared change trackers for objects and counts how many callers hold each object graph.
 * Create finds the graph that already contains the object and raises its count, or starts a new
 * GraphTracker whose graph begins at count 1. Release lowers the count of the graph that contains
 * the tracker; at zero it drops the graph and disposes all of its vertices. The single instance is
 * reached through Instance.
 */
using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware
{
    public class GraphTrackerFactory : ITrackerFactory
    {
        /// <summary>
        /// Keys are tracker graphs and values are their outstanding Create counts; every lookup
        /// scans all the keys in turn.
        /// </summary>
        private Dictionary<AdjacencyList<IGraphTracker, Edge<IGraphTracker>>, int> graphs;
        private static GraphTrackerFactory instance;

        private GraphTrackerFactory()
        {
            this.graphs = new Dictionary<AdjacencyList<IGraphTracker, Edge<IGraphTracker>>, int>();
        }

        public int GetReferenceCount(Object obj)
        {
            // -1 means no registered graph contains the object.
            int refCount = -1;
            foreach (AdjacencyList<IGraphTracker, Edge<IGraphTracker>> key in this.graphs.Keys)
            {
                IGraphTracker item;
                if (key.TryGetVertex(obj, out item))
                {
                    refCount = this.graphs[key];
                    break;
                }
            }
            return refCount;
        }

        public int Count
        {
            get
            {
                return this.graphs.Count;
            }
        }

        public static GraphTrackerFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GraphTrackerFactory();
                }
                return instance;
            }
        }

        public ITracker Create(Object obj)
        {
            ITracker tracker = null;
            
            if (obj == null)
            {
                // A null object gets a fresh NullGraphTracker, which is never registered or
                // counted.
                tracker = new NullGraphTracker();
            }
            else
            {
                foreach (AdjacencyList<IGraphTracker, Edge<IGraphTracker>> graph in this.graphs.Keys)
                {
                    IGraphTracker changeTracker;
                    if (graph.TryGetVertex(obj, out changeTracker))
                    {
                        tracker = changeTracker;
                        ++this.graphs[graph];
                        break;
                    }
                }
                if (tracker == null)
                {
                    GraphTracker newTracker = new GraphTracker(obj);
                    this.graphs.Add(newTracker.Graph, 1);
                    tracker = newTracker;
                }
            }
            return tracker;
        }

        public void Release(ITracker tracker)
        {
            AdjacencyList<IGraphTracker, Edge<IGraphTracker>> foundGraph = null;
            int? refCount = null;
            foreach (AdjacencyList<IGraphTracker, Edge<IGraphTracker>> graph in this.graphs.Keys)
            {
                IGraphTracker changeTracker;
                // A tracker found in no graph is ignored, and nothing is disposed until the count
                // reaches exactly zero.
                if (graph.TryGetVertex(tracker, out changeTracker))
                {
                    foundGraph = graph;
                    refCount = --this.graphs[graph];
                    break;
                }
            }
            if (foundGraph != null && refCount == 0)
            {
                this.graphs.Remove(foundGraph);
                foundGraph.Vertices.ForEach(item => item.SafeDispose());
            }
        }
    }
}
