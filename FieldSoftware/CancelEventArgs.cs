/*
 * Cancelable event arguments that also carry a typed, settable value.
 */
using System.ComponentModel;

namespace CalvaVo.FieldSoftware
{
	public class CancelEventArgs<T> : CancelEventArgs
	{
		public CancelEventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; set; }
	}
}
