/*
 * Represents one channel of a room: it holds the room and channel numbers, an RGB flag and a name
 * built from the hub ID, and it registers itself with the shared registry on construction.
 * Outgoing requests are packed with a payload and passed to a command handler installed from
 * outside. Incoming state is reported through the level and four-value handlers. SetValue keeps
 * the last red, green, blue and level values, so each single update can be reported as a full set
 * of four.
 */
using System;
using System.Collections.Generic;
using Zenvatix.SimplSharp.Rako;
using Zenvatix.SimplSharp.Rako.Enums;


namespace galvaTia
{
	/// <summary>
	/// Rako Channel
	/// </summary>
	internal sealed class Channel : INamed
	{
		int _r;
		int _g;
		int _b;
		int _l;
		/// <summary>
		/// Parent types a Channel will accept. The static constructor fills the list with RakoHub
		/// only, and AcceptsParents returns this same list.
		/// </summary>
		static List<Type> _supportedHubTypes;
		int _room;
		int _channel;
		bool _isRgb;
		ChannelCommandHandler _sendCommand;
		IntegerDelegate _updateLevel;
		FourIntegerDelegate _updateRgb;
		string _id;

		public Channel(int hubId, int room, int channel, bool isRgb)
		{
			this.SetIsRgb(isRgb);
			this.SetName(hubId.ToString());
			this.SetRoomNumber(room);
			this.SetChannelNumber(channel);
			// Registration comes last, so the Id, room and channel are already set when the
			// registry sees the object.
			RegistryHolder.Registry.Register(this);
		}

		static Channel()
		{
			var t = new List<Type>();
			t.Add(typeof(RakoHub));

			_supportedHubTypes = t;
		}

		public int GetRoomNumber()
		{
			return this._room;
		}

		private void SetRoomNumber(int room)
		{
			this._room = room;
		}

		public int GetChannelNumber()
		{
			return this._channel;
		}

		private void SetChannelNumber(int channel)
		{
			this._channel = channel;
		}

		public bool IsRgb()
		{
			return this._isRgb;
		}

		public void SetIsRgb(bool isRgb)
		{
			this._isRgb = isRgb;
		}
		public void SetLevel(int level)
		{
			SendCommand(ChannelCommand.SetLevel, new ScenePayload(level));
		}
		public void SetRgb(int r, int g, int b)
		{
			SendCommand(ChannelCommand.SetRgb, new RgbPayload(r, g, b));
		}

		public void SendCommand(ChannelCommand c)
		{
			SendCommand(c, null);
		}

		public ChannelCommandHandler GetCommandHandler() 
		{ 
			return this._sendCommand; 
		}

		public void SetCommandHandler(ChannelCommandHandler sendCommand) 
		{ 
			this._sendCommand = sendCommand; 
		}

		/// <summary>
		/// The command is dropped silently when no handler has been set. Otherwise the handler
		/// receives this channel's room and channel numbers along with the command and payload.
		/// </summary>
		private void SendCommand(ChannelCommand c, ChannelPayload so)
		{
			var sendCommand = GetCommandHandler();
			if (sendCommand != null)
			{
				sendCommand(this.GetRoomNumber(), this.GetChannelNumber(), c, so);
			}
		}
		public IntegerDelegate GetLevelHandler()
		{
			return _updateLevel;
		}

		public void SetLevelHandler(IntegerDelegate level)
		{
			this._updateLevel = level;
		}

		public void RaiseLevel(int level)
		{
			var updateLevel = GetLevelHandler();

			if (updateLevel != null)
			{
				updateLevel(level);
			}
		}

		public FourIntegerDelegate GetFourValueHandler()
		{
			return this._updateRgb;
		}

		public void SetFourValueHandler(FourIntegerDelegate rgb)
		{
			this._updateRgb = rgb;
		}

		/// <summary>
		/// The values are passed straight through and not stored, so a later SetValue still reports
		/// the earlier stored fields rather than these.
		/// </summary>
		public void RaiseFourValues(int r, int g, int b, int l)
		{
			var updateRgb = GetFourValueHandler();

			if (updateRgb != null)
			{
				updateRgb(r, g, b, l);
			}
		}

		/// <summary>
		/// component selects the value: 0 red, 1 green, 2 blue, 3 level. Other values change nothing,
		/// but all four values are still reported.
		/// </summary>
		public void SetValue(int component, int level)
		{
			switch (component)
			{
				case 0: //Red
					this._r = level;
					break;
				case 1: //Green
					this._g = level;
					break;
				case 2: //Blue
					this._b = level;
					break;
				case 3: //L Value
					this._l = level;
					break;
			}
			// Fields that were never set stay at 0. For example, setting only red to 200 on a new
			// channel reports 200, 0, 0, 0.
			var updateRgb = GetFourValueHandler();

			if (updateRgb != null)
			{
				updateRgb(this._r, this._g, this._b, this._l);
			}
		}

		public string Id() { return _id; }

		public void SetName(string id) { this._id = id; }

		public IEnumerable<Type> AcceptsParents() { return _supportedHubTypes; }

		public delegate void ChannelCommandHandler(int room, int channel, ChannelCommand command, ChannelPayload payload);

	}
}
