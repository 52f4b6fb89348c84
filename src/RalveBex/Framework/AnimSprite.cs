/*
 * Adds named frame animations on top of SpriteT, where each name maps to a list of tile columns
 * and one row. setAnim selects an animation and shows its first frame. UpdateAnim is called each
 * tick with elapsed seconds; it counts down a timer and steps to the next frame, wrapping at the
 * end.
 */
using System.Collections.Generic;

using Sce.PlayStation.Core;

namespace RalveBex.Framework
{
	public class AnimSprite : PenguinPanic.SpriteT
	{
		private float animTimerCount = 0.1f;
		private float animTimer = 0.1f;
		private Dictionary<string, int[]> animations;
		private Dictionary<string, int> animRow;
		protected int curFrame = 0;
		private int[] curAnimFrames;
		private int curAnimRow = 0;
		private int totalFrames = 1;
		private string curAnim = "";
		public AnimSprite(string textureName, int xTiles) : this(textureName, xTiles, 1)
		{
			
		}
		
		public AnimSprite(Sce.PlayStation.Core.Graphics.Texture2D texture, int xTiles) : base(texture, xTiles, 1)
		{
			animations = new Dictionary<string, int[]>();
			animRow = new Dictionary<string, int>();
		}

		public AnimSprite(string texture, int xTiles, int yTiles) : base(texture, xTiles, yTiles)
		{
			animations = new Dictionary<string, int[]>();
			animRow = new Dictionary<string, int>();
		}
		
		/// <summary>
		/// Registers frames 0..frames-1 on row 0 under the fixed name "all" and selects it. A
		/// second call throws, because Dictionary.Add rejects the existing key.
		/// </summary>
		public void initAnim(string id, int frames, float animTimer)
		{
			int[] anim = new int[frames];
			for(int i = 0; i < frames; i++)
				anim[i] = i;
			addAnim( "all", anim );
			totalFrames = frames;
			animTimerCount = animTimer;
			setAnim("all");
		}
		
		public void setAnimImg(string id, int frames, bool keepFrame)
		{
			changeTexture(id, frames, 1, keepFrame);
			totalFrames= frames;

			
		}
		
		public void addAnim(string animationName, int[] frames)
		{
			addAnim(animationName, frames, 0);
		}
		
		public void addAnim(string animationName, int[] frames, int row)
		{
			animations.Add( animationName, frames);
			animRow.Add(animationName, row);
		}
		
		public void setAnim(string name)
		{
			// Unknown names are ignored and leave the current animation playing. A known name,
			// even the current one, restarts at frame 0.
			if ( animations.ContainsKey( name ) )
			{
				curFrame = 0;
				curAnim = name;
				curAnimFrames = animations[name];
				curAnimRow = animRow[name];
				TileIndex2D = new Sce.PlayStation.HighLevel.GameEngine2D.Base.Vector2i( curAnimFrames[curFrame], curAnimRow );
			}
		}
		
		public bool hasAnim(string name)
		{
			return animations.ContainsKey(name);
		}
		
		public string getAnim()
		{
			return curAnim;
		}
		
		public void setAnimTimer(float animTimer )
		{
			animTimerCount = animTimer;
		}
		
		/// <summary>
		/// setAnim must have selected an animation first, or curAnimFrames is null. Leftover time
		/// is carried over: with period 0.1, timer 0.02 and dt 0.05, the timer goes to -0.03 and
		/// then 0.07. Only one frame advances per call, however large dt is.
		/// </summary>
		public void UpdateAnim( float dt )
		{
			animTimer-= dt;
			
			if ( animTimer <= 0 )
			{
				animTimer+= animTimerCount;
				curFrame++;
				if ( curFrame >= curAnimFrames.Length )
				{
					curFrame = 0;
				}
				
				TileIndex2D = new Sce.PlayStation.HighLevel.GameEngine2D.Base.Vector2i( curAnimFrames[curFrame], curAnimRow );
			}
		} 
		
		new internal int getWidth()
		{
			return (int)Quad.S.X;
		}
		
		new internal int getHeight()
		{
			return (int)Quad.S.Y;
		}
		
		internal int getFrameNum()
		{
			return curFrame;
		}

	}

}
