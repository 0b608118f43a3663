/*
 * Adapts one Rako channel to 16-bit values. Outgoing levels and colours are scaled from 0–65535
 * down to 0–255 before they reach galvaTia.Channel, and updates from it are scaled back up and
 * passed to the registered delegates. Initialise must run before any command method, since every
 * command goes through the channel object it creates. Delegates are not called when the reported
 * value is unchanged.
 */
namespace Zenvatix.SimplSharp.Rako.SPlus
{
    using Zenvatix.SimplSharp.Rako.Enums;

    public class SPlusRakoChannel
    {
        private galvaTia.Channel _rako;

        /// <summary>
        /// Last non-zero level sent, which On reuses; it is 0xFFFF until a level is set.
        /// </summary>
        private ushort _lastFadeTo = 0xFFFF;
        /// <summary>
        /// Last colour given to SetRgb, which OnRgb reuses; each component starts at 0xFFFF.
        /// </summary>
        private ushort _rgbRed = 0xFFFF;
        private ushort _rgbGreen = 0xFFFF;
        private ushort _rgbBlue = 0xFFFF;

        /// <summary>
        /// Last values passed to the delegates, kept so that repeat notifications can be skipped.
        /// </summary>
        private int _reportedLevel = 0;
        private int _reportedRed = 0;
        private int _reportedGreen = 0;
        private int _reportedBlue = 0;
        private int _reportedWhite = 0;

        private SPlusIntegerDelegate _funcChannelUpdate;
        private SPlusFourIntegerDelegate _funcRgbUpdate;

        public SPlusRakoChannel()
        {
        }

        public SPlusIntegerDelegate ChannelUpdate { get { return _funcChannelUpdate; } set { _funcChannelUpdate = value; } }

        public void RaiseChannelUpdate(int value)
        {
            SPlusIntegerDelegate funcUpdate = this.ChannelUpdate;
            // The cache only changes while a delegate is set, and because it starts at 0, a first
            // level of 0 is never reported.
            if (funcUpdate != null && value != _reportedLevel)
            {
                _reportedLevel = value;
                // Scales 0–255 up to 0–65535: 255 gives 65535, and 128 gives 128*65535/255 =
                // 32896.
                funcUpdate((ushort)(value * 0xFFFF / 0xFF));
            }
        }

        public SPlusFourIntegerDelegate RgbUpdate { get { return _funcRgbUpdate; } set { _funcRgbUpdate = value; } }

        public void RaiseRgbwUpdate(int red, int green, int blue, int white)
        {
            SPlusFourIntegerDelegate funcUpdate = this.RgbUpdate;
            if (funcUpdate != null)
            {
                // A change in any one component resends all four.
                if (red != _reportedRed || green != _reportedGreen || blue != _reportedBlue || white != _reportedWhite)
                {
                    _reportedRed = red;
                    _reportedGreen = green;
                    _reportedBlue = blue;
                    _reportedWhite = white;
                    funcUpdate((ushort)(red * 0xFFFF / 0xFF), (ushort)(green * 0xFFFF / 0xFF), (ushort)(blue * 0xFFFF / 0xFF), (ushort)(white * 0xFFFF / 0xFF));
                }
            }
        }

        public void Initialise(ushort hubId, ushort roomId, ushort channel, ushort isRgb)
        {
            // isRgb acts as a flag, so any non-zero value means true; both handlers are hooked
            // straight after the channel is built.
            _rako = new galvaTia.Channel(hubId, roomId, channel, isRgb > 0);
            _rako.SetLevelHandler(RaiseChannelUpdate);
            _rako.SetFourValueHandler(RaiseRgbwUpdate);
        }

        public void SetLevel(ushort level)
        {
            // Zero is not remembered, so On after Off restores the previous level.
            if (level > 0)
            {
                _lastFadeTo = level;
            }

            // Integer scaling to 0–255: 65535 gives 255, and 32768 gives 32768*255/65535 = 127,
            // since 127.5 is truncated.
            _rako.SetLevel(level * 0xFF / 0xFFFF);
        }

        public void On()
        {
            this.SetLevel(_lastFadeTo);
        }

        public void Off()
        {
            this.SetLevel(0);
        }

        public void SetRgb(ushort red, ushort green, ushort blue)
        {
            _rgbRed = red;
            _rgbGreen = green;
            _rgbBlue = blue;
            _rako.SetRgb(red * 0xFF / 0xFFFF, green * 0xFF / 0xFFFF, blue * 0xFF / 0xFFFF);
        }

        public void OnRgb()
        {
            // Resends the stored colour; before any SetRgb call this sends 255 for each component.
            this.SetRgb(_rgbRed, _rgbGreen, _rgbBlue);
        }

        public void OffRgb()
        {
            // Sends zero without touching the stored colour, so OnRgb restores it.
            _rako.SetRgb(0, 0, 0);
        }

        /// <summary>
        /// Fade commands are passed on as ChannelCommand values and leave the stored levels
        /// unchanged.
        /// </summary>
        public void FadeUp()
        {
            _rako.SendCommand(ChannelCommand.FadeUp);
        }

        public void FadeDown()
        {
            _rako.SendCommand(ChannelCommand.FadeDown);
        }

        public void FadeStop()
        {
            _rako.SendCommand(ChannelCommand.FadeStop);
        }
    }
}
