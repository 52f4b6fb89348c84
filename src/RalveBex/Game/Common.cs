/*
 * Shared game constants and helpers. It holds integer codes for themes, minion kinds, the four
 * directions and move types, along with screen and HUD layout values and a shared Random. It also
 * scales a scene to the device, does angle and distance maths in radians, looks up grey HUD arrow
 * textures by arrow type, and tests whether a point lies in a rectangle with all edges counted as
 * inside.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;

using RalveBex.Framework;
using RalveBex.Game.Puzzle.Objects.Arrows;

namespace RalveBex.Game
{
    public class Common
    {
		public const int THEMEID_DEFAULT = 0;
		public const int THEMEID_CIRCUS = 1;
		public const int THEMEID_100CLUB = 2;
		
        public const int MINION_ANIM = -1;
        public const int MINION_PENGUIN = 0;
        public const int MINION_SHARK = 1;
        public const int MINION_ICECUBE = 2;

        /// <summary>
        /// Direction codes run clockwise from UP; Tile.getTile and Tile.setNeighbour switch on
        /// them.
        /// </summary>
        public const int UP = 0;
        public const int RIGHT = 1;
        public const int DOWN = 2;
        public const int LEFT = 3;

        public const int MOVE_NONE = -1;
        public const int MOVE_WALK = 0;
        public const int MOVE_HOP = 1;
        public const int MOVE_CANNON_FLY = 2;
        public const int MOVE_GLOVE_SLIDE = 3;

        public const int TURN_90 = 90;
        public const float DEG2RAD = (float)(Math.PI / 180.0);

        public static Random random = new Random();

        public static Vector2 POS_TOP_LEFT = new Vector2(0, 0);
        public static Vector2 POS_MID = new Vector2(0, 400);
        /// <summary>
        /// A strip 130 high along the bottom of the 480 by 800 area in HUD_FULL, starting at y =
        /// 670.
        /// </summary>
        public static Rectangle HUD_BOT_RECT = new Rectangle(0, 800-130, 480, 130);

        public static Rectangle HUD_FULL = new Rectangle(0, 0, 480, 800);

        public static Vector2 HUD_BOT_ICE = new Vector2(860, 0);
        public static float BACK_X = 90;
        public static float BACK_Y = 70;

		public static float GAME_DESIGNED_WIDTH = 960f;
		public static float GAME_DESIGNED_HEIGHT = 544f;
		
		/// <summary>
		/// Fixes the camera to the 960-wide design width from the origin, then stretches the scene
		/// vertically by the device aspect compared with 960 by 544. On a 960 by 544 screen the
		/// ratio is 544/960, newY is 544 and the scale is exactly 1. On a 640 by 480 screen the
		/// ratio is 0.75, newY is 720 and the scale is about 1.32.
		/// </summary>
		public static void TransformForDevice( Scene sc )
		{
		    float ratio = (float)GraphicsContext.ScreenSizes[0].Height / (float)GraphicsContext.ScreenSizes[0].Width;
		    float newY = GAME_DESIGNED_WIDTH * ratio;
		    float scale = newY / GAME_DESIGNED_HEIGHT;
			
		    sc.Camera2D.SetViewFromWidthAndBottomLeft(GAME_DESIGNED_WIDTH, new Vector2(0,0));
		    sc.Scale = new Vector2( 1, scale );			
		}
		
        /// <summary>
        /// Gives the direction from startPos to endPos in radians, turned a quarter turn so that a
        /// step toward negative Y gives 0, toward positive X gives π/2 and toward positive Y gives
        /// π. The result is then wrapped into [0, 2π). Equal points give atan2(0,0) = 0, so the
        /// result is π/2.
        /// </summary>
        internal static double AngleBetween(Vector2 startPos, Vector2 endPos)
        {
            float adj = endPos.X - startPos.X;
            float opp = endPos.Y - startPos.Y;

            double beta = Math.Atan2(opp, adj) + (Math.PI / 2);
            return (normaliseAngle(beta));
        }

        internal static double AngleBetweenInDegrees(Vector2 startPos, Vector2 endPos)
        {
            return (AngleBetween(startPos, endPos) * (180 / Math.PI));
        }

        /// <summary>
        /// Adds or subtracts whole turns until the angle lies in [0, 2π); for example −π/2 becomes
        /// 3π/2.
        /// </summary>
        internal static double normaliseAngle(double angle)
        {
            while (angle < 0.0)
            {
                angle += 2 * Math.PI;
            }

            while (angle >= 2 * Math.PI)
            {
                angle -= 2 * Math.PI;
            }

            return angle;
        }

        internal static double toRadians(double angle)
        {
            return (angle * (Math.PI / 180));
        }

        internal static float distanceBetweenPoints(Vector2 posA, Vector2 posB)
        {
            return ((float)Math.Sqrt(Math.Pow((posA.X - posB.X), 2.0) + (Math.Pow((posA.Y - posB.Y), 2.0))));
        }

        /// <summary>
        /// Arrow types without a case return null, so callers get no texture for them.
        /// </summary>
        public static Texture2D getGreyTextureForArrowType(int arrowNum)
        {
            switch (arrowNum)
            {
                case Arrow.ARROW_BASIC:
                    return ResourceManager.getTexture("HUD.ArrowGrey.Basic");
                case Arrow.ARROW_ROTATE:
                    return ResourceManager.getTexture("HUD.ArrowGrey.Rotate");
                case Arrow.ARROW_FLIP:
                    return ResourceManager.getTexture("HUD.ArrowGrey.Flip");
                case Arrow.ARROW_MELT:
                    return ResourceManager.getTexture("HUD.ArrowGrey.Melt");
                case Arrow.ARROW_TRAMPETTE:
                    return ResourceManager.getTexture("HUD.ArrowGrey.Trampette");
                default:
                    return null;
            }
        }

        /// <summary>
        /// All four edges count as inside, so a point exactly on the right or bottom edge (X =
        /// rect.X + rect.Width) returns true.
        /// </summary>
        public static bool Contains(Rectangle rect, Vector2 vec)
        {
            if (vec.X >= rect.X && vec.X <= rect.X + rect.Width && vec.Y >= rect.Y && vec.Y <= rect.Y + rect.Height)
            {
                return true;
            }
            else
                return false;
        }

    }
}
