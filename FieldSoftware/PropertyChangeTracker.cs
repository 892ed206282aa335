/*
 * Records snapshots of an object's readable and writable properties and reports which values
 * differ from the latest snapshot. The constructor takes the first snapshot and subscribes to
 * PropertyChanged, whose handler copies each new value into current and keeps the graph
 * manipulator in step. Begin pushes a snapshot, Commit pops one, and Rollback pops one and writes
 * its values back, so the calls nest like transactions. When a pop empties the stack, a fresh
 * snapshot of the present values replaces it. After Dispose the collections are null, and Begin,
 * Commit, Rollback, GetChanges and HasChanges throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;

namespace CalvaVo.FieldSoftware
{
    /// <summary>Tracks property changes of an object against nested baselines.</summary>
    public class PropertyChangeTracker : ITracker, IDisposable
    {
        IGraphManipulator graphManipulator;
        IDictionary<String, IPropertyAccessor> accessors;
        /// <summary>
        /// Each entry maps property names to the values they had at construction or at a Begin. The
        /// top entry is the reference for change checks, and the stack is never left empty.
        /// </summary>
        Stack<Dictionary<String, Object>> baselines;
        /// <summary>
        /// The latest known value of each tracked property, kept up to date by the PropertyChanged
        /// handler.
        /// </summary>
        Dictionary<String, Object> current;
        Boolean isRollingback = false;

        /// <summary>Initializes a new instance of the PropertyChangeTracker class.</summary>
        /// <param name="toTrack">The object whose properties are tracked.</param>
        public PropertyChangeTracker(INotifyPropertyChanged toTrack)
            : this(toTrack, new NullGraphTracker())
        {
        }

        /// <summary>Initializes a new instance of the PropertyChangeTracker class.</summary>
        /// <param name="toTrack">The object whose properties are tracked.</param>
        public PropertyChangeTracker(INotifyPropertyChanged toTrack, IGraphManipulator graphManipulator)
        {
            this.RootObject = toTrack;
            this.graphManipulator = graphManipulator;
            this.baselines = new Stack<Dictionary<String, Object>>();
            this.current = new Dictionary<String, Object>();
            // Only properties that can be both read and written and lack IgnoreChangesAttribute
            // are tracked, because Rollback must set them back.
            this.accessors =
                PropertyAccessorFactory.Instance.RequestAccessorsFor(
                    toTrack.GetType(),
                    item => !item.Info.GetCustomAttributes(typeof(IgnoreChangesAttribute), true).Any() && item.Info.CanRead && item.Info.CanWrite)
                .ToDictionary(item => item.Name, item => item);
            Dictionary<String, Object> baseline = new Dictionary<string, object>();
            ApplyToProperties((propAccessor, value) => {
                // Values of properties marked with ReferenceOnlyAttribute are stored but not
                // appended to the graph manipulator.
                if (!propAccessor.Info.GetCustomAttributes(typeof(ReferenceOnlyAttribute), true).Any())
                {
                    graphManipulator.Append(value);
                }
                this.current[propAccessor.Name] = value;
                baseline[propAccessor.Name] = value;
            });
            this.baselines.Push(baseline);
            toTrack.PropertyChanged += OnRootObjectPropertyChanged;
        }

        /// <summary>ApplyToProperties.</summary>
        private void ApplyToProperties(Action<IPropertyAccessor, object> action)
        {
            foreach (var kvp in this.accessors)
            {
                action.Invoke(kvp.Value, kvp.Value.Get(this.RootObject));
            }
        }

        private Boolean EnsureDisposed()
        {
            // True once Dispose has nulled the collections. In that case the handler also detaches
            // itself, which covers the Dispose(false) path that does not unsubscribe.
            Boolean disposed = this.accessors == null || this.baselines == null || this.current == null;
            if (disposed)
            {
                INotifyPropertyChanged notifyPropertyChanged = this.RootObject as INotifyPropertyChanged;
                if (notifyPropertyChanged != null)
                {
                    notifyPropertyChanged.PropertyChanged -= OnRootObjectPropertyChanged;
                }
            }
            return disposed;
        }

        /// <summary>GetChanges.</summary>
        /// <returns>The current list of accessors whose values differ from the baselines.</returns>
        public IEnumerable<KeyValuePair<String, Object>> GetChanges()
        {
            if (this.Disposed)
            {
                throw new ObjectDisposedException("ExpressionPropertyChangeTracker", "Cannot call GetChanges when the PropertyChangeTracker is Disposed.");
            }
            // The result is lazy: the filter runs when the result is enumerated, against the top
            // snapshot at that moment. For example, with a baseline Name of "a", setting "b"
            // yields (Name, "b"), and setting "a" again yields nothing.
            return this.current.Where(this.HasBaselinePropertyChanged);
        }

        private Boolean HasBaselinePropertyChanged(KeyValuePair<String, Object> pair)
        {
            // Uses Object.Equals, so a reference-type value counts as unchanged only if it is
            // equal by its own Equals, which by default means the same instance.
            return !Object.Equals(pair.Value, this.baselines.Peek()[pair.Key]);
        }

        private void MarkNewBaseline()
        {
            Dictionary<String, Object> baseline = new Dictionary<String, Object>();
            this.ApplyToProperties((propAccessor, value) =>
            {
                baseline[propAccessor.Name] = value;
            });
            this.baselines.Push(baseline);
        }

        /// <summary>OnRootObjectPropertyChanged.</summary>
        private void OnRootObjectPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Events raised while Rollback writes values back are ignored, because Rollback has
            // already made the popped snapshot current.
            if (this.EnsureDisposed() || this.isRollingback)
            {
                return;
            }
            // Changes to untracked or ignored properties are dropped.
            if (this.accessors.ContainsKey(e.PropertyName))
            {
                IPropertyAccessor accessor = this.accessors[e.PropertyName];
                this.SetCurrent(accessor);
            }
        }

        private void SetCurrent(IPropertyAccessor accessor)
        {
            Boolean append = !accessor.Info.GetCustomAttributes(typeof(ReferenceOnlyAttribute), true).Any();
            // For values of INotifyPropertyChanged or IBindingList type, the old value is removed
            // from the graph before the new value is read and appended.
            if (append && (typeof(INotifyPropertyChanged).IsAssignableFrom(accessor.PropertyType) || typeof(IBindingList).IsAssignableFrom(accessor.PropertyType)))
            {
                graphManipulator.Remove(this.current[accessor.Name]);
            }
            Object value = accessor.Get(this.RootObject);
            this.current[accessor.Name] = value;
            if (append)
            {
                graphManipulator.Append(value);
            }
        }

        /// <summary>Disposed.</summary>
        protected Boolean Disposed { get; private set; }

        /// <summary>Gets the tracked object.</summary>
        public Object RootObject { get; private set; }

        /// <summary>Begin.</summary>
        public void Begin()
        {
            if (this.Disposed)
            {
                throw new ObjectDisposedException("ExpressionPropertyChangeTracker", "Cannot call Begin when the PropertyChangeTracker is Disposed.");
            }
            this.MarkNewBaseline();
        }

       /// <summary>Commit.</summary>
        public void Commit()
        {
            if (this.Disposed)
            {
                throw new ObjectDisposedException("ExpressionPropertyChangeTracker", "Cannot call Commit when the PropertyChangeTracker is Disposed.");
            }
            // Dropping the top snapshot folds the changes made since the matching Begin into the
            // outer level, so they now show against the older snapshot.
            this.baselines.Pop();
             if (this.baselines.Count == 0)
            {
                this.MarkNewBaseline();
            }
        }

        /// <summary>Dispose.</summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!this.Disposed)
            {
                if (disposing && this.RootObject != null)
                {
                    (this.RootObject as INotifyPropertyChanged).PropertyChanged -= this.OnRootObjectPropertyChanged;
                }
                this.accessors = null;
                this.baselines = null;
                this.current = null;
            }
            this.Disposed = true;
        }

        /// <summary>Rollback.</summary>
        public void Rollback()
        {
            if (this.Disposed)
            {
                throw new ObjectDisposedException("ExpressionPropertyChangeTracker", "Cannot call Rollback when the PropertyChangeTracker is Disposed.");
            }
            this.isRollingback = true;
            // The popped snapshot becomes current, and every tracked property is set from it.
            this.current = this.baselines.Pop();
            foreach (var kvp in this.accessors)
            {
                kvp.Value.Set(this.RootObject, this.current[kvp.Key]);
            }
            // If the last snapshot was popped, a fresh one is taken, so HasChanges then returns
            // false.
            if (this.baselines.Count == 0)
            {
                this.MarkNewBaseline();
            }
            this.isRollingback = false;
        }

        /// <summary>HasChanges.</summary>
        /// <returns>Indicates whether the RootObject has changes.</returns>
        public Boolean HasChanges()
        {
            if (this.Disposed)
            {
                throw new ObjectDisposedException("ExpressionPropertyChangeTracker", "Cannot call HasChanges when the PropertyChangeTracker is Disposed.");
            }
            return this.current.Any(this.HasBaselinePropertyChanged);
        }

        #region IDisposable Members

        /// <summary>Dispose.</summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
