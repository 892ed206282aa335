/*
 * Holds a process-wide admin flag. Turning it off takes effect at once, while turning it on shows
 * a password dialog over the main view and sets the flag only if the dialog returns a non-empty
 * value. The dialog's Validate callback encodes the typed text with the stored salt and compares
 * it to the stored password. Services are fetched from the container at the moment admin mode is
 * enabled.
 */
using System;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Properties;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Security
{
    public static class AdminMode
    {
        private static bool enabled;

        public static bool Enabled
        {
            get { return AdminMode.enabled; }
            set
            {
                if (!value)
                {
                    AdminMode.enabled = value;
                    return;
                }

                // Setting true while already enabled does nothing, so there is no second prompt.
                if (AdminMode.enabled != value)
                {
                    var container = Container.Instance;
                    var settings = container.GetInstance<Settings>();
                    var encoder = container.GetInstance<IPasswordEncoder>();
                    var displayer = container.GetInstance<ITextEntryDialogDisplayer>();
                    var view = container.GetInstance<IView>();

                    var valid = displayer.ShowOn((ISynchronizer)view, dialog =>
                    {
                        ((IView)dialog).ChangeCulture(Resources.Culture);
                        dialog.PasswordMaskEnabled = true;
                        dialog.Text = Resources.Enter_Password;
                        dialog.Title = Resources.Password_Required;
                        dialog.Validate = () =>
                        {
                            // The stored password is compared with the encoded input, so it must
                            // be stored already encoded with the same salt and encoder.
                            var result = string.Equals(settings["Password"], encoder.EncodePassword(dialog.Value, settings["PasswordSalt"]));
                            if (!result)
                            {
                                dialog.Feedback = Resources.Password_Invalid;
                                // On a mismatch the entry is cleared and feedback is shown,
                                // leaving the dialog open for another try.
                                dialog.Value = string.Empty;
                            }
                            return result;
                        };
                    });

                    // A null or empty result from the dialog leaves admin mode off.
                    AdminMode.enabled = !string.IsNullOrEmpty(valid);
                }
            }
        }
    }
}
