// Stand-in for the game's script API (namespace GTA.UI): subtitles and screen text. What a frame
// draws is kept as text lines, which the loader's screen command prints.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace GTA.UI
{
    public static class Screen
    {
        // This frame's texts and rectangles, in drawing order; the loader clears it each frame.
        internal static readonly List<string> Drawn = new List<string>();
        internal static string Subtitle;
        internal static int SubtitleUntil;

        public static void ShowSubtitle(string message, int duration)
        {
            Subtitle = message;
            SubtitleUntil = Game.GameTime + duration;
        }
    }

    public enum Font { ChaletLondon = 0, ChaletComprimeCologne = 4, Pricedown = 7 }

    public enum Alignment { Center = 0, Left = 1, Right = 2 }

    public sealed class TextElement
    {
        private readonly string _caption;
        private readonly PointF _position;

        public TextElement(string caption, PointF position, float scale, Color color, Font font, Alignment alignment)
        {
            _caption = caption;
            _position = position;
        }

        public bool Outline { get; set; }

        public void Draw()
        {
            Screen.Drawn.Add(string.Format(CultureInfo.InvariantCulture, "text ({0:0},{1:0}) {2}", _position.X, _position.Y, _caption));
        }
    }
}
