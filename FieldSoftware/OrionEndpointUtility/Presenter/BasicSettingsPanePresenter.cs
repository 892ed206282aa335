/*
 * Mirrors the three settings between the pane and the settings object in both directions. The
 * constructor copies each setting to the view. Every SettingsChanged copies all three back and
 * saves them. Attach places the pane in a parent view, and disposing unhooks the handler and
 * removes and disposes the pane.
 */
using System;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    /// <summary>
    /// The module's "Basic Settings" pane over EndpointUtilitySettings: shows the switches and
    /// saves the settings after each change.
    /// </summary>
    public class BasicSettingsPanePresenter : BasePresenter, IChildPresenter
    {
        private IBasicSettingsPane view;
        private EndpointUtilitySettings settings;

        public BasicSettingsPanePresenter(IBasicSettingsPane view, EndpointUtilitySettings settings)
        {
            this.view = view;
            this.settings = settings;

            // The view is filled before the handler is hooked, so any SettingsChanged raised while
            // these values are set does not trigger a save.
            view.AddHeader = settings.AddHeader;
            view.UseOldCsvFormat = settings.UseOldCsvFormat;
            view.ActivateViaIR = settings.ActivateViaIR;
            view.SettingsChanged += OnSettingsChanged;
        }

        private void OnSettingsChanged(object sender, EventArgs e)
        {
            // All three values are copied back on any change, not only the one that changed.
            settings.AddHeader = view.AddHeader;
            settings.UseOldCsvFormat = view.UseOldCsvFormat;
            settings.ActivateViaIR = view.ActivateViaIR;
            settings.Save(view);
        }

        public void Attach(IParentView parentView)
        {
            parentView.Attach(view);
        }

        protected override void DisposeManaged()
        {
            // The view is null after the first dispose, so a second dispose does nothing here.
            if (view != null)
            {
                view.SettingsChanged -= OnSettingsChanged;
                view.Remove();
                view.SafeDispose();
                view = null;
            }
        }
    }
}
