/*
 * Defines a launch item that switches the shell to a named page instead of starting a program. It
 * is built with chained setters, each storing one value and returning the same instance, so calls
 * can be strung together before the item is used. Launch publishes a ChangePage message carrying
 * Page through the mediator. State is a plain property with no change notification.
 */
using System.ComponentModel;
using CalvaVo.FieldSoftware.Shell.Messages;

namespace CalvaVo.FieldSoftware.Shell
{
    public class ConfiguredPageLaunchItem : BaseEntity, ILaunchItem
    {
        private IMediator mediator;

        public ConfiguredPageLaunchItem(IMediator mediator)
        {
            this.mediator = mediator;
        }

        public string Page { get; private set; }

        public ConfiguredPageLaunchItem SetPage(string page)
        {
            Page = page;
            return this;
        }

        public ConfiguredPageLaunchItem SetIcon(string Icon)
        {
            this.Icon = Icon;
            return this;
        }

        public ConfiguredPageLaunchItem SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public ConfiguredPageLaunchItem SetDescription(string description)
        {
            Description = description;
            return this;
        }

        public ConfiguredPageLaunchItem SetOrder(int order)
        {
            Order = order;
            return this;
        }

        #region ILaunchItem Members

        public string Icon { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public int Order { get; private set; }

        public LaunchItemState State { get; set; }

        public void Launch()
        {
            // Page is whatever SetPage last stored, or null if SetPage was never called.
            mediator.Publish(new ChangePage(Page));
        }

        /// <summary>
        /// Left empty because a page item has no external process to poll for its state.
        /// </summary>
        public void Update()
        {
        }

        #endregion ILaunchItem Members

    }
}
