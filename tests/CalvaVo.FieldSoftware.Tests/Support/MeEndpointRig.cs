using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.View;
using EndpointStandIn;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>The ME stand-in core on its own thread, joined to the program by an in-memory pipe.</summary>
    internal sealed class MeEndpointRig : EndpointRig
    {
        public MeEndpointRig(MeEndpointState state)
            : this(new MeEndpoint(state) { RequireWakeup = true })
        {
        }

        private MeEndpointRig(MeEndpoint endpoint)
            : base(endpoint.Run, endpoint.Stop)
        {
            Endpoint = endpoint;
        }

        public MeEndpoint Endpoint { get; private set; }
    }

    /// <summary>Answers the TextDialogs an action shows (on the test's thread) with the first of the given buttons each has.</summary>
    internal static class Dialogs
    {
        /// <summary>Runs action; returns the captions of the dialogs answered, in order.</summary>
        public static IList<string> Answering(Action action, params string[] buttons)
        {
            var answered = new List<string>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (var dialog in Application.OpenForms.OfType<TextDialog>().ToList())
                    {
                        var target = Buttons(dialog).FirstOrDefault(b => buttons.Contains(b.Text.Replace("&", "")));
                        if (target != null)
                        {
                            answered.Add(dialog.Text);
                            target.PerformClick();
                        }
                    }
                };
                timer.Start();
                action();
                timer.Stop();
            }
            return answered;
        }

        private static IEnumerable<Button> Buttons(Control control)
        {
            foreach (Control child in control.Controls)
            {
                var button = child as Button;
                if (button != null) yield return button;
                foreach (var inner in Buttons(child)) yield return inner;
            }
        }
    }
}
