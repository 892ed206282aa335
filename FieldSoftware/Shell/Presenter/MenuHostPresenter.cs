/*
 * Hosts one page presenter at a time in the menu host shell and drives navigation between pages.
 * Every IPagePresenter name registered in the container becomes a menu entry. Choosing one, or a
 * ChangePage message, disposes the current page, then resolves and attaches the named presenter on
 * the view's thread. A stack of HistoryEntry objects records earlier pages for BackPage messages,
 * which the right soft key publishes unless a RightSoftKeyPressed handler cancels it. Title and
 * soft-key text are handed to CultureHelper, while an ApplicationShellViewModel is bound to the
 * view once Display runs.
 */
using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Shell.View;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.Shell.Model;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Shell.Properties;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware.Shell.Presenter
{

    public class MenuHostPresenter : BasePresenter, IMenuHost
    {
        /// <summary>
        /// A page name plus a Back action that, on the view's thread, disposes the host's current
        /// page, then resolves and attaches a fresh presenter for that name.
        /// </summary>
        public class HistoryEntry
        {
            public HistoryEntry(string pageName)
            {
                PageName = pageName;
                // Back never touches backStack; callers pop or clear it themselves.
                Back = (pres) =>
                {
                    ((ISynchronizer)pres.view).Invoke(() =>
                    {
                        // Disposes currentMenu with no null check, so a page must already be
                        // attached.
                        pres.currentMenu.Dispose();
                        pres.currentMenuName = PageName;
                        pres.currentMenu = pres.container.GetInstance<IPagePresenter>(PageName);
                        pres.currentMenu.Attach(pres);
                        return;
                    });
                };
            }

            public string PageName
            {
                get;
                set;
            }
            public Action<MenuHostPresenter> Back
            {
                get;
                set;
            }
        }

            private IMenuHostShell view;
    private IMediator mediator;
    private IContainer container;
    private CultureHelper cultureHelper;
    private ITextDialogDisplayer textDialogDisplayer;
    /// <summary>
    /// Top is the most recent earlier page; SetPage pushes when history is preserved, and
    /// AddToHistory pushes too.
    /// </summary>
    private Stack<HistoryEntry> backStack;
    private IPagePresenter currentMenu;
    /// <summary>
    /// Assigned before the presenter is created, so it names the page shown or about to be shown.
    /// </summary>
    private string currentMenuName;
    private ApplicationShellViewModel model;
    public MenuHostPresenter(IMenuHostShell view, IMediator mediator, IContainer container, CultureHelper cultureHelper, ITextDialogDisplayer textDialogDisplayer)
        {
            this.view = view;
            this.mediator = mediator;
            this.container = container;
            this.cultureHelper = cultureHelper;
            this.textDialogDisplayer = textDialogDisplayer;
            this.backStack = new Stack<HistoryEntry>();
            this.model = new ApplicationShellViewModel();

        // Puts this host and the view into the container as IMenuHost and IView before any page is
        // resolved.
        this.container.Inject((IMenuHost)this);
        this.container.Inject((IView)this.view);

        // The Exit entry only publishes ExitApplication.
        this.view.ConfigureMenu( "Exit", () => this.mediator.Publish( new ExitApplication() ));

        // Adds a menu entry for every registered page presenter name.
        foreach( var page in (IEnumerable<KeyValuePair<string, IInstanceBuilder>>)this.container.Model.Get(typeof(IPagePresenter)) )
        {
            ConfigureMenu(page.Key);
        }
        
        mediator.Subscribe<ChangePage>(this.OnChangeMenuPage);
        mediator.Subscribe<BackPage>(this.OnBackPage);
        mediator.Subscribe<ClearBackHistory>(this.OnClearBackHistory);

        view.Left += OnLeft;
        view.Right += OnRight;
    }

        /// <summary>
        /// Menu selection always preserves history.
        /// </summary>
        private void ConfigureMenu(string pageName)
        {
            this.view.ConfigureMenu(pageName, () => SetPage(pageName, true));
        }
    /// <summary>
    /// Shows the first page. If the license is not yet accepted, it shows the license presenter and
    /// disposes it. Only then does it set the model's synchronizer and data context and display the
    /// shell.
    /// </summary>
    public void Display(string firstPage)
    {
        SetPage(firstPage, false);
        
        if (!LicensePresenter.HasAcceptedLicense)
        {
            using (var licensePresenter = container.GetInstance<LicensePresenter>())
            {
                licensePresenter.Display();
            }
        }
        
        model.Synchronizer = (ISynchronizer)this.view;
        this.view.DataContext = model;
        this.view.Display();
    }

    private void OnBackPage(BackPage args)
    {
        // With a DefaultPage set, an empty stack or a request for more steps than the stack holds
        // discards history and returns to DefaultPage.
        if ( DefaultPage.HasValue() && (backStack.Count == 0 || backStack.Count < args.Count))
        {
            this.backStack.Clear();
            var backPage = new HistoryEntry(DefaultPage);
            // The default page is shown without being pushed, so history stays empty.
            backPage.Back((MenuHostPresenter)this);
            return;
        }

        // Pops up to args.Count entries, running each Back. For stack A,B,C with C on top and
        // Count 2, C is attached, then B, leaving A. Without a DefaultPage an empty stack does
        // nothing.
        while (backStack.Count > 0 && args.Count > 0)
        {
            backStack.Pop().Back((MenuHostPresenter)this);
            // Decrements the message's own Count, so the published message is changed.
            args.Count--;
        }
    }

    private void OnChangeMenuPage(ChangePage args)
    {
        SetPage( args.PageName, args.PreserveHistory );
    }

    private void OnClearBackHistory(ClearBackHistory args)
    {
        // The message itself decides how the stack is changed.
        args.Apply(backStack);
    }

    private void OnLeft( object sender, EventArgs e )
    {
        mediator.Publish( new LeftSoftKeyPressed() );
    }

    /// <summary>
    /// Any RightSoftKeyPressed subscriber can set Cancel to stop the default back navigation.
    /// </summary>
    private void OnRight( object sender, EventArgs e )
    {
        RightSoftKeyPressed args = new RightSoftKeyPressed();

        mediator.Publish( args );
        if (!args.Cancel)
            mediator.Publish(new BackPage());
    }

    /// <summary>
    /// Pushes in enumeration order, so the last name given is the first one back navigation returns
    /// to: for "A","B", B comes back first.
    /// </summary>
    public void AddToHistory(IEnumerable<string> pages)
    {
        foreach (string currentMenuName in pages)
        {
            backStack.Push(new HistoryEntry(currentMenuName));
        }
    }

    /// <summary>
    /// An unknown name shows the Missing Page dialog and changes nothing. Otherwise the current
    /// page is disposed on the view's thread, its name is pushed if history is preserved, and the
    /// new presenter is resolved and attached in a second Invoke.
    /// </summary>
    private void SetPage(string pageName, bool preserveHistory)
    {
        if (!((LazyDictionary<string, IInstanceBuilder>)container.Model.Get(typeof(IPagePresenter))).ContainsKey(pageName))
        {
            textDialogDisplayer.ShowOn(this.view, string.Format(Resources.Missing_page_named, pageName), Resources.Missing_Page, TextDialogButtons.OK);
            return;
        }

        // Skipped for the first page, so no history entry is pushed when nothing is shown yet.
        if (currentMenuName != null)
        {
            if (currentMenu != null)
                view.Invoke(() => currentMenu.Dispose());

            if (preserveHistory) backStack.Push(new HistoryEntry(currentMenuName));
        }

        // Set before the Invoke so the check inside it can tell whether a later SetPage changed
        // the target.
        currentMenuName = pageName;
        
        view.Invoke(() =>
        {
            // Attaches only if currentMenuName still matches when this delegate runs, so a newer
            // request is not overwritten.
            if (string.Equals(currentMenuName, pageName))
            {
                var page = container.GetInstance<IPagePresenter>(pageName);
                currentMenu = page;
                currentMenu.Attach(this);
            }
        });
    }

    public string ApplicationTitle
    {
        set { this.view.ApplicationTitle = value; }
    }

    public string CurrentPage
    {
        get { return this.currentMenuName;  }
    }

    public string DefaultPage { get; set; }

    public bool IsMenuVisible
    {
        get { return this.view.IsMenuVisible; }
    }

    /// <summary>
    /// The text setters register the assignment with cultureHelper under a fixed key instead of
    /// writing the model directly; the getters return what the model holds.
    /// </summary>
    public string Title
    {
        get
        {
            return this.model.Title;
        }
        set
        {
            this.cultureHelper.Add("Title", () => this.model.Title = value);
        }
    }

    public string LeftText
    {
        get
        {
            return model.LeftText;
        }
        set
        {
            this.cultureHelper.Add("LeftText", () => this.model.LeftText = value);
        }
    }

    /// <summary>
    /// The enabled flags bypass cultureHelper and write the model directly.
    /// </summary>
    public bool LeftEnabled
    {
        get
        {
            return model.LeftEnabled;
        }
        set
        {
            this.model.LeftEnabled = value;
        }
    }

    public string RightText
    {
        get
        {
            return model.RightText;
        }
        set
        {
            this.cultureHelper.Add("RightText", () => this.model.RightText = value);
        }
    }

    public bool RightEnabled
    {
        get
        {
            return model.RightEnabled;
        }
        set
        {
            this.model.RightEnabled = value;
        }
    }


    #region implement IMenuHost
    /// <summary>
    /// These IMenuHost members forward to the shell view; AddMenu and AddMenuSeperator return this
    /// for chaining.
    /// </summary>
    public void AddIcon(string key)
    {
        this.view.AddIcon(key);
    }

    public void AddIcon(string key, Action click)
    {
        this.view.AddIcon(key, click);
    }

    public IMenuHost AddMenu(string menuTitle)
    {
        this.view.AddMenu(menuTitle);
        return this;
    }

    public IMenuHost AddMenu(string menuTitle, string resourcesString)
    {
        this.view.AddMenu(menuTitle, resourcesString);
        return this;
    }

    public IMenuHost AddMenuSeperator()
    {
        this.view.AddMenuSeperator();
        return this;
    }

    public void ClearIcons()
    {
        this.view.ClearIcons();
    }

    public void ClearMenus()
    {
        this.view.ClearMenus();
    }

    public void ConfigureMenu(string menuTitle, Action action)
    {
        this.view.ConfigureMenu(menuTitle, action);
    }

    public void Invalidate( Action action )
    {
        this.view.Invalidate(action);
    }

    public void UnconfigureMenu(string menuTitle)
    {
        this.view.UnconfigureMenu(menuTitle);
    }

    /// <summary>
    /// Handlers are stored on the view's Activated event, not on this presenter.
    /// </summary>
    public event EventHandler Activated
    {
        add { this.view.Activated += value; }
        remove { this.view.Activated -= value; }
    }

    #endregion
    #region Implement IParentPresenter

    /// <summary>
    /// Child views are attached to the shell through its IParentView side.
    /// </summary>
    public void Attach(IChildView child)
    {
        ((IParentView)this.view).Attach(child);
    }

    #endregion

    /// <summary>
    /// Disposes the current page before the view that shows it, then unhooks soft keys, mediator
    /// subscriptions and cultureHelper; each field is nulled so repeated disposal skips it.
    /// </summary>
    protected override void DisposeManaged()
    {
        
        if (currentMenu != null)
        {
            this.currentMenu.SafeDispose();
            currentMenu = null;
        }

        if (view != null)
        {
            view.Left -= OnLeft;
            view.Right -= OnRight;
            this.view.SafeDispose();
            view = null;
        }

        if (mediator != null)
        {
            mediator.Unsubscribe<ChangePage>(this.OnChangeMenuPage);
            mediator.Unsubscribe<BackPage>(this.OnBackPage);
            mediator.Unsubscribe<ClearBackHistory>(this.OnClearBackHistory);
            mediator = null;
        }

        if (cultureHelper != null)
        {
            cultureHelper.SafeDispose();
            cultureHelper = null;
        }
    }
}
}
