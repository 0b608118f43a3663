namespace galvaTia
{
    internal interface INamed
    {
        /// <summary>
        /// Implemented by the items a hub accepts through AddItem.
        /// </summary>
        void SetName(string value);
    }
}
