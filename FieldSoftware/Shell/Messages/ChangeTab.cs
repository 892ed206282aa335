/*
 * A message that carries the name of the tab a tab container should select.
 */
namespace CalvaVo.FieldSoftware.Shell.Messages {
    public class ChangeTab {
        public ChangeTab(string tabName) {
            this.TabName = tabName;
        }

        public string TabName { get; private set; }
    }
}
