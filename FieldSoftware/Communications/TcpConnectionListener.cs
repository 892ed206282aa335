using CalvaVo.FieldSoftware.Properties;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace CalvaVo.FieldSoftware.Communications
{
	public class TcpConnectionListener : IDisposable
	{
		private Action<IRawCommunications> onConnectionReceived;
		private Socket listener;

		public TcpConnectionListener(IPEndPoint endpoint, Action<IRawCommunications> onConnectionReceived)
		{
			this.onConnectionReceived = onConnectionReceived;
			this.Start(endpoint);
		}

		public TcpConnectionListener(string name, int port, Action<IRawCommunications> onConnectionReceived)
		{
			this.onConnectionReceived = onConnectionReceived;
			var entry = Dns.GetHostEntry(name);
			if ((entry == null) || (entry.AddressList.Length == 0))
			{
				throw new ArgumentException(string.Format(Resources.Unable_to_resolve_host_name, name), name);
			}

			// Only the first resolved address is bound, and the socket's address family follows
			// it.
			this.Start(new IPEndPoint(entry.AddressList.FirstOrDefault(), port));
		}

		~TcpConnectionListener()
		{
			this.Dispose(false);
		}

		protected bool Disposed { get; private set; }

		protected virtual void Dispose(bool disposing)
		{
			if (this.Disposed)
			{
				return;
			}

			this.Disposed = true;
			if (disposing)
			{
				if (this.listener != null)
				{
					try
					{
						// Closing completes the pending accept, whose EndAccept then throws; the
						// callback then sees Disposed and posts no further accept.
						this.listener.Close();
					}
					catch { /* ignore */ }
					finally
					{
						this.listener.SafeDispose();
					}

					this.listener = null;
				}
			}
		}

		private void AcceptCallback(IAsyncResult result)
		{
			try
			{
				var client = this.listener.EndAccept(result);
				var communications = new TcpCommunications(client);
				// The next accept is posted only after this handler returns, so connections are
				// handed over one at a time.
				this.onConnectionReceived(communications);
			}
			catch { /* ignore errors in asynchronous callbacks, must be caught here */ }

			if (!this.Disposed)
			{
				try
				{
					// restart the listening operation
					this.listener.BeginAccept(this.AcceptCallback, null);
				}
				catch { /* ignore errors in asynchronous callbacks, must be caught here */ }
			}
		}

		private void Start(IPEndPoint endpoint)
		{
			// setup listener
			this.listener = new Socket(endpoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			this.listener.Bind(endpoint);
			// Up to 10 pending connections can queue before being accepted.
			this.listener.Listen(10);

			// start listening for connections
			this.listener.BeginAccept(this.AcceptCallback, null);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
