using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Messages;

namespace CalvaVo.FieldSoftware.Presenter
{
    /// <summary>
    /// Keeps culture-dependent values current: each action runs when it is added, and again on
    /// every CultureChanged message until the helper is disposed. Adding under a key that is
    /// already held replaces the earlier action.
    /// </summary>
    public class CultureHelper : IDisposable
    {
        private readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();
        private IMediator mediator;

        public CultureHelper(IMediator mediator)
        {
            this.mediator = mediator;
            this.mediator.Subscribe<CultureChanged>(OnCultureChanged);
        }

        public void Add(string key, Action action)
        {
            actions[key] = action;
            action();
        }

        private void OnCultureChanged(CultureChanged message)
        {
            foreach (var action in new List<Action>(actions.Values))
            {
                action();
            }
        }

        public void Dispose()
        {
            if (mediator != null)
            {
                mediator.Unsubscribe<CultureChanged>(OnCultureChanged);
                mediator = null;
            }
            actions.Clear();
        }
    }
}
