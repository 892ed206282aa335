#region Using Directives

using System;
using System.Drawing;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

#endregion

namespace CalvaVo.FieldSoftware.Shell
{
    /// <summary>
    /// Interface for a host when modules need to configure
    /// themselves on the host.
    /// </summary>
    public interface IModuleHost
    {
        /// <summary>
        /// The icon for the application
        /// </summary>
        Icon Icon { get; set; }

        /// <summary>
        /// The title of the application (will also be the caption)
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Whether or not the settings menu will appear
        /// </summary>
        bool SettingsEnabled { get; set; }

        /// <summary>
        /// Configure an application on the host. Hosts should
        /// be guaranteed to have no two applications with the same
        /// name
        /// </summary>
        /// <param name="name">The name of the application</param>
        /// <param name="image">The image of the application</param>
        /// <param name="childPresenter">An instance of a
        /// child presenter that is attached to the view if the application
        /// should execute.</param>
        void ConfigureApplication(string name, Image image, Func<IChildPresenter> childPresenter);

        /// <summary>
        /// Configure a
        /// settings pane that will appear to the user as another option.
        /// If there are two settings panes with the same name,
        /// for all intents and  purposes there is only one
        /// (the last one that was added).
        /// </summary>
        /// <param name="name"></param>
        /// <param name="childPresenter"></param>
        void ConfigureSettingsPane(string name, Func<IChildPresenter> childPresenter);

        /// <summary>
        /// Remove an application with a specific name. If no
        /// application with that name is configured, do nothing.
        /// </summary>
        /// <param name="name"></param>
        void RemoveApplication(string name);

        /// <summary>
        /// Remove a
        /// settings pane that will appear to the user as another option.
        /// If there are two settings panes with the same name,
        /// for all intents and  purposes there is only one
        /// (the last one that was added). If no settings pane
        /// exists with the given name, do nothing.
        /// </summary>
        /// <param name="name"></param>
        void RemoveSettingsPane(string name);
    }
}
