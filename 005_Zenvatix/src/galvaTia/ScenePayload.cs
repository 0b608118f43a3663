namespace galvaTia
{
	internal sealed class ScenePayload : ChannelPayload
	{
		/// <summary>
		/// Used as a scene number for rooms and as a level for channels.
		/// </summary>
		public int Scene;

		public ScenePayload(int scene)
		{
			Scene = scene;
		}
	}
}
