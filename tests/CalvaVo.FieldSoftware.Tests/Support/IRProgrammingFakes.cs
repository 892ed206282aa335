/*
 * Gives the IR programming presenters views that draw nothing. FakeView implements IChildView with
 * empty members and runs Invoke's action at once on the calling thread. FakePage hands out one
 * shared FakeDetails and serves as its own V5 functions host. FakeDetails keeps every subscribed
 * handler per event name, so a test can raise Read, Program, Start and the others. FakeStatusPanel
 * accepts attachments and ignores them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Tests
{
    internal class FakeView : IChildView
    {
        /// <summary>
        /// Updates passed through Invoke therefore happen synchronously, before the call returns.
        /// </summary>
        public void Invoke(Action action) { action(); }
        public void Add(IList controls) { }
        public void Remove() { }
        public void Dispose() { }
        public void AddKeyHandler(KeyHandlerType type, Func<bool> action, int keyCount, params char[] keysPressed) { }
        public void AddKeyHandler(KeyHandlerType type, Func<bool> action, params char[] keysPressed) { }
        public void AddKeyHandler(KeyHandlerType type, Action action, int keyCount, params char[] keysPressed) { }
        public void AddKeyHandler(KeyHandlerType type, Action action, params char[] keysPressed) { }
        public void ChangeCulture(CultureInfo culture) { }
    }

    internal sealed class FakePage : FakeView, IOrionIRProgrammingPage, IParentView
    {
        private readonly FakeDetails details = new FakeDetails();
        public object DataContext { set { } }
        public IOrionIRProgrammingDetailsUserControl Details { get { return details; } }
        /// <summary>
        /// The status and advanced function hosts are null; only the V5 host is given, and it is
        /// the page itself, whose Attach ignores the child.
        /// </summary>
        public IParentView StatusPanelHost { get { return null; } }
        public IParentView AdvancedFunctionsHost { get { return null; } }
        public IParentView V5FunctionsHost { get { return this; } }
        public void Attach(IChildView child) { }
        public event EventHandler Read;
        /// <summary>
        /// Throws NullReferenceException when nothing has subscribed to Read.
        /// </summary>
        public void RaiseRead() { Read(this, EventArgs.Empty); }
        public FakeDetails DetailsView { get { return details; } }
    }

    internal sealed class FakeDetails : FakeView, IOrionIRProgrammingDetailsUserControl
    {
        private readonly Dictionary<string, EventHandler> handlers = new Dictionary<string, EventHandler>();
        /// <summary>
        /// Set through DataContext; anything that is not OrionIRData makes it null.
        /// </summary>
        public OrionIRData Data { get; private set; }
        public object DataContext { set { Data = value as OrionIRData; } }
        public void SetReadingInputBackColor(Color color) { }
        /// <summary>
        /// Throws KeyNotFoundException for a name that never had a subscriber.
        /// </summary>
        public void Raise(string name) { handlers[name](this, EventArgs.Empty); }
        /// <summary>
        /// Combines with the handlers already stored, so every subscriber to one event runs. For
        /// the first subscriber, TryGetValue leaves null, and combining null with the handler
        /// yields the handler alone.
        /// </summary>
        private void On(string name, EventHandler value) { EventHandler h; handlers.TryGetValue(name, out h); handlers[name] = (EventHandler)Delegate.Combine(h, value); }
        /// <summary>
        /// Removes one subscription and ignores names never subscribed. Removing the last handler
        /// leaves null stored under the name, so a later Raise of it throws.
        /// </summary>
        private void Off(string name, EventHandler value) { EventHandler h; if (handlers.TryGetValue(name, out h)) handlers[name] = (EventHandler)Delegate.Remove(h, value); }
        public event EventHandler Read { add { On("Read", value); } remove { Off("Read", value); } }
        public event EventHandler Program { add { On("Program", value); } remove { Off("Program", value); } }
        public event EventHandler Start { add { On("Start", value); } remove { Off("Start", value); } }
        public event EventHandler Stop { add { On("Stop", value); } remove { Off("Stop", value); } }
        public event EventHandler Pause { add { On("Pause", value); } remove { Off("Pause", value); } }
        public event EventHandler Listen { add { On("Listen", value); } remove { Off("Listen", value); } }
        public event EventHandler HighPower { add { On("HighPower", value); } remove { Off("HighPower", value); } }
        public event EventHandler ToggleUnit { add { On("ToggleUnit", value); } remove { Off("ToggleUnit", value); } }
        public event EventHandler RawReadingChanged { add { On("RawReadingChanged", value); } remove { Off("RawReadingChanged", value); } }
    }

    internal sealed class FakeStatusPanel : IStatusPanelPresenter
    {
        public void Attach(OrionIRData data, IParentView parent) { }
        public void Attach(Status status, IParentView parent) { }
        public void Dispose() { }
    }
}
