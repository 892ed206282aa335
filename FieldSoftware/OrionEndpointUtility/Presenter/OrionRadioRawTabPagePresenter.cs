/*
 * Drives a tab that sends raw hex commands over radio links and echoes received packets to the
 * view's console. Mediator messages for opened and closed links keep the dictionary of active
 * links, keyed by instance name. Each link gets a packet callback that feeds OnPacketReceived, and
 * the Send button is enabled while at least one link is held. The view's Send event supplies the
 * hex data and the expected response type, and OnSend sends the data to every held link. Disposal
 * detaches the view, unsubscribes from the mediator and removes each link's callback.
 */
using System;
using System.Linq;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Orion.Messages;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using System.Drawing;
using CalvaVo.FieldSoftware.WinForms;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    public class OrionRadioRawTabPagePresenter : BasePresenter, IChildPresenter
    {
        private IOrionRadioRawTabPage view;
        private IMediator mediator;
        /// <summary>
        /// Each entry keeps the handle returned by RegisterCallback, so that the same handle can
        /// later be passed to RemoveCallback when the link closes or the presenter is disposed.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, CommunicationsHolder> communications;
        private OrionRadioRawTabPageViewModel model;

        #region CommiunicationsHolder Class
        private class CommunicationsHolder
        {
            public ITransceiverProtocol Communications { get; set; }
            public ICallback Callback { get; set; }
        }
        #endregion

        public OrionRadioRawTabPagePresenter(IOrionRadioRawTabPage view,
                                                IMediator mediator)
        {
            this.view = view;
            this.mediator = mediator;
            communications = new System.Collections.Generic.Dictionary<string, CommunicationsHolder>();

            this.mediator.Subscribe<RadioCommunicationsClosed>(OnRadioCommunicationsClosed);
            this.mediator.Subscribe<RadioCommunicationsOpened>(OnRadioCommunicationsOpened);

            this.model = new OrionRadioRawTabPageViewModel();
            this.model.Synchronizer = this.view;
            this.view.DataContext = this.model;
            this.view.Send += OnSend;
        }

        private void OnPacketReceived(ParsedTransceiverReceivedPacket packet)
        {
            if (packet == null)
                return;

            // With a Source set, only packets from that source or with source 0 are shown. For
            // example, with Source 5, packets from 5 or 0 are written and a packet from 7 is
            // dropped. With no Source set, every packet is shown.
            if (model.Source != null)
            {
                 if((model.Source == packet.Source) || (packet.Source == 0))
                     Write(packet);
            }
            else
            {
                Write(packet);
            }
        }
        private void OnRadioCommunicationsClosed(RadioCommunicationsClosed msg)
        {
            // A close for an unknown name changes nothing in the dictionary, but SendEnabled is
            // still recomputed.
            if (communications.ContainsKey(msg.CommunicationsInstanceName))
            {
                CommunicationsHolder commHolder = communications[msg.CommunicationsInstanceName];
                commHolder.Communications.RemoveCallback(commHolder.Callback);
                communications.Remove(msg.CommunicationsInstanceName);
            }
            model.SendEnabled = communications.Count > 0;
        }

        private void OnRadioCommunicationsOpened(RadioCommunicationsOpened msg)
        {
            // The indexer replaces any existing entry with the same name rather than throwing, as
            // Add would.
            communications[msg.CommunicationsInstanceName] = new CommunicationsHolder()
            {
                Communications = msg.Communications,
                Callback = msg.Communications.RegisterCallback(OnPacketReceived)
            };
            model.SendEnabled = true;
        }

        private void OnSend(object sender, EventArgs<string, string> e)
        {
            // Separators are removed, so "0A 1B" and "0A-1B" both become "0A1B". The later Trim
            // only affects other whitespace at the ends, such as tabs or newlines.
            var messageData = e.Value1.Replace(" ", string.Empty)
                                      .Replace("-", string.Empty)
                                      .Trim();

            // Bytes are read in pairs, so an odd count like "0A1" would leave a lone digit with no
            // partner. Empty input passes this check and sends zero bytes.
            if (messageData.Length % 2 != 0)
            {
                TextDialog.ShowOn(view, "The data to send cannot have an odd number of digits: " + messageData, "Error Sending Command");
                return;
            }
                

            // Unlike the data, the expected type is not stripped of separators, so it must be
            // exactly two characters, such as "3F" for 0x3F.
            if (e.Value2.Length != 2)
            {
                TextDialog.ShowOn(view, "The expected response message type must be 2 digits: " + e.Value2, "Error Sending Command");
                return;
            }                

            // Takes every even index and parses the two hex digits starting there, so "0A1B"
            // becomes the bytes 0x0A and 0x1B. A non-hex pair throws a FormatException from
            // Convert.ToByte, refused like the checks above (on the event's worker thread it
            // would end the program).
            byte[] messageBytes;
            byte expectedResponse;
            try
            {
                messageBytes = Enumerable.Range(0, messageData.Length)
                                 .Where(x => x % 2 == 0)
                                 .Select(x => Convert.ToByte(messageData.Substring(x, 2), 16))
                                 .ToArray();

                expectedResponse = Convert.ToByte(e.Value2, 16);
            }
            catch (FormatException)
            {
                TextDialog.ShowOn(view, "The data to send and the expected response message type must be hex digits: " + messageData + ", " + e.Value2, "Error Sending Command");
                return;
            }

			// The sent bytes are echoed in green, as in "0A 1B", before any send. They appear even
			// when no link is open or a send times out.
			view.WriteLineToConsole(BitConverter.ToString(messageBytes).Replace('-', ' '), Color.Green);

			// The command goes to every held link in turn. A timeout on one link is logged in red
			// and the loop moves on to the next, while any other exception leaves the method.
			foreach (var comm in communications)
            {
                var communications = comm.Value.Communications;
                try
                {
                    communications.SendCommand(messageBytes, expectedResponse);
                }
                catch(TimeoutException)
                {
                    view.WriteLineToConsole("Command Timeout On " + comm.Key, Color.Red);
                }
            }
        }

        private void Write(ParsedTransceiverReceivedPacket packet)
        {
            // ToArray copies the stream's whole contents whatever its current position, and the
            // bytes are shown as space-separated hex.
            var payload = BitConverter.ToString(((System.IO.MemoryStream)packet.RawPacket.RawData).ToArray()).Replace('-', ' ');

            // Packets flagged invalid are shown in red, and valid ones in blue.
            var color = packet.RawPacket.IsValid ? Color.Blue : Color.Red;

            view.WriteLineToConsole(payload, color);
        }

        #region IChildPresenter Implemenation

        public void Attach(IParentView parentView)
        {
            parentView.Attach(view);
        }

        #endregion

        #region Disposable Overrides

        /// <summary>
        /// After the first call, all three fields are null, so a repeated call skips every block.
        /// </summary>
        protected override void DisposeManaged()
        {
            if (this.view != null)
            {
                view.Send -= OnSend;
                view.Remove();
                view.SafeDispose();
            }

            if (this.mediator != null)
            {
                mediator.Unsubscribe<RadioCommunicationsClosed>(OnRadioCommunicationsClosed);
                mediator.Unsubscribe<RadioCommunicationsOpened>(OnRadioCommunicationsOpened);
            }

            if (this.communications != null)
            {
                foreach (CommunicationsHolder commHolder in communications.Values)
                {
                    commHolder.Communications.RemoveCallback(commHolder.Callback);
                }
            }
            view = null;
            mediator = null;
            communications = null;
        }

        #endregion
    }
}
