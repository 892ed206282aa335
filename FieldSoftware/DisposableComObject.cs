/*
 * Wraps a COM object so that a using block releases it through Marshal.ReleaseComObject; Value
 * stays readable after disposal.
 */
using System.Runtime.InteropServices;

namespace CalvaVo.FieldSoftware
{
	public class DisposableComObject<T> : System.IDisposable
	{
		public DisposableComObject (T comObject)
		{
			Value = comObject;
		}

		public T Value { get; private set; }

		#region IDisposable implementation

		public void Dispose ()
		{
			Marshal.ReleaseComObject (Value);
		}

		#endregion
	}
}
