using Crestron.SimplSharp;
using Zenvatix.SimplSharp.Rako;

namespace Zenvatix.SimplSharp.Rako.SPlus
{
	/// <summary>
	/// SPlus Interface Class to the SimplSharp Rako hub
	/// </summary>
	public class SPlusRakoHub
	{
		private galvaTia.RakoHub _hub;

		#region Interface

		/// <summary>
		/// Initialise the hub settings
		/// </summary>
		/// <param name="ipAddress">The IP Address of the hub</param>
		/// <param name="key">The licence key</param>
		/// <param name="uniqueId">The unique ID of the hub</param>
		public void Initialise(SimplSharpString ipAddress, SimplSharpString key, ushort uniqueId)
		{
			// Initialise must run before Connect, Disconnect or Debug; until it does, those calls
			// are ignored because _hub is null.
			_hub = new galvaTia.RakoHub(ipAddress.ToString(), key.ToString(), uniqueId);

			// Handlers are attached right after construction so that no connection or readiness
			// change raised by the hub is missed.
			_hub.SetConnectionChangedHandler(OnConnectionChanged);
			_hub.SetActivityHandler(OnHubReady);
		}

		public void Connect()
		{
			if (_hub != null)
				_hub.Connect();
		}

		public void Disconnect()
		{
			if (_hub != null)
				_hub.Disconnect();
		}


		/// <summary>
		/// Write-only for SIMPL+: any non-zero value turns debug logging on and zero turns it off.
		/// </summary>
		public ushort Debug
		{
			set
			{
				if (_hub != null)
					_hub.SetDebugLogging(value > 0);
			}
		}

		#region Events


		private SPlusIntegerDelegate _connectionChanged;
		public SPlusIntegerDelegate ConnectionChanged
		{
			get { return _connectionChanged; }
			set { _connectionChanged = value; }
		}

		private void OnConnectionChanged(bool connected)
		{

			// The delegate is copied to a local first, so a handler cleared between the null check
			// and the call cannot cause a null call.
			SPlusIntegerDelegate connectionChanged = ConnectionChanged;

			if (connectionChanged != null) 
				connectionChanged((ushort)(connected ? 1 : 0));
		}




		private SPlusIntegerDelegate _hubReady;
		public SPlusIntegerDelegate HubReady
		{
			get { return this._hubReady; }
			set { this._hubReady = value; }
		}

		private void OnHubReady(bool isReady)
		{

			// The local copy guards against the handler being cleared between the check and the
			// call.
			SPlusIntegerDelegate hubReady = HubReady;

			if (hubReady != null)
				hubReady((ushort) (isReady ? 1 : 0));
		}

		#endregion Events

		#endregion Interface

	}
}
