namespace CalvaVo.FieldSoftware.Orion.CellularIRCommands
{
	/// <remarks/>
	public enum CellularIRCommand : byte
	{
		/// <remarks/>
		GetFirmwareVersion = 0x01,

		/// <remarks/>
		WakeupMessage,

		/// <remarks/>
		GetCurrentTime,

		/// <remarks/>
		SetCurrentTime,

		/// <remarks/>
		GetSerialNumber,

		/// <remarks/>
		SetSerialNumber,

		/// <remarks/>
		GetTransmitTimings,

		/// <remarks/>
		SetTransmitTimings,

		/// <remarks/>
		GetProfileTimings,

		/// <remarks/>
		SetProfileTimings,

		/// <remarks/>
		GetEndpointRunTime,

		/// <remarks/>
		GetHardwareVersion,

		/// <remarks/>
		SetHardwareVersion,

		/// <remarks/>
		GetProductCode,

		/// <remarks/>
		GetCurrentReading,

		/// <remarks/>
		SetCurrentReading,

		/// <remarks/>
		GetFullEncoderMessage,



		/// <remarks/>
		GetStatus = 0x13,

		/// <remarks/>
		SetStatus = 0x14,

		/// <remarks/>
		GetChannelConfiugration,

		/// <remarks/>
		SetChannelConfiguration,

		/// <remarks/>
		GetEncoderConfiguration,

		/// <remarks/>
		GetGPSCoordinates = 0x19,

		/// <remarks/>
		SetGPSCoordinates,

		/// <remarks/>
		GetOperatingMode,

		/// <remarks/>
		SetOperatingMode,

		/// <remarks/>
		GetNetworkType,

		/// <remarks/>
		SetNetworkType,

		/// <remarks/>
		GetModemHostConfiguration,

		/// <remarks/>
		SetModemHostConfiguration,

		/// <remarks/>
		GetModemProperties,

		/// <remarks/>
		ModemDataTaskStatus,

		/// <remarks/> 
		TurnOnModem,

		/// <remarks/>
		GetModemIdentifier,

		/// <remarks/>
		GetSIMCardIdentifier,

		/// <remarks/>
		SetModemMDNMIN,

		/// <remarks/>
		ChangeContinualTransmitMode,

		/// <remarks/>
		ForceModemRegistration,

		/// <remarks/>
		ModemPowerOnTest,

		/// <remarks/>
		ModemSoftReset,



		/// <remarks/>
		RunEEPROMTest = 0x4C,

		/// <remarks/>
		SetLCDState,

		/// <remarks/>
		GetResetCause,

		/// <remarks/>
		GetVWVoltage,

		/// <remarks/>
		ChangePowerRail,

		/// <remarks/>
		GetBatteryInfo,

		/// <remarks/>
		SetBatteryInfo,

		/// <remarks/>
		GetTemperature,

		/// <remarks/>
		ResetBatteryFuelGauge,



		/// <remarks/>
		GetNextScheduledTransmitTime = 0x57,



		/// <remarks/>
		GetSleepModeTime = 0x5B,



		/// <remarks/>
		ForceMeterRead = 0x60,



		/// <remarks/>
		ForceNetworkTransmit = 0x62,

		/// <remarks/>
		ForceDataMessage = 0x63,



		/// <remarks/>
		GetBootloaderVersion = 0x6D,



		/// <remarks/>
		GetHistoricalReadingsCount = 0x70,

		/// <remarks/>
		GetHistoricalData,

		/// <remarks/>
		ClearHistoricalData,

		/// <remarks/>
		GetRAM,

		/// <remarks/>
		SetRAM,

		/// <remarks/>
		GetFlash,



		/// <remarks/>
		SoftReset = 0x80,



		/// <remarks/>
		RunLowPowerTest = 0x84,



		/// <remarks/>
		BootloadEnter = 0x90,



		/// <remarks/>
		BootloadProgram = 0x93,

		/// <remarks/>
		BootloadAbort,



		/// <remarks/>
		IRBreakResponse = 0xFF
	}
}
