/*
 * Exposes a keypad to SIMPL+ by creating a galvaTia.RakoKeypad in Initialise and registering two
 * methods as its fade and button handlers. Each incoming int is cast to ushort and passed on to
 * the matching S+ delegate, if one has been assigned.
 */
using Crestron.SimplSharp;

namespace Zenvatix.SimplSharp.Rako.SPlus
{
	/// <summary>
	/// SPlus Interface to SimplSharp Rako VKP
	/// </summary>
	public class SPlusRakoVkp
	{
		private galvaTia.RakoKeypad _vkp;

		#region Events
		private SPlusIntegerDelegate _buttonUpdate;

		public SPlusIntegerDelegate ButtonUpdate
		{
			get { return _buttonUpdate; }
			set { _buttonUpdate = value; }
		}

		private SPlusIntegerDelegate _fadeUpdate;

		public SPlusIntegerDelegate FadeUpdate
		{
			get { return _fadeUpdate; }
			set { _fadeUpdate = value; }
		}



		/// <summary>
		/// Unlike the room wrapper, there is no check against the previous value, so repeated
		/// presses of the same button are each forwarded.
		/// </summary>
		public void RaiseButtonUpdate(int btn)
		{
			SPlusIntegerDelegate tempHandler = ButtonUpdate;

			if (tempHandler != null)
				tempHandler((ushort)btn);
		}

		public void RaiseFadeUpdate(int fadeMode)
		{
			SPlusIntegerDelegate tempHandler = FadeUpdate;

			if (tempHandler != null)
				tempHandler((ushort)fadeMode);
		}
		#endregion Events


		#region Interface

		public void Initialise(ushort hubId, ushort roomId)
		{
			_vkp = new galvaTia.RakoKeypad(hubId, roomId);

			_vkp.SetFadeHandler(RaiseFadeUpdate);
			_vkp.SetButtonHandler(RaiseButtonUpdate);

		}

		#endregion Interface
	}
}
