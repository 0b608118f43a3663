/*
 * Command codes that rooms and channels raise and the hub turns into outgoing Rako requests.
 */
namespace Zenvatix.SimplSharp.Rako.Enums
{
    public enum ChannelCommand
    {
        SetLevel = 0,
        SetRgb = 1,
        FadeUp = 2,
        FadeDown = 3,
        FadeStop = 4,
    }

    public enum RoomCommand
    {
        RecallScene = 0,
        FadeUp = 1,
        FadeDown = 2,
        FadeStop = 3,
    }
}
