/*
 * Shows a string as a GameEngine2D sprite by drawing it into a texture. Whenever Text, FontSize or
 * TextColor changes, the whole string is redrawn onto a new width-by-height RGBA image. That image
 * is uploaded to a new Texture2D and attached to the sprite, and the previous texture is then
 * disposed. The font choice flags only take effect when updateFont runs, which happens only in the
 * constructor and the FontSize setter. A caller must therefore set a flag before assigning
 * FontSize for the new font to be used.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Graphics;
using System.Diagnostics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using RalveBex.Framework;
using RalveBex.Framework.UI;
using RalveBex.Game.Puzzle.Creatures;
using RalveBex.Game.Puzzle.Objects;
using RalveBex.Game;
using RalveBex.Game.DataModel;

namespace PenguinPanic
{
    public class TextSprite : SpriteUV
    {
        Texture2D tex;
        Font font;

        private int width = 0;
        private int height = 0;
        private string text;
        private Vector2 pos;
        private bool useKomika = false;
        private bool useInstruction = false;
		private bool useHVDComicSerif = false;
        private int fontSize = 120;
        private ImageColor textColor;

        /// <summary>
        /// X and Y keep their own copy of the position and push it to Position, so positions set
        /// directly through Position are not seen here.
        /// </summary>
        public float X
        {
            get { return pos.X; }
            set
            {
                pos.X = value;
                Position = pos;
            }
        }
        public float Y
        {
            get { return pos.Y; }
            set
            {
                pos.Y = value;
                Position = pos;
            }
        }
        /// <summary>
        /// Each assignment rebuilds and uploads a full texture, even if the text is unchanged.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                updateText();
            }
        }

        public int FontSize
        {
            get {
                return fontSize;
            }
            set {
                fontSize = value;
                updateFont ();
                updateText();
            }
        }

        public ImageColor TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
                updateText();
            }
        }

        /// <summary>
        /// Starts with the default font at size 120 and opaque white text; width and height fix the
        /// texture size for every later redraw.
        /// </summary>
        public TextSprite(string text, int width, int height)
            : base()
        {
            this.width = width;
            this.height = height;
            this.text = text;
            this.textColor = new ImageColor( 255, 255, 255, 255 );
            updateFont();
            updateText();
        }

        /// <summary>
        /// The finalizer disposes only the texture currently attached; earlier ones were disposed
        /// as they were replaced.
        /// </summary>
        ~TextSprite()
        {
            if (tex != null)
            {
                tex.Dispose();
            }
        }

        public void setKomikaFont(bool komikaFont)
        {
            this.useKomika = komikaFont;
        }

        public void setInstruction(bool instruction)
        {
            this.useInstruction = instruction;
        }

		public void setHVDComicSerif(bool hvdComicSerif)
		{
			this.useHVDComicSerif = hvdComicSerif;
		}

        /// <summary>
        /// When more than one flag is set, the first match wins in this order: Komika, Instruction,
        /// HVDComicSerif, then the default font.
        /// </summary>
        private void updateFont()
        {
			Debug.WriteLine( "updateFont..." );
            if( useKomika )
            {
				Debug.WriteLine( "PLAYER USING KOMIKA" );
                font = new Font("/Application/Resources/Fonts/KomikaTitle.ttf",fontSize,FontStyle.Regular);
            }
            else if( useInstruction )
            {
				Debug.WriteLine( "PLAYER USING INSTRUCTION" );
                font = new Font("/Application/Resources/Fonts/Instruction.ttf",fontSize,FontStyle.Regular);
            }
			else if (useHVDComicSerif)
			{
				Debug.WriteLine( "PLAYER USING HVD" );
				font = new Font("/Application/Resources/Fonts/HVDComicSerif.ttf",fontSize,FontStyle.Regular);
			}
            else
            {
				Debug.WriteLine( "PLAYER USING DEFAULT" );
                font = new Font("/Application/Resources/Fonts/ComicNote.ttf",fontSize,FontStyle.Regular);
            }
        }

        private void updateText()
        {
			Debug.WriteLine( "updateText : " + text );
            // The background colour has zero alpha, so only the drawn glyphs are visible.
            Image image = new Image(ImageMode.Rgba, new ImageSize(width, height),
                                    new ImageColor(255, 0, 0, 0));

            image.DrawText(text, textColor,
                           font, new ImagePosition(0,0));
            // The old texture is held until the new one is attached, so the sprite never points at
            // a disposed texture.
            Texture2D old = tex;
            tex = new Texture2D(width, height, false, PixelFormat.Rgba);
            tex.SetPixels(0, image.ToBuffer());
            image.Dispose();

            TextureInfo info = new TextureInfo();
            info.Texture = tex;
            TextureInfo = info;
            // Sizing the quad to the texture makes the sprite one pixel per texel at scale 1.
            Quad.S = info.TextureSizef;

            if (old != null)
            {
                old.Dispose();
            }
                
        }
       
    }
}
