/*
 * Holds the bindable state for a network test dialog. It keeps a StartupTaskState for each step
 * (checking encoder, starting modem, registering, sending data, refreshing data), along with the
 * status, cancel and title texts and the encoder and retry visibility flags. Each of these
 * properties stores its value through the inherited Set helper. The current StartupTask is a plain
 * auto-property that does not go through Set. The constructor sets the encoder, modem, sending and
 * refreshing states to Pending and begins at the encoder check.
 */
using System.Threading.Tasks;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
	public class NetworkTestInputViewModel : SynchronizedBaseEntity
	{
		private bool retryVisible = false;
		private bool encoderVisible;
		private StartupTaskState checkingEncoder;
		private StartupTaskState startingModem;
		private StartupTaskState registering;
		private StartupTaskState sendingData;
		private StartupTaskState refreshingData;
		private string statusText;
		private string cancelText;
		private string titleText;

		public NetworkTestInputViewModel()
		{
			this.checkingEncoder = StartupTaskState.Pending;
			this.startingModem = StartupTaskState.Pending;
			this.sendingData = StartupTaskState.Pending;
			this.refreshingData = StartupTaskState.Pending;
			// The cancel button label starts as "Cancel"; callers can replace it through
			// CancelText.
			this.cancelText = "Cancel";
			this.encoderVisible = true;

			// The dialog opens on the encoder-check step, which is why encoderVisible is set true
			// just above.
			this.Task = StartupTask.CheckingEncoder;
		}

		public bool EncoderVisible
		{
			get { return this.encoderVisible; }
			set { this.Set(ref this.encoderVisible, value); }
		}

		public StartupTaskState CheckingEncoder
		{
			get { return this.checkingEncoder; }
			set { this.Set(ref this.checkingEncoder, value); }
		}

		public StartupTaskState StartingModem
		{
			get { return this.startingModem; }
			set { this.Set(ref this.startingModem, value); }
		}

		public StartupTaskState Registering
		{
			get { return this.registering; }
			set { this.Set(ref this.registering, value); }
		}

		public StartupTaskState SendingData
		{
			get { return this.sendingData; }
			set { this.Set(ref this.sendingData, value); }
		}

		public StartupTaskState RefreshingData
		{
			get { return this.refreshingData; }
			set { this.Set(ref this.refreshingData, value); }
		}

		/// <summary>
		/// This property bypasses Set, so assigning Task only stores the value.
		/// </summary>
		public StartupTask Task { get; set; }

		public bool RetryVisible
		{
			get { return this.retryVisible; }
			set { this.Set(ref this.retryVisible, value); }
		}

		public string StatusText
		{
			get { return this.statusText; }
			set { this.Set(ref this.statusText, value); }
		}

		public string CancelText
		{
			get { return this.cancelText; }
			set { this.Set(ref this.cancelText, value); }
		}

		public string TitleText
		{
			get { return this.titleText; }
			set { this.Set(ref this.titleText, value); }
		}
	}
}
