namespace CalvaVo.FieldSoftware.Orion.Messages
{

	/// <summary>
	/// Created when a <see cref="CalvaVo.FieldSoftware.Orion.ITransceiverProtocol"/> is opened.
	/// </summary>
	public class RadioCommunicationsOpened
	{
		/// <summary>
		/// Creates a new instance of the <see cref="RadioCommunicationsOpened"/> class.
		/// </summary>
		/// <param name="communications">The <see cref="ITransceiverProtocol"/> that was opened.</param>
        /// <param name="communicationsInstanceName"> The name of the <see cref="IInstance"/> that opened the communications.</param>
		public RadioCommunicationsOpened(ITransceiverProtocol communications, string communicationsInstanceName)
		{
			// Holds the opened interface and the name of the instance that opened it, so listeners
			// can tell which instance is talking to the radio.
			this.Communications = communications;
            this.CommunicationsInstanceName = communicationsInstanceName;
		}

        /// <summary>
        /// Gets the radio communications interface that was opened.
        /// </summary>
        public ITransceiverProtocol Communications { get; private set; }

        /// <summary>
        /// Gets the name of the <see cref="IInstance"/> that opened the communications.
        /// </summary>
        public string CommunicationsInstanceName { get; private set; }
	}
}
