/*
 * Keeps a pane's list of devices in step with the device entries stored in Settings. The
 * constructor lists each stored entry by its Description. Adding runs the add-device form and,
 * when it returns a configuration, appends it to both the settings and the pane, then saves.
 * Removing deletes the selected entries from both and saves. Attach places the pane in a parent
 * view, and disposal unhooks the events and removes the pane.
 */
namespace CalvaVo.FieldSoftware.Shell.Presenter {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CalvaVo.FieldSoftware;
    using CalvaVo.FieldSoftware.Collections;
    using CalvaVo.FieldSoftware.IocContainer;
    using CalvaVo.FieldSoftware.Presenter;
    using CalvaVo.FieldSoftware.Shell;
    using CalvaVo.FieldSoftware.Shell.Messages;
    using CalvaVo.FieldSoftware.Shell.Model;
    using CalvaVo.FieldSoftware.Shell.View;
    using CalvaVo.FieldSoftware.View;

    public class DeviceSettingsPanePresenter : BasePresenter, IChildPresenter {
        private IDeviceSettingsPane view;
        private Func<AddDeviceFormPresenter> addDevicePresenter;
        private CalvaVo.FieldSoftware.Model.Settings settings;

        public DeviceSettingsPanePresenter(IDeviceSettingsPane view, Func<AddDeviceFormPresenter> addDevicePresenter, CalvaVo.FieldSoftware.Model.Settings settings) {
            this.view = view;
            this.addDevicePresenter = addDevicePresenter;
            this.settings = settings;

            foreach (var item in settings.DeviceSettings) {
                // Entries are listed in DeviceSettings order, so pane positions match settings
                // indices, which OnRemoveDevice relies on.
                view.AddConfiguredDevice(item["Description"], null);
            }

            this.view.AddDevice += OnAddDevice;
            this.view.RemoveDevice += OnRemoveDevice;
        }

        private void OnAddDevice(object sender, EventArgs e) {
            // A new add-device presenter is made for each click and disposed with its form; a null
            // result means the form was not accepted, and nothing changes.
            using (var presenter = this.addDevicePresenter.Invoke()) {
                var descriptor = presenter.Display();
                if (descriptor != null) {
                    settings.DeviceSettings.Add(descriptor);
                    view.AddConfiguredDevice(descriptor["Description"], null);
                    settings.Save();
                }
            }
        }

        private void OnRemoveDevice(object sender, EventArgs e) {
            // Removing the highest index first keeps the lower ones valid: with 1 and 3 selected,
            // removing 1 first would shift the old item 3 to index 2.
            foreach (var index in this.view.SelectedIndices.OrderByDescending(item => item)) {
                settings.DeviceSettings.Remove(index);
                this.view.RemoveConfiguredDevice(index);
            }
            // Settings are saved even when nothing was selected.
            settings.Save();
        }
        #region IChildPresenter Member

        public void Attach(IParentView parentView) {
            parentView.Attach(this.view);
        }


        #endregion

        protected override void DisposeManaged() {
            if (this.view != null) {
                this.view.AddDevice -= OnAddDevice;
                this.view.RemoveDevice -= OnRemoveDevice;
                this.view.Remove();
                this.view.SafeDispose();
                this.view = null;
            }
        }
    }
}
