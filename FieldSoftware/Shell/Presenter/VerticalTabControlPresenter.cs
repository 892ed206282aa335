/*
 * Presents a vertical tab control that can itself be hosted as a child tab, and is set up fluently
 * with buttons and tabs. ConfigureTab adds a tab to the view and stores a presenter factory for
 * its name. When the view raises AttachTab with a name and a parent view, the matching factory
 * builds a child presenter and attaches it there. Attach selects the first configured tab, then
 * places the control in its parent.
 */
namespace CalvaVo.FieldSoftware.Shell.Presenter {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using CalvaVo.FieldSoftware;
    using CalvaVo.FieldSoftware.IocContainer;
    using CalvaVo.FieldSoftware.Messages;
    using CalvaVo.FieldSoftware.Presenter;
    using CalvaVo.FieldSoftware.Shell;
    using CalvaVo.FieldSoftware.Shell.Messages;
    using CalvaVo.FieldSoftware.Shell.View;
    using CalvaVo.FieldSoftware.View;

    public class VerticalTabControlPresenter : BasePresenter, IChildPresenter {
        private IVerticalTabControl view;

        /// <summary>
        /// Keyed by tab name; configuring the same name again replaces its factory.
        /// </summary>
        Dictionary<string, Func<IChildPresenter>> tabPresenters;

        public VerticalTabControlPresenter(IVerticalTabControl view) {
            this.view = view;
            this.tabPresenters = new Dictionary<string, Func<IChildPresenter>>();
            view.AttachTab += OnAttachTab;
        }

        public VerticalTabControlPresenter ConfigureButton(string name, Image icon, Action callback) {
            this.view.AddButton(name, icon, callback);
            return this;
        }

        public VerticalTabControlPresenter ConfigureTab(string name, Func<IChildPresenter> childPresenterFactory) {
            this.view.AddTab(name);
            this.tabPresenters[name] = childPresenterFactory;
            return this;
        }

        private void OnAttachTab(object sender, EventArgs<string, IParentView> e) {
            // Each AttachTab builds a new child presenter from the stored factory; a name that was
            // never configured throws KeyNotFoundException.
            this.tabPresenters[e.Value1]().Attach(e.Value2);
        }

        #region IChildPresenter Member

        public void Attach(IParentView parentView) {
            if(this.tabPresenters.Count > 0) {
                // Selects the first entry the dictionary yields; with no tabs configured, no tab
                // is selected.
                this.view.SelectTab(this.tabPresenters.First().Key);
            }

            parentView.Attach(this.view);
        }

        #endregion

        protected override void DisposeManaged() {
            if(this.view != null) {
                this.view.AttachTab -= OnAttachTab;
                this.view.SafeDispose();
                this.view = null;
            }
        }
    }
}
