using System;
using System.Windows.Forms;
using System.Drawing;

namespace CalvaVo.FieldSoftware.RouteReading.View
{
    /// <summary>
    /// Defines a watermark textbox for the read device's read value and comment value.
    /// </summary>
    public class WaterMarkTextBox : TextBox
    {
        public WaterMarkTextBox()
        {
            //initialize the prompt.
            this.textPrompt = "Enter Reading";
            // normalColor is only captured when ForeColor is set while the prompt is off. Until
            // then, turning the prompt off restores the default Color value.
            this.promptColor = Color.Gray;
        }

        #region Private Members
        private Color normalColor;
        private Color promptColor;
        private string textPrompt;
        private bool usePrompt;
        #endregion

        #region Public Properties
        /// <summary>
        /// Defines the color of hte watermarked text.
        /// </summary>
        public Color PromptColor
        {
            get
            {
                return promptColor;
            }
            set
            {
                if (promptColor != value)
                {
                    promptColor = value;

                    // This recolours right away only while the prompt is showing. Otherwise the
                    // new colour applies the next time the prompt appears.
                    if (UsePrompt)
                    {
                        this.ForeColor = value;
                    }
                }
            }
        }

        /// <summary>
        /// Defines the text of the watermarked text.
        /// </summary>
        public String TextPrompt
        {
            get
            {
                return textPrompt;
            }
            set
            {
                textPrompt = value;

                // This swaps in the new prompt only if the prompt is currently on screen. An empty
                // prompt never replaces the text.
                if (UsePrompt && !String.IsNullOrEmpty(textPrompt))
                {
                    this.Text = value;
                }
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Indicates whether to use the prompt.
        /// </summary>
        private bool UsePrompt
        {
            get
            {
                return usePrompt;
            }
            set
            {
                usePrompt = value;
                if (usePrompt)
                {
                    // Each switch builds a new Font from the current one. Italic and Regular
                    // replace any other style, such as bold, that the font had.
                    this.Font = new Font(this.Font.Name, this.Font.Size, FontStyle.Italic);
                    this.ForeColor = promptColor;
                }
                else
                {
                    this.Font = new Font(this.Font.Name, this.Font.Size, FontStyle.Regular);
                    this.ForeColor = normalColor;
                }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Overrides the setting of the forecolor so we can set our base invariable.
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                // Prompt colour writes must not overwrite the saved normal colour, or leaving the
                // prompt would keep the text grey.
                if (!UsePrompt)
                {
                    normalColor = value;
                }
                base.ForeColor = value;
            }
        }

        /// <summary>
        ///  Overrides the setting of the text so we can set out
        /// </summary>
        public override string Text
        {
            get
            {
                if (UsePrompt)
                {
                    // Callers never see the prompt as a value. An empty box reads as an empty
                    // string.
                    return String.Empty;
                }
                else
                {
                    return base.Text;
                }
            }
            set
            {
                // Any real text other than the prompt itself turns the prompt off before it is
                // stored.
                if (UsePrompt && !String.IsNullOrEmpty(value) && value != TextPrompt)
                {
                    UsePrompt = false;
                }

                // The prompt is only shown when the box does not have focus, so clearing a focused
                // box leaves it truly empty for typing.
                if (String.IsNullOrEmpty(value) && !this.Focused && !String.IsNullOrEmpty(textPrompt))
                {
                    UsePrompt = true;
                    // This calls back into this setter with the prompt text. The first condition
                    // then fails because the value equals TextPrompt, so the prompt is written
                    // through to base.Text.
                    this.Text = TextPrompt;
                }
                else
                {
                    base.Text = value;
                }
            }
        }

        /// <summary>
        /// Clears the prompt before a paste so the pasted value becomes the real text.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            const int WM_PASTE = 0x0302;
            if (m.Msg == WM_PASTE && UsePrompt)
            {
                UsePrompt = false;
                base.Text = String.Empty;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Overrides the protected onkeypress method to watch for keypress events.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (UsePrompt)
            {
                // Control keys such as backspace are swallowed while the prompt shows, so they
                // cannot edit the prompt text.
                e.Handled = Char.IsControl(e.KeyChar);

                if (!e.Handled)
                {
                    base.OnKeyPress(e);

                    if (!e.Handled)
                    {
                        UsePrompt = false;
                        // The prompt is cleared before the typed character is inserted by the
                        // default handling, so the first key starts fresh text.
                        this.Text = String.Empty;
                    }
                }
            }
            else
            {
                base.OnKeyPress(e);
            }
        }

        /// <summary>
        /// Overrides the onkeyup method to look for key up events.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Text reads as empty when the user deletes everything, so the prompt comes back even
            // while focused. The caret goes after it so the next key press replaces it.
            if (!UsePrompt && string.IsNullOrEmpty(this.Text))
            {
                UsePrompt = true;
                this.Text = TextPrompt;
                this.SelectionStart = TextPrompt.Length;
            }
        }

        /// <summary>
        /// Overrides the OnLosefocus method to look for when the control loses focus.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(System.EventArgs e)
        {
            // The Text check reads the base text through the override, and it only matches the
            // prompt when the prompt is off.
            if (this.TextLength == 0 || this.Text == TextPrompt)
            {
                UsePrompt = true;
                this.Text = TextPrompt;
            }

            base.OnLostFocus(e);
        }

        /// <summary>
        /// Overrides the OnParentChanged to look for when the control's parent is set.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnParentChanged(EventArgs e)
        {
            // Attaching to a parent is the first point where an empty box shows its prompt.
            if (string.IsNullOrEmpty(this.Text))
            {
                UsePrompt = true;
                this.Text = TextPrompt;
            }

            base.OnParentChanged(e);
        }
        #endregion
    }
}
