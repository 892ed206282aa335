/*
 * A fake profile-extraction page view records the last graph it was asked to show and lets a test
 * raise Extract, Cancel and ModeChanged. Invoke runs the action at once on the caller's thread.
 * After Dispose, Invoke throws the InvalidOperationException a WinForms control without a handle
 * gives, so a test can see what a presenter does when work ends after the page has closed.
 */
using System;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>As the page's view: once disposed, updating it (Invoke) throws.</summary>
    internal sealed class ProfilePage : FakeView, IOrionProfileExtractionPage
    {
        private EventHandler cancel;
        private EventHandler extract;
        public bool Disposed { get; private set; }
        void ISynchronizer.Invoke(Action action)
        {
            if (Disposed) throw new InvalidOperationException("Cannot call Invoke or BeginInvoke on a control until the window handle is created");
            action();
        }
        void IDisposable.Dispose() { Disposed = true; }
        /// <summary>
        /// This needs a presenter to have subscribed first. With no handler, calling the null
        /// delegate throws.
        /// </summary>
        public void RaiseExtract() { extract(this, EventArgs.Empty); }
        public ProfileDataGraph LastGraph { get; private set; }
        public object DataContext { set { } }
        /// <summary>
        /// Default serial number handed to the presenter when it reads the field.
        /// </summary>
        public string SerialNumberText { get; set; } = "40123456";
        public string GraphUnit { get { return "Gallons"; } }
        public void ShowGraph(ProfileDataGraph graph, string period) { LastGraph = graph; }
        public void ShowSavedFiles(FileTreeViewModel files) { }
        public void RaiseMode(ProfileExtractionMode mode) { ModeChanged(this, new EventArgs<ProfileExtractionMode>(mode)); }
        public void RaiseCancel() { cancel(this, EventArgs.Empty); }
        public event EventHandler<EventArgs<ProfileExtractionMode>> ModeChanged;
        public event EventHandler Extract { add { extract += value; } remove { extract -= value; } }
        public event EventHandler Cancel { add { cancel += value; } remove { cancel -= value; } }
        /// <summary>
        /// These events are never raised by the tests, so their handlers are discarded.
        /// </summary>
        public event EventHandler Save { add { } remove { } }
        public event EventHandler ClearData { add { } remove { } }
        public event EventHandler<EventArgs<DateTime>> SelectedDateChanged { add { } remove { } }
        public event EventHandler<EventArgs<string>> SelectedPeriodChanged { add { } remove { } }
        public event EventHandler GraphUnitChanged { add { } remove { } }
    }
}
