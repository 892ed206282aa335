/*
 * Mirrors a bound list for undoable editing. current maps each index to the item there, and every
 * item entering or leaving is passed to the graph manipulator. Begin pushes a snapshot onto
 * baselines, and Commit and Rollback pop one. When the stack empties, the list as it stands
 * becomes the new bottom snapshot. During Rollback the TrackListChanges handler is swapped for
 * CopyListChanges, so the base class's undo operations update the mirror and graph without being
 * recorded. HasChanges compares the top snapshot with the list by reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CalvaVo.FieldSoftware
{
	public partial class ListChangeTracker : ChangeStackTracker
	{
		/// <summary>
		/// Top entry is the list as it stood at the latest Begin, or at construction.
		/// </summary>
		private Stack<SortedList> baselines;
		/// <summary>
		/// List events only carry an index, so this mirror tells which object sat at a position
		/// before it was deleted or replaced.
		/// </summary>
		private SortedList current;
		private IGraphManipulator graphManipulator;

		public ListChangeTracker(IBindingList list, IGraphManipulator graphManipulator)
			: base(list)
		{
			this.graphManipulator = graphManipulator;
			baselines = new Stack<SortedList>();
			current = new SortedList();

			for(int i = 0; i < list.Count; i++)
			{
				object item = list[i];
				current.Add(i, item);
				graphManipulator.Append(item);
			}

			// Subscribing after seeding and marking the baseline keeps the initial load out of the
			// tracked changes.
			MarkBaseline(list);

			list.ListChanged += TrackListChanges;
		}

		private void Clear()
		{
			foreach(var index in current.Keys)
			{
				graphManipulator.Remove(current[index]);
			}
			current.Clear();
		}

		private void CopyListChanges(object sender, ListChangedEventArgs e)
		{
			var list = RootObject as IBindingList;
			switch(e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					Insert(e.NewIndex, list[e.NewIndex]);
					return;
				case ListChangedType.ItemDeleted:
					RemoveAt(e.NewIndex);
					return;
				// Only a different object at the index touches the graph; a property edit on the
				// same instance is ignored here.
				case ListChangedType.ItemChanged:
					object altered = list[e.NewIndex];
					object backedUp = current[e.NewIndex];
					if(!ReferenceEquals(backedUp, altered))
						ReplaceAt(e.NewIndex);
					return;
				case ListChangedType.Reset:
					// Only a reset to an empty list clears the mirror; other resets leave it as
					// is.
					if(list.Count == 0)
						Clear();
					return;
			}
		}

		/// <summary>
		/// Adds the item to the graph and stores it at newIndex, overwriting any entry already
		/// under that key.
		/// </summary>
		private void Insert(int newIndex, object added)
		{
			graphManipulator.Append(added);
			if(current.Contains(newIndex))
				current[newIndex] = added;
			else
				current.Add(newIndex, added);
		}

		private void MarkBaseline(IBindingList bindingList)
		{
			var currentCopy = new SortedList();
			for(int i = 0; i < bindingList.Count; i++)
			{
				currentCopy.Add(i, bindingList[i]);
			}

			baselines.Push(currentCopy);
		}

		private void PushInsertOnToStack(int newIndex, object obj)
		{
			// Pushes an undo step that reinserts obj at newIndex in the root list.
			Stack.Push<object>(item => ((IList)(RootObject as IBindingList)).Insert(newIndex, item), obj);
		}

		private void RemoveAt(int newIndex)
		{
			if(current.Contains(newIndex))
			{
				graphManipulator.Remove(current[newIndex]);
				current.Remove(newIndex);
				// Shifts later keys down by one, e.g. keys 0,1,2 removing 1: key 1 is dropped, 2
				// moves to 1, and the loop stops at 3.
				while(current.ContainsKey(++newIndex))
				{
					current.Add(newIndex - 1, current[newIndex]);
					current.Remove(newIndex);
				}
			}
		}

		private void ReplaceAt(int newIndex)
		{
			var list = RootObject as IBindingList;
			var replacement = list[newIndex];
			graphManipulator.Remove(current[newIndex]);
			graphManipulator.Append(replacement);
			current[newIndex] = replacement;
		}

		public override void Begin()
		{
			if(Disposed)
				throw new ObjectDisposedException(nameof(ListChangeTracker), $"Cannot call {(nameof(Begin))} when the {(nameof(ListChangeTracker))} is Disposed.");
			base.Begin();
			// The snapshot is taken after base.Begin so it matches the state this transaction
			// starts from.
			MarkBaseline(RootObject as IBindingList);
		}

		public override void Commit()
		{
			if(Disposed)
				throw new ObjectDisposedException(nameof(ListChangeTracker), $"Cannot call {(nameof(Commit))} when the {(nameof(ListChangeTracker))} is Disposed.");
			base.Commit();
			baselines.Pop();
			// Keeps at least one baseline, so HasChanges and later Rollbacks always have one to
			// read.
			if(baselines.Count == 0)
				MarkBaseline(RootObject as IBindingList);
		}

		protected override void Dispose(bool disposing)
		{
			if(!Disposed)
			{
				if(disposing)
				{
					if(RootObject != null)
					{
						var list = (RootObject as IBindingList);
						// Both handlers are removed; removing a handler that is not attached has
						// no effect.
						list.ListChanged -= CopyListChanges;
						list.ListChanged -= TrackListChanges;
					}
					baselines = null;
				}
			}
			base.Dispose(disposing);
		}

		public override void Rollback()
		{
			if(Disposed)
				throw new ObjectDisposedException(nameof(ListChangeTracker), $"Cannot call {(nameof(Rollback))} when the {(nameof(ListChangeTracker))} is Disposed.");
			var list = (RootObject as IBindingList);
			// Swapped so edits made by base.Rollback refresh the mirror and graph instead of being
			// tracked as new changes.
			list.ListChanged -= TrackListChanges;
			list.ListChanged += CopyListChanges;
			base.Rollback();
			// The popped snapshot is the index map from the matching Begin, which the rolled-back
			// list should now equal.
			current = baselines.Pop();
			if(baselines.Count == 0)
				MarkBaseline(list);
			list.ListChanged -= CopyListChanges;
			list.ListChanged += TrackListChanges;
		}

		public override bool HasChanges()
		{
			if(Disposed)
				throw new ObjectDisposedException(nameof(ListChangeTracker), $"Cannot call {(nameof(HasChanges))} when the {(nameof(ListChangeTracker))} is Disposed.");
			var baseline = baselines.Peek();
			var list = (RootObject as IBindingList);
			bool changed;
			// Reference check per index, e.g. baseline [a,b] and list [a,c] is a change, but
			// editing a in place is not.
			if(baseline.Count != list.Count)
				changed = true;
			else
			{
				changed = false;
				var length = baseline.Count;
				for(int i = 0; !changed && i < length; i++)
					changed = !ReferenceEquals(baseline[i], list[i]);
			}

			return changed;
		}
	}
}
