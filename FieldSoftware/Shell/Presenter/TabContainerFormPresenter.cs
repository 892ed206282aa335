/*
 * Presents a form whose tabs come from the IChildPresenter registrations in the IoC container, one
 * tab per registration key. Each tab's presenter is built when its tab is asked for, starting with
 * the tab selected at construction. A Cache maps tab names to presenters and is filled by
 * resolving and attaching the named presenter. Tab changes come either from the view's TabChanged
 * event or from a ChangeTab message, which sets the selected tab. Disposal unhooks both sources
 * and disposes every presenter created.
 */
namespace CalvaVo.FieldSoftware.Shell.Presenter {
    using System;
    using System.Collections.Generic;
    using CalvaVo.FieldSoftware;
    using CalvaVo.FieldSoftware.Collections;
    using CalvaVo.FieldSoftware.IocContainer;
    using CalvaVo.FieldSoftware.Presenter;
    using CalvaVo.FieldSoftware.Shell;
    using CalvaVo.FieldSoftware.Shell.Messages;
    using CalvaVo.FieldSoftware.Shell.View;

    public class TabContainerFormPresenter : BasePresenter {
        private ITabContainerForm view;
        private IMediator mediator;
        private Cache<string, IChildPresenter> tabPages;

        public TabContainerFormPresenter(ITabContainerForm view, IContainer container, IMediator mediator) {
            this.view = view;
            this.mediator = mediator;
            
            this.tabPages = new Cache<string, IChildPresenter>();
            // Factory for a tab name: it resolves the IChildPresenter registered under that name
            // and attaches its view to this form before returning it.
            this.tabPages.OnMissing = key => {
                var childPresenter = container.GetInstance<IChildPresenter>(key);
                childPresenter.Attach(view);
                return childPresenter;
            };

            // Each key under IChildPresenter in the container model becomes a tab, so the tab
            // names match the names the factory resolves.
            foreach(var tabPageInstanceBuilderPair in container.Model.Get(typeof(IChildPresenter))) {
                view.ConfigureTab(tabPageInstanceBuilderPair.Key);
            }

            this.view.TabChanged += OnTabChanged;
            this.mediator.Subscribe<ChangeTab>(OnChnageTab);
            // The tab shown first is built at once, so it has content without waiting for a
            // TabChanged event.
            this.tabPages.Get(this.view.SelectedTabName);
        }

        public string Title {
            set {
                this.view.Title = value;
            }
        }

        public void Display() {
            this.view.Display();
        }

        /// <summary>
        /// The size is set before Display so the form opens at that width and height.
        /// </summary>
        public void Display(int width, int height) {
            this.view.Width = width;
            this.view.Height = height;
            this.view.Display();
        }

        private void OnChnageTab(ChangeTab msg) {
            this.view.SelectedTabName = msg.TabName;
        }

        private void OnTabChanged(object sender, EventArgs e) {
            this.tabPages.Get(this.view.SelectedTabName);
        }

        protected override void DisposeManaged() {
            if(this.view != null) {
                this.view.TabChanged -= OnTabChanged;
                this.view.SafeDispose();
            }

            if(this.mediator != null) {
                this.mediator.Unsubscribe<ChangeTab>(OnChnageTab);
            }

            if(this.tabPages != null) {
                // Only presenters that were actually built hold views to dispose; tabs that were
                // never shown have no entry.
                this.tabPages.ForEach(item => item.Value.SafeDispose());
            }

            this.view = null;
            this.mediator = null;
            this.tabPages = null;
        }
    }
}
