using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    /// <summary>
    /// The "IR Programming" application. Read tries each endpoint family in turn
    /// (ShortCircuitIRActions: the first family whose read succeeds is the endpoint's), then puts
    /// that family's presenter on the details view and the status panel of the endpoint's type
    /// below it.
    /// </summary>
    public class OrionIRProgrammingPagePresenter : BasePresenter, IChildPresenter
    {
        private IOrionIRProgrammingPage view;
        private IMediator mediator;
        private Func<string, IStatusPanelPresenter> statusPanelPresenterFactory;
        private OrionIRProgramingPageViewModel model;
        private BaseOrionIRProgrammingPresenter familyPresenter;
        private IStatusPanelPresenter statusPanelPresenter;
        private Func<OrionMeIRProgrammingAdvancedFunctionPresenter> advancedFunctionPresenterFactory;
        private OrionMeIRProgrammingAdvancedFunctionPresenter advancedFunctionPresenter;
        private Func<IOrionCellularV5IRCommunications> v5Communications;
        private EndpointUtilitySettings settings;
        private Func<IOrionV5CellularAdvancedIrView> v5AdvancedViewFactory;
        private OrionV5CellularAdvancedIrPagePresenter v5AdvancedPresenter;

        /// <summary>
        /// The endpoint families in the order Read tries them. A family is a read that fills
        /// OrionIRData (throwing or adding messages when the endpoint is not of the family) and
        /// the presenter that programs it.
        /// </summary>
        private List<IRProgrammingFamily> families;

        private readonly object readLock = new object();

        public OrionIRProgrammingPagePresenter(IOrionIRProgrammingPage view, IMediator mediator,
            Func<IOrionMeIRCommunications> meCommunications,
            Func<IOrionCeIRCommunications> ceCommunications,
            Func<IOrionCellularV5IRCommunications> v5Communications,
            Func<IOrionWMBusIRCommunications> wmbusCommunications,
            Func<string, IStatusPanelPresenter> statusPanelPresenterFactory,
            EndpointUtilitySettings settings,
            Func<NetworkTestDialogPresenter> networkTestPresenter,
            Func<INetworkTestDialog> networkView, ITextDialogDisplayer textDialogDisplayer)
        {
            this.view = view;
            this.mediator = mediator;
            this.statusPanelPresenterFactory = statusPanelPresenterFactory;
            this.v5Communications = v5Communications;
            this.settings = settings;

            families = new List<IRProgrammingFamily>
            {
                new IRProgrammingFamily(
                    data =>
                    {
                        using (var coms = meCommunications())
                        {
                            OrionMeIRProgrammingPresenter.Read(coms, data);
                        }
                    },
                    data => new OrionMeIRProgrammingPresenter(view.Details, data, mediator, meCommunications, settings)),
                new IRProgrammingFamily(
                    data =>
                    {
                        using (var coms = ceCommunications())
                        {
                            OrionCeIRProgrammingPresenter.Read(coms, data);
                        }
                    },
                    data => new OrionCeIRProgrammingPresenter(view.Details, data, mediator, ceCommunications, settings)),
                new IRProgrammingFamily(
                    data =>
                    {
                        using (var coms = v5Communications())
                        {
                            OrionCellularV5IRProgrammingPresenter.Read(coms, data);
                        }
                    },
                    data => new OrionCellularV5IRProgrammingPresenter(view.Details, data, mediator, v5Communications, networkTestPresenter, networkView(), settings, textDialogDisplayer)),
                new IRProgrammingFamily(
                    data =>
                    {
                        using (var coms = wmbusCommunications())
                        {
                            OrionwMBusIRProgrammingPresenter.Read(coms, data);
                        }
                    },
                    data => new OrionwMBusIRProgrammingPresenter(view.Details, data, mediator, wmbusCommunications, settings)),
            };

            model = new OrionIRProgramingPageViewModel();
            model.Synchronizer = view;
            model.IRData = CreateEmptyData();
            view.DataContext = model;
            view.Details.DataContext = model.IRData;

            view.Read += OnRead;
            view.Details.Read += OnRead;
            mediator.Subscribe<OrionMeUnitChanged>(OnUnitChanged);
            mediator.Subscribe<ExtendedStatusChanged>(OnExtendedStatusChanged);
            mediator.Subscribe<IRDataUpdated>(OnIRDataUpdated);
        }

        /// <summary>
        /// With the ME advanced functions (shown below the details after an ME read) and the V5
        /// options (after a V5 read).
        /// </summary>
        public OrionIRProgrammingPagePresenter(IOrionIRProgrammingPage view, IMediator mediator,
            Func<IOrionMeIRCommunications> meCommunications,
            Func<IOrionCeIRCommunications> ceCommunications,
            Func<IOrionCellularV5IRCommunications> v5Communications,
            Func<IOrionWMBusIRCommunications> wmbusCommunications,
            Func<string, IStatusPanelPresenter> statusPanelPresenterFactory,
            EndpointUtilitySettings settings,
            Func<NetworkTestDialogPresenter> networkTestPresenter,
            Func<INetworkTestDialog> networkView, ITextDialogDisplayer textDialogDisplayer,
            Func<OrionMeIRProgrammingAdvancedFunctionPresenter> advancedFunctionPresenterFactory,
            Func<IOrionV5CellularAdvancedIrView> v5AdvancedViewFactory)
            : this(view, mediator, meCommunications, ceCommunications, v5Communications, wmbusCommunications, statusPanelPresenterFactory, settings, networkTestPresenter, networkView, textDialogDisplayer)
        {
            this.advancedFunctionPresenterFactory = advancedFunctionPresenterFactory;
            this.v5AdvancedViewFactory = v5AdvancedViewFactory;
        }

        /// <summary>
        /// What the details view shows before the first read: nothing to act on yet.
        /// </summary>
        private OrionIRData CreateEmptyData()
        {
            var data = new OrionIRData();
            data.ActionsEnabled = false;
            data.ReadingReadOnly = true;
            data.ListenVisible = false;
            data.Synchronizer = view.Details;
            return data;
        }

        private void OnRead(object sender, EventArgs e)
        {
            ReadEndpoint();
        }

        private void OnReadRequested(object sender, EventArgs e)
        {
            ReadEndpoint();
        }

        /// <summary>
        /// The endpoint took a new type (Make ADE / Make ELCD): read it again, so the page and
        /// the status panel show what it is now.
        /// </summary>
        private void OnExtendedStatusChanged(ExtendedStatusChanged message)
        {
            ReadEndpoint();
        }

        /// <summary>
        /// The V5 network test reads the endpoint again over its open connection: the V5 options
        /// follow the data read.
        /// </summary>
        private void OnIRDataUpdated(IRDataUpdated message)
        {
            if (v5AdvancedPresenter == null || !model.V5FunctionsVisible || message.IRData == model.IRData)
            {
                return;
            }

            model.IRData = message.IRData;
            v5AdvancedPresenter.Attach(model);
        }

        private void OnUnitChanged(OrionMeUnitChanged message)
        {
            model.IRData = message.Data;
        }

        /// <summary>
        /// Reads the endpoint at the IR head. On Cancel after a failure the view keeps what it
        /// showed, with its controls enabled again.
        /// </summary>
        private void ReadEndpoint()
        {
            // A second click while a read is running is dropped.
            if (!System.Threading.Monitor.TryEnter(readLock))
            {
                return;
            }

            try
            {
                var previous = model.IRData;
                model.ReadEnabled = false;
                previous.ActionsEnabled = false;
                previous.ReadActionEnabled = false;

                OrionIRData data = null;
                IRProgrammingFamily family = null;

                this.AttemptIRAction(view, (self, errors) =>
                {
                    var attempt = new OrionIRData();
                    var index = errors.ShortCircuitIRActions(
                        families.Select(item => (Action<IList<string>>)(messages => item.Read(attempt))).ToArray());
                    if (index < families.Count)
                    {
                        data = attempt;
                        family = families[index];
                    }
                });

                if (data == null)
                {
                    previous.ActionsEnabled = familyPresenter != null;
                    previous.ReadActionEnabled = true;
                    model.ReadEnabled = true;
                    return;
                }

                // The view's controls are created and swapped on its own thread.
                view.Invoke(() => ShowRead(data, family));
            }
            finally
            {
                System.Threading.Monitor.Exit(readLock);
            }
        }

        private void ShowRead(OrionIRData data, IRProgrammingFamily family)
        {
            if (view == null)
            {
                return;
            }

            if (familyPresenter != null)
            {
                familyPresenter.ReadRequested -= OnReadRequested;
                familyPresenter.SafeDispose();
            }

            if (statusPanelPresenter != null)
            {
                statusPanelPresenter.SafeDispose();
            }

            // The values read are the "before" columns of the next log row.
            data.MarkOriginalValues();
            if (data.NextUnitData != null)
            {
                data.NextUnitData.MarkOriginalValues();
            }

            model.IRData = data;
            model.TransmitterIdentity = data.GetTransmitterIdentity();
            model.ReadSuccessfull = true;
            model.ReadVisible = false;
            model.ReadingDetailsVisible = true;
            model.ExtendedStatusVisible = true;
            model.ReadEnabled = true;

            // A reading typed in (shown pink) is replaced by the one read.
            view.Details.SetReadingInputBackColor(data.InputBackColor.IsEmpty ? System.Drawing.SystemColors.Window : data.InputBackColor);

            familyPresenter = family.CreatePresenter(data);
            familyPresenter.ReadRequested += OnReadRequested;

            statusPanelPresenter = statusPanelPresenterFactory(data.EndpointType);
            statusPanelPresenter.Attach(data, view.StatusPanelHost);

            // The advanced functions are the ME family's; one presenter serves every ME read.
            model.AdvancedFunctionsVisible = familyPresenter is OrionMeIRProgrammingPresenter && advancedFunctionPresenterFactory != null;
            if (model.AdvancedFunctionsVisible)
            {
                if (advancedFunctionPresenter == null)
                {
                    advancedFunctionPresenter = advancedFunctionPresenterFactory();
                    advancedFunctionPresenter.Attach(view.AdvancedFunctionsHost);
                }
                advancedFunctionPresenter.Attach(data);
            }

            // The V5 (LTE) options: one view and presenter serve every V5 read.
            model.V5FunctionsVisible = familyPresenter is OrionCellularV5IRProgrammingPresenter && v5AdvancedViewFactory != null;
            if (model.V5FunctionsVisible)
            {
                if (v5AdvancedPresenter == null)
                {
                    var v5View = v5AdvancedViewFactory();
                    v5AdvancedPresenter = new OrionV5CellularAdvancedIrPagePresenter(v5View, v5Communications, settings);
                    view.V5FunctionsHost.Attach(v5View);
                }
                v5AdvancedPresenter.Attach(model);
            }

            mediator.Publish(new IRDataUpdated(data));
        }

        public void Attach(IParentView parentView)
        {
            parentView.Attach(view);
        }

        protected override void DisposeManaged()
        {
            if (mediator != null)
            {
                mediator.Unsubscribe<OrionMeUnitChanged>(OnUnitChanged);
                mediator.Unsubscribe<ExtendedStatusChanged>(OnExtendedStatusChanged);
                mediator.Unsubscribe<IRDataUpdated>(OnIRDataUpdated);
            }

            if (familyPresenter != null)
            {
                familyPresenter.ReadRequested -= OnReadRequested;
                familyPresenter.SafeDispose();
                familyPresenter = null;
            }

            if (statusPanelPresenter != null)
            {
                statusPanelPresenter.SafeDispose();
                statusPanelPresenter = null;
            }

            if (advancedFunctionPresenter != null)
            {
                advancedFunctionPresenter.SafeDispose();
                advancedFunctionPresenter = null;
            }

            if (v5AdvancedPresenter != null)
            {
                v5AdvancedPresenter.SafeDispose();
                v5AdvancedPresenter = null;
            }

            if (view != null)
            {
                view.Read -= OnRead;
                view.Details.Read -= OnRead;
                view.Remove();
                view.SafeDispose();
                view = null;
            }

            mediator = null;
        }

        /// <summary>
        /// One endpoint family: how to read it and which presenter programs it.
        /// </summary>
        private class IRProgrammingFamily
        {
            public IRProgrammingFamily(Action<OrionIRData> read, Func<OrionIRData, BaseOrionIRProgrammingPresenter> createPresenter)
            {
                Read = read;
                CreatePresenter = createPresenter;
            }

            public Action<OrionIRData> Read { get; private set; }

            public Func<OrionIRData, BaseOrionIRProgrammingPresenter> CreatePresenter { get; private set; }
        }
    }
}
