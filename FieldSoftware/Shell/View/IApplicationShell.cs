using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Shell.View
{
    /// <summary>
    /// Represents the fundimental view that beholds all the user view (the menu host's shell)
    /// </summary>
    public interface IMenuHostShell : IParentView, IView, ISynchronizer
    {
        /// <summary>
        /// Set the application title.  This should not be called from a non-synchronized thread.
        /// </summary>
        string ApplicationTitle { set; }
        /// <summary>
        /// The host sets an ApplicationShellViewModel here, after its Synchronizer is set.
        /// </summary>
        object DataContext { set; }

        bool IsMenuVisible
        {
            get;
        }

        /// <summary>
        /// Actives the view
        /// </summary>
        void Activate();
        /// <summary>
        /// Adds a menu entry
        /// </summary>
        void AddMenu( string menuTitle );

        /// <summary>
        /// Adds a menu entry that is pullied from resources
        /// </summary>
        /// <param name="menuTitle">key from within the foreground resources file</param>
        /// <param name="menuResourcesTitle">Name of the resource file that has keys for the menu</param>
        void AddMenu(string menuTitle, string menuResourcesTitle);
        void AddMenuSeperator();

        event EventHandler Activated;

        /// <summary>
        /// Adds an icon to the menu
        /// </summary>
        /// <param name="key">resource key to use as the name of icon resource</param>
        void AddIcon(string key);

        /// <summary>
        /// Adds an icon to the menu and triggers the click action when the user requests the menu
        /// </summary>
        /// <param name="key">resource key to use as the name of icon resource</param>
        /// <param name="click">Action to handle when the user clicks on the icon</param>
        void AddIcon(string key, Action click);

        void ClearIcons();
        void ClearMenus();
        /// <summary>
        /// Configures the action that is execute when the menu item is selected.  If the menu item is not there then it will be added
        /// </summary>
        /// <param name="menuTitle">Menu key</param>
        /// <param name="onClick">Action to execute when menu is selected</param>
        void ConfigureMenu(string menuTitle, Action onClick);

        /// <summary>
        /// Passes the action through to the view.
        /// </summary>
        void Invalidate(Action action);

        /// <summary>
        /// display the view 
        /// </summary>
        void Display();
        /// <summary>
        /// removes the configured action and unselects the menu item
        /// </summary>
        /// <param name="menueTitle">Menu key</param>
        void UnconfigureMenu(string menueTitle);

        /// <summary>
        /// Raised by the soft keys; the host turns Right into a back navigation unless a subscriber
        /// cancels it.
        /// </summary>
        event EventHandler Left;
        event EventHandler Right;
    }

    /// <summary>
    /// The main window of the tabbed shell: a home screen of module applications, each opened in
    /// its own named visual context, and a settings button.
    /// </summary>
    public interface IApplicationShell : IParentView, IView, ISynchronizer
    {
        System.Drawing.Icon Icon { get; set; }

        string Text { get; set; }

        bool SettingsEnabled { get; set; }

        /// <summary>
        /// display the view (blocks until it closes)
        /// </summary>
        void Display();

        IParentView AllocateVisualContext(string name);

        void ActivateVisualContext(string name);

        void RemoveVisualContext(string name);

        void AddHomeScreenOption(string name, System.Drawing.Image image);

        void RemoveHomeScreenOption(string name);

        /// <summary>
        /// Raised before a visual context closes; setting Cancel keeps it open.
        /// </summary>
        event EventHandler<CancelEventArgs<string>> CloseModuleApplication;

        /// <summary>
        /// Raised with the position of the chosen home screen option.
        /// </summary>
        event EventHandler<EventArgs<int>> OpenModuleApplication;

        event EventHandler OpenSetting;
    }
}
