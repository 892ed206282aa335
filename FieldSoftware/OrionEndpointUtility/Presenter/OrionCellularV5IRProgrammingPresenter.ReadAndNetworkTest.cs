using System;
using System.IO;
using System.Resources;
using System.Threading;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.Shell.Messages;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
	/// <summary>
	/// The rest of the V5 presenter: the read the IR Programming page tries, the network test run
	/// after Start, and Listen.
	/// </summary>
	public partial class OrionCellularV5IRProgrammingPresenter
	{
		/// <summary>
		/// Reads a V5 (LTE) endpoint into data. Throws when the endpoint does not answer the
		/// Aquarius protocol, so the page tries the next family.
		/// </summary>
		public static void Read(IOrionCellularV5IRCommunications coms, OrionIRData data)
		{
			var serialNumber = uint.Parse(coms.GetSerialNumber(Unit.Unit1));
			var version = coms.GetFirmwareVersion().Split('.');
			var bytes = new byte[4];
			for (var index = 0; index < 3; index++)
			{
				bytes[index] = index < version.Length ? byte.Parse(version[index]) : (byte)0;
			}
			bytes[3] = (byte)FirmwareType.OrionCellularV5;
			var firmwareVersion = new FirmwareVersion(new MemoryStream(bytes));

			data.SerialNumber = serialNumber;
			data.Reading = coms.GetCurrentReading(Unit.Unit1);
			data.Status = coms.GetExtendedStatus(Unit.Unit1);
			data.FirmwareVersion = firmwareVersion;
			data.FirmwareVersionVisible = true;
			data.EndpointType = data.Status.GetEndpointTypeString(firmwareVersion, serialNumber);
			data.IsDual = false;
			data.RadioStatus = Properties.Resources.ResourceManager.GetEnumString(coms.GetOperatingMode(), Properties.Resources.Culture);
			data.Time = DateTime.Now;
			// The V5 options show the endpoint's clock as Set Time does.
			data.EndpointDateTime = coms.GetCurrentTime().ToLocalTime().ToString();
			data.HighPowerVisible = false;
			data.DailyReadingVisible = false;
			data.ListenVisible = true;
			data.ReadingReadOnly = !data.Status.EndpointType.CanEditReading();
			data.ActionText = data.Status.EndpointType.RequiresForceRead() ? Properties.Resources.Force_Read : Properties.Resources.Program;
			data.InputBackColor = System.Drawing.SystemColors.Window;
			data.ActionsEnabled = true;
			data.ReadActionEnabled = true;
		}

		/// <summary>
		/// Shows the network test dialog on the view's thread and waits until it is closed; the
		/// connection stays open meanwhile. The test's closing read (ReadIRData) is answered here.
		/// </summary>
		private void NetworkTest(IOrionCellularV5IRCommunications coms)
		{
			var closed = new ManualResetEvent(false);
			mediator.Subscribe<ReadIRData>(this.OnReadIRData);
			try
			{
				view.Invoke(() =>
				{
					try
					{
						using (var presenter = networkTestPresenter())
						{
							presenter.Display(coms, view, model);
						}
					}
					finally
					{
						closed.Set();
					}
				});
				closed.WaitOne();
			}
			finally
			{
				mediator.Unsubscribe<ReadIRData>(this.OnReadIRData);
			}
		}

		/// <summary>
		/// Reads the endpoint again over the test's open connection and shows what was read.
		/// </summary>
		private void OnReadIRData(ReadIRData message)
		{
			try
			{
				var data = new OrionIRData();
				Read(new OrionCellularV5IRCommunications(message.Raw), data);
				data.MarkOriginalValues();
				this.ChangeModel(data);
				message.ReadSuccessfull = true;
				message.Callback(data);
				mediator.Publish(new IRDataUpdated(data));
			}
			catch (Exception)
			{
				message.ReadSuccessfull = false;
			}
		}

		private void OnListen(object sender, EventArgs e)
		{
			this.mediator.Publish(new OpenModuleApplication("Quick Read"));
			this.mediator.Publish(new ListenTo(this.model.SerialNumber, "OrionCellularV5"));
		}
	}
}
