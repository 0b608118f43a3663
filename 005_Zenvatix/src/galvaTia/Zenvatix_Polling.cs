namespace galvaTia
{
	/// <summary>
	/// Base polling item
	/// </summary>
	internal abstract class PollItemBase
	{
		/// <summary>
		/// Subclasses define validity; an item that returns false here is one with a zero id.
		/// </summary>
		abstract public bool IsValid();

		override public bool Equals(object obj)
		{
			// The base type never equals anything, so only subclasses take part in equality.
			return false;
		}

		override public int GetHashCode()
		{
			return base.GetHashCode();
		}

		override public string ToString()
		{
			return "PollItem Base - that's not right!";
		}
	}

	/// <summary>
	/// Poll for states of a channel
	/// </summary>
	internal sealed class ChannelPollItem : PollItemBase
	{
		public int Row;
		public int Column;

		public ChannelPollItem(int row, int column)
		{
			this.Row = row;
			this.Column = column;
		}

		override public bool IsValid()
		{
			// Row or column 0 marks an unset item, so both must be non-zero.
			return this.Row != 0 && this.Column != 0;
		}

		override public bool Equals(object obj)
		{
			if (obj is ChannelPollItem)
			{
				var pc = obj as ChannelPollItem;
				return (this.Row == pc.Row && this.Column == pc.Column);
			}
			else
			{
				return false;
			}
		}

		override public int GetHashCode()
		{
			return this.Row ^ (this.Column << 16);
		}

		override public string ToString()
		{
			return string.Format("Channel: R:{0}, C:{1}", this.Row, this.Column);
		}

	}

	/// <summary>
	/// Poll for hub identification
	/// </summary>
	internal sealed class IdentifyPollItem : PollItemBase
	{
		public IdentifyPollItem()
		{
		}

		override public bool IsValid()
		{
			return true;
		}

		override public bool Equals(object obj)
		{
			// Every IdentifyPollItem equals every other, so only one identify poll counts as
			// distinct in list checks.
			return obj is IdentifyPollItem;
		}

		override public int GetHashCode()
		{
			return 0;
		}

		override public string ToString()
		{
			return string.Format("Identify");
		}
	}

	/// <summary>
	/// Poll for states of the room
	/// </summary>
	internal sealed class RoomPollItem : PollItemBase
	{
		public int RoomId;

		public RoomPollItem(int room)
		{
			this.RoomId = room;
		}

		override public bool IsValid()
		{
			// Room 0 is treated as unset.
			return !(this.RoomId == 0);
		}

		override public bool Equals(object obj)
		{
			if (obj is RoomPollItem)
			{
				var pc = obj as RoomPollItem;
				return (this.RoomId == pc.RoomId);
			}
			else
			{
				return false;
			}
		}

		override public int GetHashCode()
		{
			return this.RoomId;
		}

		override public string ToString()
		{
			return string.Format("Room: R:{0}", this.RoomId);
		}
	}
}
