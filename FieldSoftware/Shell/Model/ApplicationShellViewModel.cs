/*
 * Holds the shell's title and the text and enabled flag of the left and right soft keys. Each
 * setter passes the new value and its property name to the inherited Set. MenuHostPresenter
 * assigns the view as this model's Synchronizer and binds the model as the shell's DataContext.
 */
namespace CalvaVo.FieldSoftware.Shell.Model
{
    public class ApplicationShellViewModel : SynchronizedBaseEntity
    {
        private string title;
        private string leftText;
        private bool leftEnabled;
        private string rightText;
        private bool rightEnabled;

        /// <summary>
        /// Both soft keys start enabled, while the title and key texts stay null until a page
        /// presenter sets them through the menu host.
        /// </summary>
        public ApplicationShellViewModel()
        {
            leftEnabled = true;
            rightEnabled = true;
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                Set(ref this.title, value, "Title");
            }
        }

        public string LeftText
        {
            get
            {
                return this.leftText;
            }
            set
            {
                Set(ref this.leftText, value, "LeftText");
            }
        }

        public bool LeftEnabled
        {
            get
            {
                return this.leftEnabled;
            }
            set
            {
                Set(ref this.leftEnabled, value, "LeftEnabled");
            }
        }

        public string RightText
        {
            get
            {
                return this.rightText;
            }
            set
            {
                Set(ref this.rightText, value, "RightText");
            }
        }

        public bool RightEnabled
        {
            get
            {
                return this.rightEnabled;
            }
            set
            {
                Set(ref this.rightEnabled, value, "RightEnabled");
            }
        }
    }
}
