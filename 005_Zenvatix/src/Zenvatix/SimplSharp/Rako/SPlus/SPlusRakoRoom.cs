using Crestron.SimplSharp;
using Zenvatix.SimplSharp.Rako.Enums;

namespace Zenvatix.SimplSharp.Rako.SPlus
{
	/// <summary>
	/// SPlus Interface Class to the SimplSharp Rako Room
	/// </summary>
	public class SPlusRakoRoom
	{
		private galvaTia.RakoRoom _room;

		public SPlusRakoRoom()
		{

		}

		#region Events
		private SPlusIntegerDelegate _roomUpdate;

		public SPlusIntegerDelegate RoomUpdate
		{
			get { return _roomUpdate; }
			set { _roomUpdate = value; }
		}

		/// <summary>
		/// Starts at 0, so a first update reporting scene 0 is never passed on.
		/// </summary>
		private int _currentScene;

		/// <summary>
		/// Repeated reports of the same scene are dropped; only changes reach SIMPL+, and the scene
		/// is recorded only when a handler is attached.
		/// </summary>
		public void RaiseRoomUpdate(int sceneId)
		{
			var tempHandler = RoomUpdate;

			if (tempHandler != null && sceneId != _currentScene)
			{
				_currentScene = sceneId;
				// The cast keeps only the low 16 bits, so a scene outside 0 to 65535 arrives
				// wrapped.
				tempHandler((ushort)sceneId);
			}
		}

		#endregion Events



		#region Interface
		/// <summary>
		/// Initialise the Hub and Room settings
		/// </summary>
		/// <param name="hubId">The unique ID of the Hub</param>
		/// <param name="roomId">The Room ID of the Hub</param>
		public void Initialise(ushort hubId, ushort roomId)
		{
			// Initialise must be called before RecallScene or any fade method; those use _room
			// without a null check.
			_room = new galvaTia.RakoRoom(hubId, roomId);

			_room.SetSceneHandler(RaiseRoomUpdate);
		}

		/// <summary>
		/// Recall a Scene on the Room
		/// </summary>
		/// <param name="sceneIndex">The Scene number to Recall</param>
		public void RecallScene(ushort sceneIndex)
		{
			// Throws NullReferenceException if Initialise has not been called.
			_room.RecallScene(sceneIndex);
		}

		/// <summary>
		/// Raise the lights of a Room
		/// </summary>
		public void FadeUp()
		{
			_room.SendRoomCommand(RoomCommand.FadeUp);
		}

		/// <summary>
		/// Lower the lights of a Room
		/// </summary>
		public void FadeDown()
		{
			_room.SendRoomCommand(RoomCommand.FadeDown);
		}

		/// <summary>
		/// Stop the fade process
		/// </summary>
		public void FadeStop()
		{
			_room.SendRoomCommand(RoomCommand.FadeStop);
		}

		#endregion Interface

	}
}
