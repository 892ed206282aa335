/*
 * Groups undo commands into nested scopes. Begin makes a child stack that pushes itself onto its
 * parent. Commit hands back the parent and leaves the child's commands inside it, while a root
 * stack just clears itself. Rollback executes a stack as a command, which pops and runs its
 * entries newest first.
 */
using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// A stack that is used to track changes to an object graph
    /// </summary>
    public class ChangeStack : Stack<ICommand>, ICommand
    {
        private ChangeStack previous;

        public ChangeStack()
        {
        }

        public ChangeStack(ChangeStack previous) 
        {
            this.previous = previous;
            this.previous.Push(this);
        }

        public ChangeStack Begin()
        {
            return new ChangeStack(this);
        }

        public ChangeStack Commit()
        {
            var next = previous;
            if (next == null)
            {
                Clear();
                next = this;
            }
            return next;
        }

        public void Push<T>(Action<T> action, T argument)
        {
            Push(new ActionCommand<T>(action, argument));
        }

        public ChangeStack Rollback()
        {
            // Pops the parent's top entry, which is this stack only if nothing was pushed onto the
            // parent since Begin.
            var command = previous == null ? this : previous.Pop();
            command.Execute();
            return previous ?? this;
        }

        #region ICommand implementation

        string ICommand.Name
        {
            get { return "Change Stack"; }
        }

        void ICommand.Execute()
        {
            while (Count > 0)
            {
                Pop().Execute();
            }
        }

        #endregion
    }
}
