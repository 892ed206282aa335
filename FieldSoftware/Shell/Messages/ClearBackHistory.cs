using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware.Shell.Presenter;

namespace CalvaVo.FieldSoftware.Shell.Messages
{
    public class ClearBackHistory
    {
        private int? count;
        private string pageName;

        public ClearBackHistory(int count)
        {
            this.count = count;
        }

        public ClearBackHistory(string pageName)
        {
            this.pageName = pageName;
        }
        /// <summary>
        /// Each constructor sets only count or pageName. A count pops at most that many entries and
        /// stops when the stack is empty.
        /// </summary>
        public virtual void Apply(Stack<MenuHostPresenter.HistoryEntry> history)
        {
            if (count.HasValue)
            {
                // pop a given number of menu items off the stack
                for (int i = 0; i < count && history.Count > 0; i++)
                {
                    history.Pop();
                }
            }
            // Pops through and including the nearest matching page. Top C, B, A with "B" leaves A.
            // A page that is absent changes nothing.
            if (!string.IsNullOrEmpty(pageName) && history.Any(item => item.PageName == pageName))
            {
                // pop items off the stack until the specified page is off the stack too
                bool isFound = false;

                while (!isFound && history.Count > 0)
                {
                    isFound = string.Equals(history.Pop().PageName, pageName);
                }
            }
        }
    }
}
