using System.Linq;
using System.Text;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.Orion
{
	/// <summary>
	/// A transmitter entry shown in a repeater list, with a running count used as its position in
	/// the list.
	/// </summary>
	public class OrionSerialRepeaterTransmitterListDataModel : OrionSerialRepeaterTransmitterInfoDataModel
	{
		private int count;

		/// <summary>
		/// Class that encapsulates a meter
		/// </summary>
		/// <param name="bytes">byte array passed in from the repeater</param>
		public OrionSerialRepeaterTransmitterListDataModel(byte[] bytes)
			: base(bytes)
		{
		}

		/// <summary>
		/// Copies a single transmitter's data, with the count starting at 1.
		/// </summary>
		public OrionSerialRepeaterTransmitterListDataModel(OrionSerialRepeaterTransmitterInfoDataModel model)
		{
			Count = 1;
			MeterType = model.MeterType;
			Reading = model.Reading;
			SerialNumber = model.SerialNumber;
			Status = model.Status;
			Statuses = model.Statuses;
			Timeout = model.Timeout;
		}

		/// <summary>
		/// Gets or sets the number of this meter.
		/// </summary>
		public int Count
		{
			get { return count; }
			// Set is used so that bound views are told about the change.
			set { Set(ref count, value, "Count"); }
		}

		/// <summary>
		/// Returns the string representation of the meter
		/// </summary>
		public override string ToString()
		{
			var statusBits = new StringBuilder();
			foreach (var statusBit in Statuses)
				statusBits.Append(((StatusIndicator)statusBit).ToString() + " ");

			// Columns are left-aligned to fixed widths. A reading of 0xFFFFFF means no read, so
			// the status flags are not shown for it.
			return string.Format("{0,-2}: {1, -12} {2, -3} {3,-8} {4}",
				count,
				SerialNumber,
				MeterType,
				Reading == 0xFFFFFFu ? Properties.Resources.No_Read : Reading.ToString(),
				Reading == 0xFFFFFFu ? string.Empty : statusBits.ToString());
		}
	}
}
