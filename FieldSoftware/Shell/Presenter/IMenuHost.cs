using System;
using CalvaVo.FieldSoftware.Presenter;

namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    /// <summary>
    /// What a page sees of the shell: title, soft keys, menus and icons. Pages get it in Attach.
    /// </summary>
    public interface IMenuHost : CalvaVo.FieldSoftware.Presenter.IParentPresenter
    {
        string ApplicationTitle {
            set;
        }
        string CurrentPage { get; }


        /// <summary>
        /// Gets or sets the default page to display when the host is exited
        /// </summary>
        string DefaultPage { get; set; }


        bool IsMenuVisible {
            get;
        }

        /// <summary>
        /// Gets or sets the left text.  This should not be called from a non-synchronized thread.
        /// </summary>
        /// <value>
        /// The left text.
        /// </value>
        string LeftText { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="CalvaVo.FieldSoftware.Shell.Presenter.IMenuHost"/> left is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if left enabled; otherwise, <c>false</c>.
        /// </value>
        bool LeftEnabled { get; set; }

        /// <summary>
        /// Gets or sets the right text.  This should not be called from a non-synchronized thread.
        /// </summary>
        /// <value>
        /// The right text.
        /// </value>
        string RightText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="CalvaVo.FieldSoftware.Shell.Presenter.IMenuHost"/> right is enabled.
        /// Unsynchronized access
        /// </summary>
        /// <value>
        /// <c>true</c> if right enabled; otherwise, <c>false</c>.
        /// </value>
        bool RightEnabled { get; set; }
        /// <summary>
        /// Setting this may be applied again when the culture changes, not only once.
        /// </summary>
        string Title { get; set; }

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
        
        /// <summary>
        /// Adds a menu entry
        /// </summary>
        IMenuHost AddMenu(string menuTitle);
        
        /// <summary>
        /// Adds a menu entry that is pullied from resources
        /// </summary>
        /// <param name="menuTitle">key from within the foreground resources file</param>
        /// <param name="resourcesString">Name of the resource file that has keys for the menu</param>
        IMenuHost AddMenu(string menuTitle, string resourcesString);

        IMenuHost AddMenuSeperator();
        void ClearIcons();
        void ClearMenus();
        
        /// <summary>
        /// Configures the action that is execute when the menu item is selected.  If the menu item is not there then it will be added
        /// </summary>
        /// <param name="menuTitle">Menu key</param>
        /// <param name="action">Action to execute when menu is selected</param>
        void ConfigureMenu(string menuTitle, Action action);

        /// <summary>
        /// Passes the action on to the shell view.
        /// </summary>
        void Invalidate( Action action );
        
        /// <summary>
        /// removes the configured action and unselects the menu item
        /// </summary>
        /// <param name="menuTitle">Menu key</param>
        void UnconfigureMenu(string menuTitle);

        event EventHandler Activated;
    }
}
