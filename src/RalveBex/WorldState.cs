/*
 * Builds and runs a world map screen for the current pack, whose data is looked up again from
 * DmPlayer on each use. The constructor stacks the background layers and an animated background,
 * then places one node sprite per pack node, styled by the node's progress, along with a path
 * image and three progress text lines. Each frame, Update runs a timed cycle that fades out the
 * visible stat line and the glows of unlocked nodes, switches to the next stat, and fades them
 * back in. It then turns touches into a Gesture and sends a tap to theme select, the movie, or a
 * node's level view, detaching the background animation first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Framework;
using RalveBex.Framework.UI;
using RalveBex.Game;
using PenguinPanic;

namespace RalveBex
{
	/// <summary>
	/// World map screen showing the nodes of the current pack.
	/// </summary>
	class WorldState : GameState
	{
		/// <summary>
		/// worldId picks the background animation (0 gives the default, any other value the circus
		/// one) and the hard-coded node positions. It is also kept in world to choose the theme
		/// resource id when a node is tapped.
		/// </summary>
		public WorldState (int worldId)
		{
			Common.TransformForDevice(this);
			
			saveOlay = new SavingOverlay(this);
			
			world = worldId;
			
			// The four per-node arrays all have the pack's node count as their length, so index i
			// means the same node in each of them.
			worldSprite = new Sprite[RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount()];
			worldPos = new Vector2[RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount()];
			worldTouch = new Rectangle[RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount()];
			glowSprite = new Sprite[RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount()];
			
				background1 = new Sprite("Background.Back");
				// Negative orders keep the backdrop behind children added later without an order:
				// image at -100, animation node at -99, foreground at -98, overlay at -97.
				AddChild(background1, -100);
			
			bgNode = new Node();
			AddChild(bgNode, -99);
			if (worldId == 0)
			{
				bganim = BGAnimDefault.Instance;
			}
			else
			{
				bganim = BGAnimCircusWorld.Instance;
			}
			bganim.addNode(bgNode, AppMain.Height / 2);
			
				background2 = new Sprite("Background.World.Fore");
				AddChild(background2, -98);
				background3 = new Sprite("Background.World.Overlay");
				background3.Y = 10;
				AddChild(background3, -97);
			
			// Registers Update to be called every frame.
			ScheduleUpdate(0);
			
			// This second call passes the state itself to the animation, after all backdrop layers
			// are in place.
			bganim.addNodeOverBG(this, AppMain.Height / 2);
			
			// Half the back button texture size; only statsTextPos uses it.
			buttonOrigin = new Vector2(
				ResourceManager.getTexture("Buttons.Back").Width / 2,
				ResourceManager.getTexture("Buttons.Back").Height / 2
			);
			
			backPos = new Vector2(
				AppMain.Width - Common.BACK_X,
				AppMain.Height - Common.BACK_Y
			);
			moviePos = new Vector2(
				80,
				AppMain.Height - 80
			);
			statsTextPos = new Vector2(
				55 - buttonOrigin.Y,
				640 + 15.0f
			);
			statValWorldPos = new Vector2(
				120 + 85.0f,
				325 + 15.0f
			);
			statValPercentPos = new Vector2(
				120 + 90.0f,
				455 + 15.0f
			);
			extrasPos = new Vector2(
				AppMain.Width / 2
				- ResourceManager.getTexture("Dialog.Papa").Width / 2
				+ 220,
				AppMain.Height / 2
				- 120
			);
			// The touch rectangle is centred on backPos because the sprite is centred there by
			// CenterSprite. For example, a 100×80 texture at (860, 460) gives a rectangle starting
			// at (810, 420).
			backTouch = new Rectangle(
				(int)(backPos.X - ResourceManager.getTexture("Buttons.Back").Width / 2),
				(int)(backPos.Y - ResourceManager.getTexture("Buttons.Back").Height / 2),
				ResourceManager.getTexture("Buttons.Back").Width,
				ResourceManager.getTexture("Buttons.Back").Height
			);
			// The movie hit area borrows the back button texture's size, not the movie texture's.
			movieTouch = new Rectangle(
				(int)(moviePos.X - ResourceManager.getTexture("Buttons.Back").Width / 2),
				(int)(moviePos.Y - ResourceManager.getTexture("Buttons.Back").Height / 2),
				ResourceManager.getTexture("Buttons.Back").Width,
				ResourceManager.getTexture("Buttons.Back").Height
			);
			// Unlike the buttons, the extras rectangle has its top-left corner at extrasPos rather
			// than being centred on it.
			extrasTouch = new Rectangle(
				(int)extrasPos.X,
				(int)extrasPos.Y,
				ResourceManager.getTexture("Buttons.Extras").Width,
				ResourceManager.getTexture("Buttons.Extras").Height
			);
			
			buttonBack = new Sprite("Buttons.Back");
			buttonBack.CenterSprite();
			buttonBack.X = backPos.X;
			buttonBack.Y = backPos.Y;
			
			AddChild(buttonBack);
			
			movieSprite = new Sprite("Buttons.Movie");
			movieSprite.CenterSprite();
			movieSprite.X = moviePos.X;
			movieSprite.Y = moviePos.Y;
			
			AddChild(movieSprite);
			
			// Determine what is available
			worldUnlock = 0;
			// Counts unlocked nodes wherever they fall in the pack. The count names the path
			// texture, so three unlocked nodes load "Path.3".
			for (int i = 0; i < RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount(); ++i)
			{
				if (!RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeLocked(i))
				{
					++worldUnlock;
				}
			}
			
			pathSprite = new Sprite("Path."+worldUnlock);
			pathSprite.X = 105;
			// A single unlocked node uses a lower path position than two or more.
			if (worldUnlock == 1)
			{
				pathSprite.Y = 86+172;
			}
			else
			{
				pathSprite.Y = 170;
			}
			
			AddChild(pathSprite);
			
			// Each case writes fixed indexes, so the pack needs at least five nodes for world 0
			// and four for world 1. Any position left unwritten stays at (0, 0).
			switch (worldId)
			{
			case 0:
				worldPos[0] = new Vector2( 141, 285);
				worldPos[1] = new Vector2( 279, 196);
				worldPos[2] = new Vector2( 417, 337);
				worldPos[3] = new Vector2( 605, 270);
				worldPos[4] = new Vector2( 787, 338);
				break;
			case 1:
				worldPos[0] = new Vector2( 141, 285);
				worldPos[1] = new Vector2( 279, 196);
				worldPos[2] = new Vector2( 417, 337);
				worldPos[3] = new Vector2( 605, 270);
				break;
			default:
				break;
			}
			
			for (int i = 0; i < RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount(); ++i)
			{
				// The hit area is twice the texture size and centred on the node. A 40×40 texture
				// at (141, 285) gives the rectangle (101, 245, 80, 80).
				worldTouch[i] = new Rectangle ( worldPos[i].X - ResourceManager.getTexture("Node.Available").Width,
				                      			worldPos[i].Y - ResourceManager.getTexture("Node.Available").Height,
				                      			ResourceManager.getTexture("Node.Available").Width * 2,
				                      			ResourceManager.getTexture("Node.Available").Height * 2);
				
				// The glow sits GLOW_OFFSET pixels below the node centre.
				glowSprite[i] = new Sprite("Node.Glow");
				glowSprite[i].CenterSprite();
				glowSprite[i].X = worldPos[i].X;
				glowSprite[i].Y = worldPos[i].Y + GLOW_OFFSET;
			
				// Set the alpha to 0 if the button is locked
				if (RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeLocked(i))
				{
					// Update only sets glow alpha on unlocked nodes, so a locked node's glow stays
					// hidden.
					glowSprite[i].Color.A = 0.0f;
				}
				else
				{
					glowSprite[i].Color.A = 1.0f;
				}
				AddChild(glowSprite[i]);
				
				// Checks run in priority order: locked, complete, partial, then available.
				if (RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeLocked(i))
				{
					worldSprite[i] = new Sprite("Node.Unavailable");
				}
				else if (RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeComplete(i))
				{
					worldSprite[i] = new Sprite("Node.Complete");
				}
				else if (RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodePartiallyComplete(i))
				{
					worldSprite[i] = new Sprite("Node.Partial");
				}
				else
				{
					worldSprite[i] = new Sprite("Node.Available");
				}
				worldSprite[i].CenterSprite();
				worldSprite[i].X = worldPos[i].X;
				worldSprite[i].Y = worldPos[i].Y;
				AddChild(worldSprite[i]);
			}
			
			// The tap hint over node 0 exists only while node 1 is locked. Update tests the same
			// condition before touching glowTapSprite, so it is only used once created. This check
			// assumes the pack has at least two nodes.
			if (RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeLocked(1))
			{
				glowTapSprite = new Sprite("Node.TapText");
				glowTapSprite.CenterSprite();
				glowTapSprite.X = worldPos[0].X;
				glowTapSprite.Y = worldPos[0].Y + GLOW_OFFSET;
				
				AddChild(glowTapSprite);
			}
			
			// Kept in a local only; it is never updated after construction.
			TextSprite percentSprite = new TextSprite(RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).PercentComplete.ToString() + "% -", 100, 50);
			percentSprite.X = 150;
			percentSprite.Y = 50;
			percentSprite.Color = new Vector4(0, 0, 0, 1);
			percentSprite.FontSize = 50;
			
			AddChild(percentSprite);
			
			// The three stat lines share one position. stat1 starts opaque and the other two start
			// at alpha 0, so one line shows at a time and Update cycles through them.
			stat1 = new TextSprite("Puzzles Unlocked: " + RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).LevelUnlockedCount + "/" + RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).LevelCount, 700, 50);
			stat1.X = 260;
			stat1.Y = 50;
			stat1.Color = new Vector4(0, 0, 0, 1);
			stat1.FontSize = 50;
			AddChild(stat1);
			
			stat2 = new TextSprite("Puzzles Completed: " + RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).LevelCompleteCount + "/" + RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).LevelCount, 700, 50);
			stat2.X = 260;
			stat2.Y = 50;
			stat2.Color = new Vector4(0, 0, 0, 0);
			stat2.FontSize = 50;
			AddChild(stat2);
			
			stat3 = new TextSprite("Puzzles Cleared: " + RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).LevelClearedCount + "/" + RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).LevelCount, 700, 50);
			stat3.X = 260;
			stat3.Y = 50;
			stat3.Color = new Vector4(0, 0, 0, 0);
			stat3.FontSize = 50;
			AddChild(stat3);
		}
		
		public bool blocksDraw()
		{
			return false;
		}
		
		public bool blocksUpdate()
		{
			return false;
		}
		
		/// <summary>
		/// The timer cycle with its constants: from 0 to 2 s nothing changes, from 2 to 3 s alpha
		/// fades from 1 to 0, and from 3 to 4 s it rises back to 1. When it reaches 1 the timer
		/// resets to 0.
		/// </summary>
		public override void Update (float dt)
		{
			bganim.Update(dt);
			
			// Records whether the timer was still before the swap point before adding this frame's
			// dt. The stat swap below therefore happens once, on the frame that crosses 3 s.
			bool forceAlpha = false;
			if (statTimer < STAT_FADE_SWAP)
			{
				forceAlpha = true;
			}
			statTimer += dt;
			if (statTimer > STAT_FADE_START)
			{
				if (statTimer < STAT_FADE_SWAP)
				{
					// At statTimer 2.5, alpha = 1 − 0.5 / 1 = 0.5.
					alpha = 1.0f - ((statTimer - STAT_FADE_START) / (STAT_FADE_SWAP - STAT_FADE_START));
					if (alpha < 0)
					{
						alpha = 0;
					}
					switch (curStat)
					{
						case 1:
							stat1.Color.A = alpha;
							break;
						case 2:
							stat2.Color.A = alpha;
							break;
						case 3:
							stat3.Color.A = alpha;
							break;
					}
					for (int i = 0; i < RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount(); ++i)
					{
						if (!RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeLocked(i))
						{
							glowSprite[i].Color.A = alpha;
						}
					}
					if (RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeLocked(1))
					{
						glowTapSprite.Color.A = alpha;
					}
				}
				else
				{
					// On the crossing frame, the outgoing line is hidden completely before curStat
					// moves on, wrapping 1→2→3→1.
					if (forceAlpha)
					{
						alpha = 0;
						switch (curStat)
						{
							case 1:
								stat1.Color.A = alpha;
								break;
							case 2:
								stat2.Color.A = alpha;
								break;
							case 3:
								stat3.Color.A = alpha;
								break;
						}
						
						curStat++;
						if (curStat > 3)
						{
							curStat = 1;
						}
					}
					
					// At statTimer 3.25, alpha = 0.25 / 1 = 0.25. The clamp covers large dt values
					// that overshoot 4 s.
					alpha = (statTimer - STAT_FADE_SWAP) / (STAT_FADE_IN - STAT_FADE_SWAP);
					if (alpha > 1)
					{
						alpha = 1;
					}
					switch (curStat)
					{
						case 1:
							stat1.Color.A = alpha;
							break;
						case 2:
							stat2.Color.A = alpha;
							break;
						case 3:
							stat3.Color.A = alpha;
							break;
					}
					for (int i = 0; i < RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount(); ++i)
					{
						if (!RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeLocked(i))
						{
							glowSprite[i].Color.A = alpha;
						}
					}
					if (RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeLocked(1))
					{
						glowTapSprite.Color.A = alpha;
					}
					
					// Alpha equals exactly 1 only after the clamp, meaning the timer has reached 4
					// s, so the whole cycle starts again.
					if (alpha == 1.0f)
					{
						statTimer = 0;
					}
				}
			}
			
			saveOlay.Update(dt);
			
			// When there are no touches, the gesture is marked expired once; after that the method
			// returns before UpdateGesture runs. The next touch after expiry starts a new Gesture.
			List<TouchData> touches = Touch.GetData(0);
			if (touches.Count == 0)
			{
				if (gesture.Expired) return;
				gesture.Expired = true;
			}
			else
			{
				if (gesture.Expired)
				{
					gesture = new Gesture();
				}
			}
			gesture.UpdateGesture(dt, touches);
			if (gesture.Handled) return;
			// Targets are tested in order: back, movie, node 0, then nodes 1–4. Node 0 has no lock
			// check. Nodes 1–4 each need the pack to have that many nodes, and a tap on a locked
			// node does nothing.
			if (gesture.Type == Gesture.Tap)
			{
				if (Common.Contains(backTouch, gesture.Position))
				{
					SoundManager.PlaySound("sound.tap");
					// Each exit path detaches the background animation before switching state.
					bganim.removeFromNode();
					// Menu music restarts unless the current pack is 1.
					if (MainGame.getCurPack() != 1)
					{
						SoundManager.PlayMusic("music.menu", true);
					}
					MainGame.setState(MainGame.STATE_THEMESELECT);
				}
				else if (Common.Contains(movieTouch, gesture.Position))
				{
					SoundManager.PlaySound("sound.tap");
					bganim.removeFromNode();
					MainGame.gotoMovieState(0);
				}
				else if (Common.Contains(worldTouch[0], gesture.Position))
				{
					SoundManager.PlaySound("sound.tap");
					
					bganim.removeFromNode();
					// The level view gets the node index and the theme resource id derived from
					// world.
					MainGame.setLevelView(0, ResourceManager.getResourceIdForTheme(world));
				}
				else if ((RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount() > 1) && Common.Contains(worldTouch[1], gesture.Position))
				{
					if (!RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeLocked(1))
					{
						SoundManager.PlaySound("sound.tap");
						
						bganim.removeFromNode();
						MainGame.setLevelView(1, ResourceManager.getResourceIdForTheme(world));
					}
				}
				else if ((RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount() > 2) && Common.Contains(worldTouch[2], gesture.Position))
				{
					if (!RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeLocked(2))
					{
						SoundManager.PlaySound("sound.tap");
						
						bganim.removeFromNode();
						MainGame.setLevelView(2, ResourceManager.getResourceIdForTheme(world));
					}
				}
				else if ((RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount() > 3) && Common.Contains(worldTouch[3], gesture.Position))
				{
					if (!RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeLocked(3))
					{
						SoundManager.PlaySound("sound.tap");
						
						bganim.removeFromNode();
						MainGame.setLevelView(3, ResourceManager.getResourceIdForTheme(world));
					}
				}
				else if ((RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount() > 4) && Common.Contains(worldTouch[4], gesture.Position))
				{
					if (!RalveBex.Game.DataModel.DmPlayer.instance.getPack(MainGame.getCurPack()).isNodeLocked(4))
					{
						SoundManager.PlaySound("sound.tap");
						
						bganim.removeFromNode();
						MainGame.setLevelView(4, ResourceManager.getResourceIdForTheme(world));
					}
				}
			}
		}
		/// <summary>
		/// Always returns false.
		/// </summary>
		internal bool handleBack()
		{
			return false;
		}
		
		private Sprite blkBack;
		
		private BGAnim bganim;
		
		private Sprite background1;
		private Node bgNode;
		
		private Sprite background2;
		private Sprite background3;
		private Sprite buttonBack;
		private Sprite pathSprite;
		private Sprite movieSprite;
		private Sprite papaSpeakDlg;
		private Sprite buttonExtras;
		private TextSprite purTxt1;
		private TextSprite purTxt2;
		private TextSprite purTxt3;
		private TextSprite purTxt4;
		private TextSprite stat1;
		private TextSprite stat2;
		private TextSprite stat3;
		
		private Sprite[] glowSprite;
		private Sprite glowTapSprite;
		private Sprite[] worldSprite;
		
		private int world;
		
		private Vector2[] worldPos;
		private Vector2 buttonOrigin;
		private Vector2 backPos;
		private Vector2 moviePos;
		private Vector2 statsTextPos;
		private Vector2 statValWorldPos;
		private Vector2 statValPercentPos;
		private Vector2 extrasPos;
		private Rectangle[] worldTouch;
		private Rectangle backTouch;
		private Rectangle movieTouch;
		private Rectangle extrasTouch;
		/// <summary>
		/// Vertical offset used for both the node glows and the tap hint.
		/// </summary>
		private int GLOW_OFFSET = 30;
		
		/// <summary>
		/// Number of unlocked nodes; it selects the path texture.
		/// </summary>
		private int worldUnlock = 0;
		
		private SavingOverlay saveOlay;
		
		/// <summary>
		/// Seconds elapsed in the current fade cycle; it is reset to 0 once the fade-in completes.
		/// </summary>
		private float statTimer = 0;
		private const float STAT_FADE_START = 2.0f;
		private const float STAT_FADE_SWAP = 3.0f;
		private const float STAT_FADE_IN = 4.0f;
		private float alpha = 0;
		
		/// <summary>
		/// Replaced with a new instance whenever a touch begins after the previous gesture expired.
		/// </summary>
		private Gesture gesture = new Gesture();
		/// <summary>
		/// Which stat line (1 to 3) the fade cycle is working on.
		/// </summary>
		private int curStat = 1;
		private bool addedPopup = false;
	}
}
