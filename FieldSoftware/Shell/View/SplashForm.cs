/*
 * Startup dialog whose texts, logo and language list bind by property name to a view model passed
 * through DataContext. The language choices are given separately through LanguageDataSource, and
 * choosing one writes it to the model at once. The button and link captions are reloaded from
 * Resources on ChangeCulture. The licence and trademark links only raise events, and Display
 * reports whether the dialog closed with OK.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.View;
using Resources = CalvaVo.FieldSoftware.Shell.Properties.Resources;

namespace CalvaVo.FieldSoftware.Shell.View
{
    /// <summary>
    /// The first window: product title, version and copyright, the language, and the licence and
    /// trademark texts. OK closes it with a positive result.
    /// </summary>
    public class SplashForm : BaseForm, ISplashForm
    {
        /// <summary>
        /// Bindings are made in the constructor against this source; DataContext later supplies the
        /// instance they read.
        /// </summary>
        private readonly BindingSource dataContext = new BindingSource();
        private readonly Label title = new Label();
        private readonly PictureBox logo = new PictureBox();
        private readonly Label version = new Label();
        private readonly Label copyright = new Label();
        private readonly Label disclaimer = new Label();
        private readonly ComboBox language = new ComboBox();
        private readonly Button ok = new Button();
        private readonly Button cancel = new Button();
        private readonly LinkLabel license = new LinkLabel();
        private readonly LinkLabel trademarks = new LinkLabel();

        public SplashForm()
        {
            Text = AssemblyExtensionsTitle();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(420, 260);

            title.Font = new Font(Font.FontFamily, 16F, FontStyle.Bold);
            title.SetBounds(20, 20, 380, 34);
            // Logo and title share one rectangle; each shows according to its own Visible binding.
            logo.SetBounds(20, 20, 380, 34);
            logo.SizeMode = PictureBoxSizeMode.Zoom;
            version.SetBounds(20, 60, 380, 20);
            copyright.SetBounds(20, 82, 380, 20);
            disclaimer.SetBounds(20, 104, 380, 40);
            language.DropDownStyle = ComboBoxStyle.DropDownList;
            language.SetBounds(20, 150, 250, 24);
            // With no display member, each language item shows as its ToString text; SelectedValue
            // is the item's Value property.
            language.DisplayMember = "";
            language.ValueMember = "Value";
            license.SetBounds(20, 190, 180, 20);
            license.Name = "license";
            trademarks.SetBounds(20, 214, 180, 20);
            trademarks.Name = "trademarks";
            ok.SetBounds(240, 220, 75, 26);
            ok.Name = "ok";
            // Both buttons close the modal dialog through their DialogResult; only OK makes
            // Display return true.
            ok.DialogResult = DialogResult.OK;
            cancel.SetBounds(325, 220, 75, 26);
            cancel.Name = "cancel";
            cancel.DialogResult = DialogResult.Cancel;
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { title, logo, version, copyright, disclaimer, language, license, trademarks, ok, cancel });

            title.DataBindings.Add("Text", dataContext, "ProductTitle", true);
            title.DataBindings.Add("Visible", dataContext, "ProductTitleVisible", true);
            logo.DataBindings.Add("Image", dataContext, "ProductLogo", true);
            logo.DataBindings.Add("Visible", dataContext, "ProductLogoVisible", true);
            version.DataBindings.Add("Text", dataContext, "Version", true);
            copyright.DataBindings.Add("Text", dataContext, "Copyright", true);
            disclaimer.DataBindings.Add("Text", dataContext, "Disclaimer", true);
            disclaimer.DataBindings.Add("Visible", dataContext, "DisclaimerVisible", true);
            language.DataBindings.Add("Visible", dataContext, "LanguageVisible", true);
            // The only two-way binding: each selection change writes the chosen Value into
            // Language immediately.
            language.DataBindings.Add("SelectedValue", dataContext, "Language", true, DataSourceUpdateMode.OnPropertyChanged);

            // The event field is read when a link is clicked, so handlers added after construction
            // are called.
            license.LinkClicked += (sender, e) => Raise(ViewLicense);
            trademarks.LinkClicked += (sender, e) => Raise(ViewTrademarks);
            // Captions are filled at construction, so they show before any culture change.
            ApplyTexts();
        }

        public event EventHandler ViewLicense;

        public event EventHandler ViewTrademarks;

        public object DataContext
        {
            set { dataContext.DataSource = value; }
        }

        public object LanguageDataSource
        {
            // Supplies the items whose Value properties the Language binding selects among.
            set { language.DataSource = value; }
        }

        public override void ChangeCulture(CultureInfo culture)
        {
            // Re-reads the four captions from Resources on the form's thread.
            InvokeIfRequired(ApplyTexts);
        }

        public bool Display()
        {
            return ShowDialog() == DialogResult.OK;
        }

        private void ApplyTexts()
        {
            // Only the button and link captions come from Resources; the other texts come from
            // bindings.
            ok.Text = Resources.Ok;
            cancel.Text = Resources.Cancel;
            license.Text = Resources.License_Agreement;
            trademarks.Text = Resources.Trademarks;
        }

        private static string AssemblyExtensionsTitle()
        {
            return System.Reflection.AssemblyExtensions.GetTitle();
        }

        private void Raise(EventHandler handler)
        {
            // With no subscribers nothing happens.
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
