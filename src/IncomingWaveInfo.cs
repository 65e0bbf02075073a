/*
 * Holds what is shown for an incoming-wave notice: the message, an optional pair of images with
 * borders and player colors, a flash flag, and the planet involved. Both constructors measure the
 * message in the SmallInfo font through the game renderer, so the renderer must exist when one is
 * built.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace AIWar
{
    public class IncomingWaveInfo
    {
        public string Message = "";
        public GameImage Image1 = null;
        public GameImage Image1Border = null;
        public GameImage Image2 = null;
        public GameImage Image2Border = null;
        public int PlayerColor1 = 0;
        public int PlayerColor2 = 0;
        public bool FlashesMessage = false;
        public Planet Planet = null;
        /// <summary>
        /// Pixel width of Message, computed once in the constructor; assigning Message later does
        /// not update it.
        /// </summary>
        public int MessageWidth = 0;
        public IncomingWaveInfo(string Message, GameImage Image1, GameImage Image1Border, int PlayerColor1, GameImage Image2, GameImage Image2Border, int PlayerColor2, Planet Planet)
        {
            this.Message = Message;
            MessageWidth = GameForm.Instance.renderer.MeasureText(this.Message, FontType.SmallInfo).Width;
            this.Image1 = Image1;
            this.Image1Border = Image1Border;
            this.PlayerColor1 = PlayerColor1;
            this.Image2 = Image2;
            this.Image2Border = Image2Border;
            this.PlayerColor2 = PlayerColor2;
            this.Planet = Planet;
        }
        /// <summary>
        /// Text-only form: images stay null and both player colors stay 0.
        /// </summary>
        public IncomingWaveInfo(string Message, bool FlashesMessage, Planet Planet)
        {
            this.Message = Message;
            MessageWidth = GameForm.Instance.renderer.MeasureText(this.Message, FontType.SmallInfo).Width;
            this.FlashesMessage = FlashesMessage;
            this.Planet = Planet;
        }
    }
}
