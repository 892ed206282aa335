using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;

namespace CalvaVo.FieldSoftware
{
	public partial class ListChangeTracker
	{
		/// <summary>
		/// Records the command that undoes each change on the stack, then copies the change into
		/// current as CopyListChanges does during a rollback.
		/// </summary>
		private void TrackListChanges(object sender, ListChangedEventArgs e)
		{
			var list = RootObject as IBindingList;
			switch(e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					Stack.Push<int>(index => ((IList)(RootObject as IBindingList)).RemoveAt(index), e.NewIndex);
					break;
				case ListChangedType.ItemDeleted:
					if(current.Contains(e.NewIndex))
						PushInsertOnToStack(e.NewIndex, current[e.NewIndex]);
					break;
				case ListChangedType.ItemChanged:
					if(current.Contains(e.NewIndex) && !ReferenceEquals(current[e.NewIndex], list[e.NewIndex]))
					{
						var index = e.NewIndex;
						Stack.Push<object>(item => ((IList)(RootObject as IBindingList))[index] = item, current[index]);
					}
					break;
				case ListChangedType.Reset:
					// A cleared list is restored by inserting the items back; pushed from the last
					// index down, so the undo inserts them from the first index up.
					if(list.Count == 0)
					{
						foreach(var index in current.Keys.Cast<int>().OrderByDescending(item => item).ToList())
							PushInsertOnToStack(index, current[index]);
					}
					break;
			}
			CopyListChanges(sender, e);
		}
	}
}
