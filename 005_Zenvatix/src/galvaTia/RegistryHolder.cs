namespace galvaTia
{
    internal static class RegistryHolder
    {
        /// <summary>
        /// Single shared registry that every hub, room and keypad adds itself to when constructed.
        /// </summary>
        public static ItemTree Registry = new ItemTree();
    }
}
