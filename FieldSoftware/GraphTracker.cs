namespace CalvaVo.FieldSoftware {
    using CalvaVo.FieldSoftware.Collections;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Provides a mechanism for preserving and recovering the state of an instance of class that implements
    /// the <see cref="INotifyPropertyChanged"/> interface.
    /// </summary>
    public class GraphTracker : IGraphTracker, ITracker, IDisposable, IGraphManipulator {
        /// <summary>
        /// The collection of child <see cref="ITracker"/> instances.
        /// </summary>
        private List<ITracker> childTrackers;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphTracker"/> class.
        /// </summary>
        /// <param name="rootObject">The root <see cref="Object"/> being tracked.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="rootObject"/> is null.
        /// </exception>
        public GraphTracker(object rootObject)
            : this(rootObject, new AdjacencyList<IGraphTracker, Edge<IGraphTracker>>()) {
            // The public constructor creates a new graph and adds a NullGraphTracker with an edge
            // into this tracker. The root therefore always has an incoming edge, so a Remove call
            // from another tracker never drops its incoming-edge count to zero and never disposes
            // it.
            var nullTracker = new NullGraphTracker();
            this.Graph.AddVertex(nullTracker);
            this.Graph.AddEdge(new Edge<IGraphTracker>(nullTracker, this));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphTracker"/> class.
        /// </summary>
        /// <param name="rootObject">The root <see cref="Object"/> being tracked.</param>
        /// <param name="graph">The <see cref="AdjacencyList{Tvertex,Tedge}"/> that contains the current <see cref="IGraphTracker"/>.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="rootObject"/> or <paramref name="graph"/> is null.
        /// </exception>
        protected GraphTracker(object rootObject, AdjacencyList<IGraphTracker, Edge<IGraphTracker>> graph) {
            // This constructor is also used by Append, so every tracker reached from one root
            // shares a single graph instance.
            if (rootObject == null) {
                throw new ArgumentNullException("rootObject", "rootObject is null.");
            }

            if (graph == null) {
                throw new ArgumentNullException("graph", "graph is null.");
            }

            this.RootObject = rootObject;
            this.Graph = graph;
            this.childTrackers = new List<ITracker>();
            // Registering as a vertex lets TryGetVertex and GetVertexOrDefault find this tracker
            // by its root object.
            this.Graph.AddVertex(this);

            // An object may implement both interfaces and then gets two child trackers. An object
            // implementing neither gets none, so its change state comes only from its outgoing
            // edges.
            if (rootObject is INotifyPropertyChanged) {
                this.childTrackers.Add(new PropertyChangeTracker(rootObject as INotifyPropertyChanged, this));
            }

            if (rootObject is IBindingList) {
                this.childTrackers.Add(new ListChangeTracker(rootObject as IBindingList, this));
            }
        }

        #region Public properties

        /// <summary>
        /// Gets a value indicating whether this <see cref="GraphTracker"/> instance has been disposed.
        /// </summary>
        /// <value>
        /// <c>True</c> if this <see cref="GraphTracker"/> instance has been disposed; otherwise, false.
        /// </value>
        protected bool Disposed { get; private set; }

        /// <summary>
        /// Gets the graph of <see cref="IGraphTracker"/> nodes.
        /// </summary>
        /// <returns>
        /// The graph of <see cref="IGraphTracker"/> nodes.
        /// </returns>
        public AdjacencyList<IGraphTracker, Edge<IGraphTracker>> Graph { get; private set; }

        /// <summary>
        /// Gets the root <see cref="object"/> being tracked.
        /// </summary>
        /// <value>
        /// The root <see cref="object"/> being tracked.
        /// </value>
        protected object RootObject { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="GraphTracker"/>.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="GraphTracker"/>.</param>
        /// <returns>
        /// True if the specified <see cref="object"/> is equal to the current <see cref="GraphTracker"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object obj) {
            // Equality matches either this tracker or its root object. The graph relies on this to
            // look up and compare trackers by the raw target object, as Remove does with
            // edge.Target. The runtime type must match exactly.
            if (obj != null && (obj.GetType() == this.GetType() || obj.GetType() == this.RootObject.GetType())) {
                return object.ReferenceEquals(this, obj) ||
                    object.ReferenceEquals(this.RootObject, obj);
            } else {
                return false;
            }
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="GraphTracker"/>.
        /// </returns>
        public override int GetHashCode() {
            // The root's hash is used so that a tracker and its root object hash alike, which
            // Equals needs when it reports them as equal.
            return this.RootObject.GetHashCode();
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="GraphTracker"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="GraphTracker"/>.
        /// </returns>
        public override string ToString() {
            return new StringBuilder().
                Append(this.RootObject.GetType().Name).
                Append(" ").
                Append(this.RootObject.GetHashCode()).
                ToString();
        }
        #endregion

        #region Protected Methods

        #region IDisposable and IDisposable related methods
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// <c>True</c> to release both managed and unmanaged resources; <c>False</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing) {
            if (this.Disposed) {
                return;
            }

            // Child trackers are disposed only on an explicit Dispose. The finalizer path only
            // drops references.
            if (disposing) {
                if (this.childTrackers != null) {
                    // Clean up all of the child managed children
                    this.childTrackers.ForEach(item => item.SafeDispose());
                }
            }

            this.Graph = null;
            this.RootObject = null;
            this.childTrackers = null;
            this.Disposed = true;
        }

        #endregion

        #endregion

        #region IGraphTracker members

        /// <summary>
        /// Begins tracking the <see cref="IGraphTracker"/> per the application life-cycle.
        /// </summary>
        /// <param name="started">The list of started <see cref="IGraphTracker"/>.</param>
        public void Begin(IList<IGraphTracker> started) {
            // The started list is the visited set. Because trackers can be shared and edges can
            // form cycles, each tracker runs at most once per traversal.
            if (started.Contains(this)) {
                return;
            }

            started.Add(this);

            // Own child trackers begin before the trackers reached through outgoing edges.
            this.childTrackers.ForEach(item => item.Begin());

            this.Graph.GetEdges(this).ForEach(edge => edge.Target.Begin(started));
        }

        /// <summary>
        /// Commits the pending changes per the application life-cycle.
        /// </summary>
        /// <param name="started">The list of started <see cref="IGraphTracker"/>.</param>
        public void Commit(IList<IGraphTracker> started) {
            if (started.Contains(this)) {
                return;
            }

            started.Add(this);

            this.childTrackers.ForEach(item => item.Commit());

            this.Graph.GetEdges(this).ForEach(edge => edge.Target.Commit(started));
        }

        /// <summary>
        /// Determines whether the current instance or any children have changes pending.
        /// </summary>
        /// <param name="started">The list of started <see cref="IGraphTracker"/>.</param>
        /// <returns>
        /// <c>True</c> if the instance or any children have changes pending; otherwise, <c>False</c>.
        /// </returns>
        public bool HasChanges(IList<IGraphTracker> started) {
            // A tracker already visited reports false, so it is not counted twice; its real answer
            // came from its first visit. Any stops at the first change found, so later vertices
            // may not be visited at all.
            if (started.Contains(this)) {
                return false;
            }

            started.Add(this);

            return this.childTrackers.Any(item => item.HasChanges()) ||
                this.Graph.GetEdges(this).Any(edge => edge.Target.HasChanges(started));
        }

        /// <summary>
        /// Cancels the pending changes, if any, per the application life-cycle.
        /// </summary>
        /// <param name="started">The list of started <see cref="IGraphTracker"/>.</param>
        public void Rollback(IList<IGraphTracker> started) {
            if (started.Contains(this)) {
                return;
            }

            started.Add(this);

            // Rollback runs in the reverse order of Commit: linked trackers first, then own child
            // trackers. ToList copies the edges so the enumeration does not depend on the edge set
            // staying unchanged while targets roll back.
            this.Graph.GetEdges(this).ToList().ForEach(edge => edge.Target.Rollback(started));

            this.childTrackers.ForEach(item => item.Rollback());
        }

        /// <summary>
        /// Appends a managed <see cref="Object"/> instance to the graph.
        /// </summary>
        /// <param name="target">The managed <see cref="Object"/> instance to append to the graph.</param>
        public void Append(object target) {
            IGraphTracker tracker;

            // A target that already has a tracker gets only a new edge, so one shared object keeps
            // one tracker with several incoming edges. A target implementing neither interface is
            // ignored.
            if (this.Graph.TryGetVertex(target, out tracker)) {
                this.Graph.AddEdge(new Edge<IGraphTracker>(this, tracker));
            } else {
                if (target is INotifyPropertyChanged || target is IBindingList) {
                    IGraphTracker item = new GraphTracker(target, this.Graph);

                    this.Graph.AddVertex(item);
                    this.Graph.AddEdge(new Edge<IGraphTracker>(this, item));
                }
            }
        }

        /// <summary>
        /// Removes the specified target from this instance.
        /// </summary>
        /// <param name="target">
        /// The object that will be removed.
        /// </param>
        public void Remove(object target) {
            // Only this tracker's edge to the target is removed. The target's tracker stays in the
            // graph while other edges still point at it.
            this.Graph.RemoveEdges(edge => object.Equals(edge.Source, this) && object.Equals(edge.Target, target));

            if (this.Graph.Edges.Count(edge => object.Equals(edge.Target, target)) == 0) {
                // There is no other reference to an IGraphTracker for this target.
                var tracker = this.Graph.GetVertexOrDefault(target);
                if (tracker != null) {
                    // Before its tracker leaves the graph, each of its outgoing edges is removed
                    // through its own Remove. This releases, in turn, descendants that nothing
                    // else references. ToList is needed because Remove changes the edges.
                    this.Graph.GetEdges(tracker).ToList().ForEach(item => ((IGraphManipulator)tracker).Remove(item.Target));
                }

                this.Graph.RemoveVertex(tracker);
                tracker.SafeDispose();
            }
        }

        #endregion

        #region ITracker members

        /// <summary>
        /// Determines whether this instance has changes.
        /// </summary>
        /// <returns>
        /// <c>True</c> if the instance or any children have changes pending; otherwise, <c>False</c>.
        /// </returns>
        public bool HasChanges() {
            // Each parameterless call starts a new visited list, so separate traversals do not
            // affect each other.
            return this.HasChanges(new List<IGraphTracker>());
        }

        /// <summary>
        /// Begins tracking the <see cref="ITracker"/> per the application life-cycle.
        /// </summary>
        public void Begin() {
            this.Begin(new List<IGraphTracker>());
        }

        /// <summary>
        /// Commits the pending changes per the application life-cycle.
        /// </summary>
        public void Commit() {
            this.Commit(new List<IGraphTracker>());
        }

        /// <summary>
        /// Cancels the pending changes, if any, per the application life-cycle.
        /// </summary>
        public void Rollback() {
            this.Rollback(new List<IGraphTracker>());
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="GraphTracker"/> class.
        /// </summary>
        ~GraphTracker() {
            this.Dispose(false);
        }

        #endregion
    }
}
