/*
 * A user control that shows a time text bound to whatever object is set as DataContext, shows
 * notification text given to SetText, and raises SetTime whenever its button is clicked.
 */
using System;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Shell;
using CalvaVo.FieldSoftware.Shell.View;

namespace CalvaVo.FieldSoftware.View
{
    public partial class TimeVerificationPage : BaseUserControl, ITimeVerificationPage
    {
        public TimeVerificationPage()
        {
            InitializeComponent();
        }

        public object DataContext
        {
            set
            {
                bsDataContext.DataSource = value;
            }
        }

        public void SetText(string text)
        {
            lblNotification.Text = text;
        }

        public event EventHandler SetTime
        {
            // Handlers attach straight to the button's Click, so the sender they receive is the
            // button, not this page.
            add { btnChangeTime.Click += value; }
            remove { btnChangeTime.Click -= value; }
        }
    }
}
