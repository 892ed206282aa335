/*
 * Presents the device settings page: each stored device setting becomes a DeviceMenuModel in a
 * list bound to the view. The user can add a device (a ChangePage to "Add Device"), change a
 * device's port, remove a device or reset all devices to the default hardware assignment, by key
 * presses or view events. Attach sets the host's soft keys and title, applies any configuration
 * action, builds the list with ResetDataSource and then hands the view to the host. Per-type
 * actions registered with AddTypeFormatter run on an item when the list is built, when the item is
 * selected and after its port changes. Every change is saved to settings at once, and the affected
 * device's manager is disconnected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.Shell.Model;
using CalvaVo.FieldSoftware.Shell.View;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.Shell.Properties;
using CalvaVo.FieldSoftware.Presenter;

namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    public class DeviceSettingsPagePresenter : BasePresenter, IPagePresenter 
    {
        private IDeviceSettingPage view;
        private IMediator mediator;
        private CalvaVo.FieldSoftware.Model.Settings settings;
        private ISelectionDialogDisplayer selectionDialogDisplayer;
        private ITextDialogDisplayer textDialogDisplayer;
        /// <summary>
        /// Maps a device's "Type" value to its IDeviceManager; used only by DisconnectDevice.
        /// </summary>
        private Func<string, IDeviceManager> deviceManagerFactory;
        /// <summary>
        /// Run against the host on Attach, or at once by ConfigureMenuHost when a host is already
        /// attached; starts as a no-op.
        /// </summary>
        private Action<IMenuHost> configurationAction;
        /// <summary>
        /// Kept index-aligned with settings.DeviceSettings, since the view's selected index
        /// addresses both.
        /// </summary>
        private List<DeviceMenuModel> devices;
        private IMenuHost host;
        /// <summary>
        /// Keyed by device type; the constructor gives it a factory that yields a do-nothing action
        /// for any key, the fallback for types with no registered formatter.
        /// </summary>
        readonly private LazyDictionary<string,Action<DeviceMenuModel,DeviceSettingsPagePresenter>> typeActions;

        public DeviceSettingsPagePresenter(IDeviceSettingPage view, IMediator mediator, ISelectionDialogDisplayer selectionDialogDisplayer, ITextDialogDisplayer textDialogDisplayer, CalvaVo.FieldSoftware.Model.Settings settings, Func<string, IDeviceManager> deviceManagerFactory)
        {
            this.view = view;
            this.mediator = mediator;
            this.selectionDialogDisplayer = selectionDialogDisplayer;
            this.textDialogDisplayer = textDialogDisplayer;
            this.settings = settings;
            this.deviceManagerFactory = deviceManagerFactory;

            view.ChangeCulture(Resources.Culture );

            configurationAction = (host) => {/* do nothing */ };

            typeActions = new LazyDictionary<string,Action<DeviceMenuModel,DeviceSettingsPagePresenter>>( key => (item,pres) => { /* do nothing */ });

            // Letter keys in either case mirror the view's add, change and remove events, and each
            // handler reports true.
            view.AddKeyHandler(KeyHandlerType.KeyPressed, () => { OnAddDevice(this,EventArgs.Empty); return true;}, 'a', 'A');
            view.AddKeyHandler(KeyHandlerType.KeyPressed, () => { OnChangeDevice(this,EventArgs.Empty); return true;}, 'c', 'C');
            view.AddKeyHandler(KeyHandlerType.KeyPressed, () => { OnRemoveDevice(this,EventArgs.Empty); return true;}, 'r', 'R');
            // After a Yes confirmation this disconnects every stored device, empties the settings,
            // applies the default "Hardware Setting" assignment, saves and rebuilds the list.
            view.AddKeyHandler(KeyHandlerType.KeyDown, () =>
                                                       {
                                                           if (textDialogDisplayer.ShowOn(view,
                                                                           Resources.Are_you_sure_you_want_to_default_the_hardware_settings,
                                                                           Resources.Confirm_Default_Assignment,
                                                                           TextDialogButtons.YesNo) == TextDialogResult.Yes)
                                                           {
                                                               // Runs before Clear, because DisconnectDevice reads
                                                               // each device's type from settings.DeviceSettings by
                                                               // index.
                                                               Enumerable.Range(0, settings.DeviceSettings.Count).ForEach(item => DisconnectDevice(item));
                                                               settings.DeviceSettings.Clear();
                                                               CalvaVo.FieldSoftware.Model.Settings.DefaultAssignments["Hardware Setting"](settings);
                                                               settings.Save();
                                                               // Rebuilds devices so the view no longer holds
                                                               // models for the cleared settings.
                                                               ResetDataSource();
                                                           }
                                                           return true;
                                                       }, 'u', '\u00D0', '\u00CB');

            view.AddDevice += OnAddDevice;
            view.ChangeDevice += OnChangeDevice;
            view.ItemSelected += OnItemSelected;
            view.RemoveDevice += OnRemoveDevice;
            view.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        /// <summary>
        /// Registers or replaces the action for devices of typeName and returns this for chaining;
        /// an action added after Attach applies only on later rebuilds, selections or port changes.
        /// </summary>
        public DeviceSettingsPagePresenter AddTypeFormatter(string typeName, Action<DeviceMenuModel, DeviceSettingsPagePresenter> action)
        {
            typeActions[typeName] = action;
            return this;
        }

        /// <summary>
        /// Stores the configuration and applies it right away if Attach has already set a host, so
        /// a late call still reaches the menus; returns this.
        /// </summary>
        public DeviceSettingsPagePresenter ConfigureMenuHost(Action<IMenuHost> configurationAction)
        {
            this.configurationAction = configurationAction;
            if (host != null)
                this.configurationAction(this.host);

            return this;
        }

        /// <summary>
        /// Disconnects the manager for the device at index, chosen by its "Type"; the try/catch
        /// swallows failures from the factory, the type lookup or Disconnect, but an index out of
        /// range throws before the try.
        /// </summary>
        public void DisconnectDevice(int index)
        {
            IDictionary<string,string> deviceSetting = settings.DeviceSettings[index];
#pragma warning disable 168
            try
            {
                IDeviceManager deviceManager = deviceManagerFactory(deviceSetting["Type"]);
                if (deviceManager.IsConnected)
                    deviceManager.Disconnect();
            }
            catch { }
#pragma warning restore 168
        }

        /// <summary>
        /// Publishes a ChangePage for "Add Device", which MenuHostPresenter receives and switches
        /// to.
        /// </summary>
        public void OnAddDevice(object sender, EventArgs e)
        {
            mediator.Publish(new ChangePage("Add Device"));
        }

        /// <summary>
        /// Shows the ports allowed for this device type, with the current port preselected. The
        /// title uses the resource for the sanitized key "Device_Type_" plus the type, or the raw
        /// type when that resource is missing.
        /// </summary>
        public void OnChangeDevice(object sender, EventArgs e)
        {
            // Indexes devices straight from the view's selected index, so a valid selection is
            // needed.
            DeviceMenuModel device = this.devices[this.view.SelectedMenuIndex];

            string port = selectionDialogDisplayer.Select(view, string.Format(Resources.Change_Port, 
                                            Resources.ResourceManager.GetString(ResourceManagerExtensions.SanitizeResourceKey("Device_Type_" + device.Device["Type"]),Resources.Culture ) 
                                            ?? device.Device["Type"]),
                                           
                                           AddDevicePresenter.DetermineAllablePortSelections(settings, device.Device["Type"]),
                                           device.Device["Port"] );
            // A non-empty port that differs from the stored one is applied; an empty result or the
            // same port leaves everything as it was.
            if (!string.IsNullOrEmpty(port) && !String.Equals( port, device.Device["Port"]))
            {
                device.Device["Port"] = port;
                device.Update();
                settings.DeviceSettings.Update(view.SelectedMenuIndex);
                settings.Save();

                // The device is disconnected only after the new port is saved, then its type
                // action reruns on the changed item before the view repaints.
                DisconnectDevice(view.SelectedMenuIndex);
                typeActions[device.Device["Type"]](device,this);
                view.Invalidate();
            }
        }

        /// <summary>
        /// Reruns the type action on the chosen item, then repaints.
        /// </summary>
        private void OnItemSelected(object sender, EventArgs<int> e)
        {
            DeviceMenuModel device = this.devices[e.Value];
            typeActions[device.Device["Type"]](device, this);
            view.Invalidate();
        }

        public void OnRemoveDevice(object sender, EventArgs e)
        {
            if (textDialogDisplayer.ShowOn(view, Resources.Remove_the_selected_device,
                                            Resources.Remove_Device_Confirmation,
                                            TextDialogButtons.YesNo) == TextDialogResult.Yes)
            {
                // Disconnects first, because DisconnectDevice finds the type in settings at this
                // index and the removal below drops that entry.
                DisconnectDevice(view.SelectedMenuIndex);
                
                settings.DeviceSettings.Remove(view.SelectedMenuIndex);
                settings.Save();
                // Removes the same index from devices so the list stays aligned with
                // settings.DeviceSettings.
                this.devices.RemoveAt(view.SelectedMenuIndex);
                view.Invalidate();
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Actions are enabled only while an item is selected; -1 means none.
            this.view.ActionsEnabled = ! (view.SelectedMenuIndex == -1);
        }

        /// <summary>
        /// Repaints without rebuilding devices.
        /// </summary>
        public void Refersh()
        {
            view.Invalidate();
        }

        /// <summary>
        /// Creates a new model list from the current settings and runs each type's action on its
        /// new item. For settings of types "X" then "Y", devices holds two models and X's action
        /// runs before Y's. Then it rebinds the view.
        /// </summary>
        public void ResetDataSource()
        {
            this.devices = new List<DeviceMenuModel>();
            foreach( var deviceSetting in settings.DeviceSettings)
            {
                DeviceMenuModel item = new DeviceMenuModel(deviceSetting);
                this.devices.Add(item);
                typeActions[deviceSetting["Type"]](item, this);
            }
            view.DataContext = this.devices;
        }

        # region Implement IPagePresenter

        /// <summary>
        /// Order matters: defaults for keys and title come first, then the configuration action,
        /// the list build and finally handing the view to the host.
        /// </summary>
        public void Attach(IMenuHost host)
        {
            this.host = host;

            host.LeftEnabled = true;
            host.LeftText = Resources.Menu;
            host.RightEnabled = true;
            host.RightText = Resources.Back;
            host.Title = Resources.DeviceSettings_Title;
            
            // Runs after the defaults so a configuration action can override them.
            this.configurationAction(this.host);

            ResetDataSource();

            host.Attach(this.view);
        }
        #endregion

        /// <summary>
        /// Clears the host's menus, unhooks view events, then removes and disposes the view;
        /// nulling both fields makes a second call do nothing.
        /// </summary>
        protected override void DisposeManaged()
        {
            if (this.host != null)
            {
                this.host.ClearMenus();
                this.host = null;
            }
            if (view != null)
            {
                view.SelectedIndexChanged -= OnSelectedIndexChanged;
                view.AddDevice -= OnAddDevice;
                view.ChangeDevice -= OnChangeDevice;
                view.RemoveDevice -= OnRemoveDevice;
                view.Remove();
                view.SafeDispose();
                view = null;
            }
        }
    }
}
