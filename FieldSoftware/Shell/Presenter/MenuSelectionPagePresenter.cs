using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Messages;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.Shell.Model;
using CalvaVo.FieldSoftware.Shell.View;
using CalvaVo.FieldSoftware.Security;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    /// <summary>
    /// Presenter of a generic menu selection page.
    /// </summary>
    public class MenuSelectionPagePresenter : BasePresenter, IPagePresenter
    {
        /// <summary>
        /// The associated view for menu selection page presenter.
        /// </summary>
        protected IMenuSelectionPage view;

        /// <summary>
        /// Mediator to send and receive page change messages.
        /// </summary>
        IMediator mediator;

        /// <summary>
        /// Displays selection dialog.
        /// </summary>
        ISelectionDialogDisplayer selectionDialogDisplayer;

        /// <summary>
        /// Displays a text dialog.
        /// </summary>
        ITextDialogDisplayer textDialogDisplayer;

        /// <summary>
        /// Settings that may be manipulated by the menu options.
        /// </summary>
        Settings settings;

        /// <summary>
        /// Indicates once-selectable extra configuration for menu host.
        /// </summary>
        Action<IMenuHost> hostConfiguration;

        /// <summary>
        /// Set only through ExitOnRight; when it is false the right key is left to the default
        /// handling.
        /// </summary>
        bool exitOnRight;

        /// <summary>
        /// Host which displays soft-keys and site name to user.
        /// </summary>
        IMenuHost host;

        /// <summary>
        /// Store associated actions for each created menu. The key is the index which associates with the
        /// selection menu display index.
        /// </summary>
        LazyDictionary<int, DetailedMenuModel> selectedMenu;

        /// <summary>
        /// Create a new presenter using the passed modules with explicit paths.
        /// </summary>
        /// <param name="view">The associated view which will be rendered to the screen for user.</param>
        /// <param name="mediator">Mediator to send and receive page change messages.</param>
        /// <param name="selectionDialogDisplayer">Interface to displaying a selection dialog.</param>
        /// <param name="textDialogDisplayer">Interface to displaying a dialog box.</param>
        /// <param name="settings">Settings a part of the selection process.</param>
        public MenuSelectionPagePresenter(IMenuSelectionPage view,
            IMediator mediator,
            ISelectionDialogDisplayer selectionDialogDisplayer,
            ITextDialogDisplayer textDialogDisplayer,
            Settings settings)
        {
            // Store view, navigation, settings association
            this.view = view;
            this.mediator = mediator;
            this.selectionDialogDisplayer = selectionDialogDisplayer;
            this.settings = settings;
            this.textDialogDisplayer = textDialogDisplayer;

            // Create default behaviors for menu host
            selectedMenu = new LazyDictionary<int, DetailedMenuModel>();
            // The no-op default lets Attach call hostConfiguration without a null check.
            hostConfiguration = (host) => { };

            // Subscribe to item selection
            view.ItemSelected += OnItemSelected;

            // Subscribe to messages
            mediator.Subscribe<LeftSoftKeyPressed>(OnLeftSoftKeyPressed);
            mediator.Subscribe<RightSoftKeyPressed>(OnRightSoftKeyPressed);
        }

        /// <summary>
        /// Add boolean setting to the set of selection menus.
        /// </summary>
        /// <param name="text">The main text display of the menu item.</param>
        /// <param name="description">The detail of the menu item when selected for preview.</param>
        /// <param name="value">The value to determine the initial setting state of the menu.</param>
        /// <param name="action">The action to manipulate the value.</param>
        /// <returns>The presenter of this same type for chaining purposes.</returns>
        public MenuSelectionPagePresenter AddBooleanSetting(string title, string description, bool value,
            Action<BooleanSettingFieldModel> action)
        {
            // Add a selection model for choosing a selection among a list of selectables
            return AddItem(new BooleanSettingFieldModel(title, description, value, action));
        }

        /// <summary>
        /// Add a boolean display model to the selection menus
        /// </summary>
        /// <param name="text">The main text display of the menu item.</param>
        /// <param name="description">The detail of the menu item when selected for preview.</param>
        /// <param name="key">The settings key for finding the boolean setting state.</param>
        /// <returns>The presenter of this same type for chaining purposes.</returns>
        public MenuSelectionPagePresenter AddBooleanSetting(string key, string text, string description)
        {
            // Add a selection model for choosing a selection among a list of selectables
            return AddItem(new BooleanSettingFieldModel(key, text, description, settings));
        }

        /// <summary>
        /// Add a boolean setting to the set of menus.
        /// </summary>
        /// <param name="text">The main text display of the menu item.</param>
        /// <param name="description">The detail of the menu item when selected for preview.</param>
        /// <param name="key">The setting value key for value of setting.</param>
        /// <param name="enable">True when the value is going to be set to <code>bool.TrueString</code>;</param>
        /// <returns>The presenter of this same type for chaining purposes.</returns>
        public MenuSelectionPagePresenter AddBooleanSetting(string key, string text, string description, 
            bool enable)
        {
            // Add a selection model for choosing a selection among a list of selectables
            return AddItem(new BooleanSettingFieldModel(key, text, description, settings));
        }

        /// <summary>
        /// Add a menu which causes a server navigation to the defined destination
        /// </summary>
        /// <param name="text">The text of the menu item.</param>
        /// <returns>The presenter of this same type for chaining purposes.</returns>
        public MenuSelectionPagePresenter AddMenu(string text)
        {
            // The menu text doubles as the page name of the navigation target.
            return AddMenu(text, ChangePage(text));
        }

        /// <summary>
        /// Add a menu which causes a server navigation to the defined destination
        /// </summary>
        /// <param name="text">The text of the menu item.</param>
        /// <param name="description">The detail of the menu item when selected for preview.</param>
        /// <returns>The presenter of this same type for chaining purposes.</returns>
        public MenuSelectionPagePresenter AddMenu(string text, string description)
        {
            return AddMenu(text, description, true);
        }

        /// <summary>
        /// Add a menu which causes a server navigation to the defined destination
        /// </summary>
        /// <param name="text">The text of the menu item.</param>
        /// <param name="description">The detail of the menu item when selected for preview.</param>
        /// <param name="action">The action to execute when the item has been selected.</param>
        /// <returns>The presenter of this same type for chaining purposes.</returns>
        public MenuSelectionPagePresenter AddMenu(string text, string description, bool actionEnabled)
        {
            return AddMenu(text, description, actionEnabled, ChangePage(text));
        }

        /// <summary>
        /// Add a menu to process the passed action when the menu option is selected.
        /// </summary>
        /// <param name="text">The text of the menu item.</param>
        /// <param name="action">The action to execute when the item has been selected.</param>
        /// <returns>The presenter of this same type for chaining purposes.</returns>
        public MenuSelectionPagePresenter AddMenu(string text, Action action)
        {
            return AddMenu(text, string.Empty, action);
        }

        /// <summary>
        /// Add a menu to process the passed action when the menu option is selected.
        /// </summary>
        /// <param name="text">The text of the menu item.</param>
        /// <param name="description">The detail of the menu item when selected for preview.</param>
        /// <param name="action">The action to execute when the item has been selected.</param>
        /// <returns>The presenter of this same type for chaining purposes.</returns>
        public MenuSelectionPagePresenter AddMenu(string text, string description, Action action)
        {
            return AddMenu(text, description, true, action);
        }

        /// <summary>
        /// Add a menu to process the passed action when the menu option is selected.
        /// </summary>
        /// <param name="text">The text of the menu item.</param>
        /// <param name="description">The detail of the menu item when selected for preview.</param>
        /// <param name="action">The action to execute when the item has been selected.</param>
        /// <returns>The presenter of this same type for chaining purposes.</returns>
        public MenuSelectionPagePresenter AddMenu(string text, string description, bool actionEnabled, Action action)
        {
            // Create display model with associated action to execute when selected.
            return AddItem(new DetailedMenuModel(action, GlobalResources.GetString(text).Replace("&&", "&"), 
                description, actionEnabled) {ArrowVisible = true});
        }

        /// <summary>
        /// Navigates to the page named by text only while admin mode stays enabled after the flag
        /// is set.
        /// </summary>
        public MenuSelectionPagePresenter AddMenuPasswordRequired(string text, string description)
        {
            return AddItem(new DetailedMenuModel(() =>
            {
                AdminMode.Enabled = true;
                // Rechecks Enabled because setting it may not take effect.
                if (AdminMode.Enabled) mediator.Publish(new ChangePage(text));
            }, GlobalResources.GetString(text).Replace("&&", "&"), description) { ArrowVisible = true });
        }

        /// <summary>
        /// Add a selection model to the selection of menus.
        /// </summary>
        /// <param name="text">The main display text of the menu item.</param>
        /// <param name="description">The detail of the menu item when selected for preview.</param>
        /// <returns>The presenter of this same type for chaining purposes.</returns>
        protected MenuSelectionPagePresenter AddItem(DetailedMenuModel selection)
        {
            // Add the display and associated action to the collection managed by this presenter
            selectedMenu.Add(selectedMenu.Keys.Count, selection);
            // Keys are the insertion count (0, 1, 2, ...), so each key equals the item's display
            // index as long as nothing is removed.
            return this;
        }

        /// <summary>
        /// Add a selection model to the selection of menus.
        /// </summary>
        /// <param name="title">The main text display of the menu item.</param>
        /// <param name="description">The detail of the mene item when selected for preview.</param>
        /// <param name="settingsValue">The value whose value should be persisted to settings on selection.</param>
        /// <param name="values">Values to be displayed in selection dialog when menu item is selected.</param>
        /// <param name="get">Converts a selection of the display type to value type.</param>
        /// <param name="set">Converts the value type to the display type.</param>
        /// <returns>The type of the presenter for chaining purposes.</returns>
        public MenuSelectionPagePresenter AddSelectionSetting<T>(string key, string text, string description, 
            Func<IEnumerable<T>> values, Func<string, T> get, Func<T, string> set)
        {
            // Add a selection model for choosing a selection among a list of selectables
            return AddItem(new SelectionSettingFieldModel<T>(key, text, description,
                selectionDialogDisplayer, values, view, settings, get, set));
        }

        /// <summary>
        /// Add a selection model to the selection of menus and perist to settings using key.
        /// </summary>
        /// <param name="key">The settings key which stores the value.</param>
        /// <param name="text">The main text display of the menu item.</param>
        /// <param name="description">The detail of the mene item when selected for preview.</param>
        /// <param name="values">Values to be displayed in selection dialog when menu item is selected.</param>
        /// <returns>The type of the presenter for chaining purposes.</returns>
        public MenuSelectionPagePresenter AddSelectionSetting(string key, string text, string description, 
            Func<IEnumerable<string>> values)
        {
            // Add a selection model for choosing a selection among a list of selectables
            return AddItem(new SelectionSettingFieldModel<string>(key, text, description,
                selectionDialogDisplayer, values, view, settings, value => value, value => value));
        }

        /// <summary>
        /// Stores host setup to run on every Attach; the configuration is applied at once if a host
        /// is already attached.
        /// </summary>
        public MenuSelectionPagePresenter ConfigureMenuHost(Action<IMenuHost> configExp)
        {
            // Store configuration for later usage
            hostConfiguration = configExp;

            // If the host has already been attached, call in
            if (host != null)
                hostConfiguration(host);

            return this;
        }

        public MenuSelectionPagePresenter ExitOnRight()
        {
            // Signal to exit when right soft key is pressed
            exitOnRight = true;

            return this;
        }

        /// <summary>
        /// The action to create a action to push a messaage to the mediator to change pages.
        /// </summary>
        /// <param name="pageName">The page name which will be displayed.</param>
        /// <returns>The action which will result in a change page message.</returns>
        Action ChangePage(string pageName)
        {
            // Captures pageName, so each menu keeps its own destination.
            return () => mediator.Publish(new ChangePage(pageName));
        }

        /// <summary>
        /// Called when an item from the device listing is selected.
        /// </summary>
        /// <param name="sender">The originator of the event.</param>
        /// <param name="e">The event arguments for the selection event.</param>
        void OnItemSelected(object sender, EventArgs<int> e)
        {
            // Execute action associated with menu selection and invalidate on positive change
            if (selectedMenu[e.Value].Execute() && view != null)
                view.Invalidate();
        }

        /// <summary>
        /// Called when the left soft-key has been pressed.
        /// </summary>
        protected virtual void OnLeftSoftKeyPressed(LeftSoftKeyPressed msg)
        {
            // Only process the event when this presenter is visible.
            if (!host.IsMenuVisible)
            {
                // Selected item has index since each is appended one at a time starting at 0 and
                // there is no process to delete from the middle of the collection.
                var index = view.SelectedMenuIndex;
                // -1 means no item is selected; selecting with nothing highlighted does nothing.
                if (index != -1)
                {
                    // Execute action of the selected menu and invalidate on positive change
                    if (selectedMenu[index].Execute() && view != null)
                        view.Invalidate();
                }
            }
        }

        /// <summary>
        /// Called when the right soft-key has been pressed.
        /// </summary>
        protected virtual void OnRightSoftKeyPressed(RightSoftKeyPressed msg)
        {
            // Mark selection page to exit if properly configured
            if (exitOnRight)
            {
                // Cancel stops default handling only when exiting; otherwise the message passes on
                // unchanged.
                mediator.Publish(new ExitApplication());
                msg.Cancel = true;
            }
        }

        /// <summary>
        /// Attach detailed menu presenter associations to host and view.
        /// </summary>
        public virtual void Attach(IMenuHost host)
        {
            // Associate soft-key actions and default settings
            this.host = host;
            // The configuration callback runs after these defaults, so it can override them.
            host.LeftEnabled = true;
            host.RightEnabled = true;
            hostConfiguration(host);

            // Update the left text for the preview menu case
            host.LeftText = host.IsMenuVisible ? Properties.Resources.Menu : Properties.Resources.Select;

            // Apply data source to view and attach to the host
            view.MenuDataSource = selectedMenu.Values.ToList();
            // Items added after this point are not shown until Attach runs again, since the data
            // source is a snapshot list.
            host.Attach(view);
        }

        /// <summary>
        /// Overridden from base and called by base dispose.
        /// </summary>
        protected override void DisposeManaged()
        {
            // Subclass handlers are removed through the same virtual methods that were subscribed.
            if (view != null)
            {
                // Remove event callback association with view
                view.ItemSelected -= OnItemSelected;

                // Detach any child controls from host
                view.Remove();

                // Dispose associated view and remove the reference
                view.SafeDispose();
                // Cleared so OnItemSelected skips Invalidate once the view has been disposed.
                view = null;
            }

            if (host != null)
            {
                // Clean up any registered menus on host
                host.ClearMenus();
                host = null;
            }

            // Mediator is nulled last so unsubscription can still reach it above.
            if (mediator != null)
            {
                // Remove subscription
                mediator.Unsubscribe<LeftSoftKeyPressed>(OnLeftSoftKeyPressed);
                mediator.Unsubscribe<RightSoftKeyPressed>(OnRightSoftKeyPressed);

                // Remove association
                mediator = null;
            }
        }
    }
}
