namespace galvaTia
{
    internal sealed class RgbPayload : ChannelPayload
    {
        /// <summary>
        /// Passed to the hub unchanged, with no range check here.
        /// </summary>
        public int Red, Green, Blue;

        public RgbPayload(int r, int g, int b)
        {
            Red = r;
            Green = g;
            Blue = b;
        }
    }
}
