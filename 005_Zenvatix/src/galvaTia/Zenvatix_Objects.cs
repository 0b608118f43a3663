namespace galvaTia
{
	/// <summary>
	/// Base class for data sent with a channel command
	/// </summary>
	internal abstract class ChannelPayload
	{
		/// <summary>
		/// Protected so that only concrete payload types can be created.
		/// </summary>
		protected ChannelPayload()
		{
		}
	}

	/// <summary>
	/// Wraps a single string value.
	/// </summary>
	internal sealed class TextValue
	{
		public string Text;
		public TextValue(string text)
		{
			this.Text = text;
		}
	}
}
