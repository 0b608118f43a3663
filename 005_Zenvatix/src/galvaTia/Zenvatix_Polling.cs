/*
 * Defines the items that can be queued for polling: one per channel, one per room, and a single
 * identify request. Each subclass overrides Equals and GetHashCode so that two items for the same
 * target compare equal and hash alike. IsValid rejects room and channel items whose numbers are 0,
 * while identify items are always valid. The base class Equals returns false for everything.
 */
namespace galvaTia
{
	/// <summary>
	/// Base polling item
	/// </summary>
	internal abstract class PollItemBase
	{
		abstract public bool IsValid();

		override public bool Equals(object obj)
		{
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
		public int Room;
		public int Channel;

		public ChannelPollItem(int room, int channel)
		{
			this.Room = room;
			this.Channel = channel;
		}

		override public bool IsValid()
		{
			// Room or channel 0 marks an unset item, so both must be non-zero.
			return this.Room != 0 && this.Channel != 0;
		}

		override public bool Equals(object obj)
		{
			if (obj is ChannelPollItem)
			{
				var pc = obj as ChannelPollItem;
				return (this.Room == pc.Room && this.Channel == pc.Channel);
			}
			else
			{
				return false;
			}
		}

		override public int GetHashCode()
		{
			// The channel goes in the upper 16 bits and the room in the lower bits. For example,
			// room 3 and channel 2 give 3 ^ 131072 = 131075.
			return this.Room ^ (this.Channel << 16);
		}

		override public string ToString()
		{
			return string.Format("Channel: R:{0}, C:{1}", this.Room, this.Channel);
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
			// Every identify item equals every other and all hash to 0, so a hash-based set holds
			// at most one of them.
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
			// The hash is the room number itself, which is consistent with Equals comparing only
			// RoomId.
			return this.RoomId;
		}

		override public string ToString()
		{
			return string.Format("Room: R:{0}", this.RoomId);
		}
	}
}
