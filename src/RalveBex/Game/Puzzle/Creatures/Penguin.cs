/*
 * Runs one penguin on the puzzle grid. It moves at most one tile per turn and slides its sprites
 * between the start and end tiles as MainGame.TurnState.TurnTime goes from 0 to 1. At each turn
 * end, processNextTile moves curTile up to destTile and picks the next destTile from arrows,
 * blocking tests and the current direction, turning around when the way is shut. setMoveType
 * switches to hop, cannon-fly or glove-slide modes and saves the old direction so it can be
 * restored later. Costume overlays and their reflections are built from a key=value string and
 * placed again on every Update, while the add/remove methods keep lists of the nodes they
 * attached.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;
using RalveBex.Game.Puzzle.Objects;
using RalveBex.Framework;
using RalveBex.Framework.UI;
using PenguinPanic;
using RalveBex.Game.Puzzle.Objects.Arrows;
using RalveBex.Game.Puzzle;

namespace RalveBex.Game.Puzzle.Creatures
{
	public class Penguin : Minion, GameObj, IHasY
	{
		/// <summary>
		/// Texture cache shared by every penguin and keyed by costume tag, so each costume image is
		/// loaded at most once and later penguins reuse it.
		/// </summary>
		private static Dictionary<string, Texture2D> loadCostumes = new Dictionary<string, Texture2D>();
		/// <summary>
		/// Current movement mode. mvExpire counts down the turn-ends left before a non-slide mode
		/// falls back to walking; Update decrements it.
		/// </summary>
		private int mvType = Common.MOVE_WALK;
		private int mvExpire = 0;
		/// <summary>
		/// Score value of this penguin, starting at 1 and raised only through increaseValue.
		/// </summary>
		private int penValue = 1;
		/// <summary>
		/// Prefix of the animation set, "Walk" or "Water". It is joined with dirAnimName (".Left",
		/// ".Down", ...) to give names such as "Water.Down".
		/// </summary>
		private String moveType = "Walk";
		private String dirAnimName = "";
		/// <summary>
		/// Vertical gap from the body to its reflection. setDirAnim switches it between
		/// PENG_REF_OFFSET and PENG_WATER_REF_OFFSET to match moveType.
		/// </summary>
		private float refOffset = PENG_REF_OFFSET; //Default offset
		//Object containing multiple costumes
		private List<AnimSprite> costumes = new List<AnimSprite>();
		//Object containing multiple costume reflections
		private List<AnimSprite> costumeRefs = new List<AnimSprite>();
		//Individual characters add their own offset values
		private List<Dictionary<String, int>> costumesOffX = new List<Dictionary<String, int>>();
		/// <summary>
		/// One dictionary per costume, at the same index as costumes, keyed "Walk.Left",
		/// "Walk.Right", "Walk.Down" and "Walk.Up"; a direction the costume lacks maps to 0.
		/// </summary>
		private List<Dictionary<String, int>> costumesOffY = new List<Dictionary<String, int>>();
		//List of sprites that are added to parent nodes, used by costumes to items appear behind penguin sprite when necessary
		private List<Node> addedSprites = new List<Node>();
		//List of sprites that are reflections that are added to parent nodes
		private List<Node> addedRefs = new List<Node>();

		const int RIPPLE_OFFSETY = 26;
		/// <summary>
		/// PENG_WIDTH - PENG_HEIGHT is 79 - 94 = -15. This sum is added to every tile Y below, so
		/// the body always sits 15 units lower in Y than its tile position.
		/// </summary>
		const int PENG_HEIGHT = 94;
		const int PENG_WIDTH = 79;
		/// <summary>
		/// TurnTime fraction at which a sideways move into water switches to the water look (see
		/// getWaterEnterThreshold).
		/// </summary>
		const float WATER_CROP_HEIGHT = .7f;
		const int PENG_REF_OFFSET = 5;
		const int PENG_WATER_REF_OFFSET = 25;

		private bool hidden = false;
		private bool onWater = false;

		/// <summary>
		/// Tile the current move starts from. It stays null until the first processNextTile, and
		/// Update treats a null value as idle.
		/// </summary>
		private Tile curTile;
		/// <summary>
		/// Tile where the current move ends, or null when the penguin stays where it is this turn.
		/// </summary>
		private Tile destTile;
		/// <summary>
		/// Directions are 0 up, 1 right, 2 down and 3 left, so adding 2 modulo 4 gives the opposite
		/// direction.
		/// </summary>
		private int dir;
		/// <summary>
		/// Direction saved on entering glove slide or cannon fly, and put back when those modes
		/// end.
		/// </summary>
		private int originaldir;
		private AnimSprite sprite;
		private AnimSprite refSprite;
		/// <summary>
		/// Ripples are shown by setting alpha to 1 and hidden by setting it to 0; the sprite is not
		/// removed from the scene.
		/// </summary>
		private PenguinPanic.Sprite ripples;

		//Particular circus images
		private PenguinPanic.Sprite spriteCircusFlyDown = null;
		private PenguinPanic.Sprite spriteCircusFlySide = null;
		//Dizzy images
		private AnimSprite spriteDizzy = null;
		private PenguinPanic.Sprite spriteDizzyStars = null;

		//Shadow
		private PenguinPanic.Sprite shadowSprite;
		/// <summary>
		/// shadowWidthOffset centres the shadow under the body horizontally; generateShadow
		/// computes it.
		/// </summary>
		private int shadowWidth;
		private int shadowHeight;
		private int shadowWidthOffset;
		private Rectangle ripplePos;

		//Determines what type of minion this is
		public int GetMinionType()
		{
			return Common.MINION_PENGUIN;
		}

		/// <summary>
		/// The body and its reflection use the same 19-frame sheet. Left and Right share one frame
		/// sequence, and setDirAnim tells them apart with FlipU.
		/// </summary>
		public Penguin(Tile parentTile, int dir)
		{
			sprite = new AnimSprite("Minions.Pengiun.WalkAnim", 19, 2);
			sprite.OffsetY = 20;
			sprite.initAnim("Minions.Pengiun.WalkAnim", 19, .1f);

			//Normal animation sequence
			sprite.addAnim("Walk.Left", new Int32[] { 0, 1, 2, 1, 3, 4, 5, 4, 6, 7, 8, 7, 9, 10, 11, 10 }, 1);
			sprite.addAnim("Walk.Right", new Int32[] { 0, 1, 2, 1, 3, 4, 5, 4, 6, 7, 8, 7, 9, 10, 11, 10 }, 1);
			sprite.addAnim("Walk.Down", new Int32[] { 12, 13, 12, 14, 15, 13, 12, 14 }, 1);
			sprite.addAnim("Walk.Up", new Int32[] { 16, 17, 16, 18 }, 1);

			//Water animation sequence - add some extra frames
			sprite.addAnim("Water.Left", new Int32[] { 0, 1, 2, 1, 3, 4, 5, 4, 6, 7, 8, 7, 9, 10, 11, 10 }, 0);
			sprite.addAnim("Water.Right", new Int32[] { 0, 1, 2, 1, 3, 4, 5, 4, 6, 7, 8, 7, 9, 10, 11, 10 }, 0);
			sprite.addAnim("Water.Down", new Int32[] { 12, 13, 12, 14, 15, 13, 12, 14 }, 0);
			sprite.addAnim("Water.Up", new Int32[] { 16, 17, 16, 18 }, 0);

			// set starting position
			sprite.X = parentTile.getPos().X + 39 - 39;
			// Starting Y is the tile Y plus the -15 body offset that Update also applies.
			sprite.Y = parentTile.getPos().Y + PENG_WIDTH - PENG_HEIGHT;

			//Set up reflection sprite
			refSprite = new AnimSprite("Minions.Pengiun.WalkAnim", 19, 2);
			// The reflection is shifted up by its own quad height, flipped vertically below and
			// drawn faintly at alpha 0.2.
			refSprite.OffsetY = -(int)refSprite.Quad.S.Y;
			refSprite.initAnim("Minions.Pengiun.WalkAnim", 19, .1f);
			refSprite.addAnim("Walk.Left", new Int32[] { 0, 1, 2, 1, 3, 4, 5, 4, 6, 7, 8, 7, 9, 10, 11, 10 }, 1);
			refSprite.addAnim("Walk.Right", new Int32[] { 0, 1, 2, 1, 3, 4, 5, 4, 6, 7, 8, 7, 9, 10, 11, 10 }, 1);
			refSprite.addAnim("Walk.Down", new Int32[] { 12, 13, 12, 14, 15, 13, 12, 14 }, 1);
			refSprite.addAnim("Walk.Up", new Int32[] { 16, 17, 16, 18 }, 1);

			refSprite.addAnim("Water.Left", new Int32[] { 0, 1, 2, 1, 3, 4, 5, 4, 6, 7, 8, 7, 9, 10, 11, 10 }, 0);
			refSprite.addAnim("Water.Right", new Int32[] { 0, 1, 2, 1, 3, 4, 5, 4, 6, 7, 8, 7, 9, 10, 11, 10 }, 0);
			refSprite.addAnim("Water.Down", new Int32[] { 12, 13, 12, 14, 15, 13, 12, 14 }, 0);
			refSprite.addAnim("Water.Up", new Int32[] { 16, 17, 16, 18 }, 0);

			refSprite.FlipV = true;
			refSprite.Color.A = 0.2f;

			// Ripple quad is 79 wide, the same as the penguin, and starts fully transparent.
			ripples = new PenguinPanic.Sprite("Tiles.Objs.Fish.Ripples");
			ripples.Color.A = 0.0f;
			ripples.Quad.S.X = 79;
			ripples.Quad.S.Y = 10;

			//Process any extra data like costumes here.
			processCostume();

			// set starting tile
			destTile = parentTile;
			// destTile holds the start tile while curTile is still null. The first processNextTile
			// copies it into curTile.
			this.dir = dir;
			// This runs after processCostume so the costume sprites also receive the starting
			// direction's animation.
			setDirAnim();
			ripplePos = new Rectangle(0,
									0,
									79, 15);
		}

		//Process and retrieve any extra data that is passed with the enabled costume item
		private void processCostume()
		{
			// extraData is a ';'-separated list of key=value pairs. Comma lists give one entry per
			// costume, and colon lists give one value per direction. For example,
			// "Textures=Hat;Parts=Down:Up;OffsetX=2:3" gives Hat the offsets Down=2 and Up=3 and 0
			// for Left and Right.
			String extraData = DmExtra.Instance.getEnabledExtraData();

			if (extraData != null)
			{
				String data = getProperty("Textures", extraData);
				if (data != null)
				{
					String[] costumeNames = data.Split(',');
					// Frame count per costume texture, 4 each unless Frames is given.
					int[] frames = new int[costumeNames.Length];
					if (getProperty("Frames", extraData) != null)
					{
						String[] framesTxt = getProperty("Frames", extraData).Split(',');
						for (int x = 0; x < framesTxt.Length; x++)
						{
							frames[x] = int.Parse(framesTxt[x]);
						}
					}
					else
					{
						for (int x = 0; x < frames.Length; x++)
						{
							frames[x] = 4;
						}
					}

					// Directions each costume has frames for. Without Parts, every costume covers
					// all four directions.
					String[] parts = new string[costumeNames.Length];
					//Find costume parts e.g. which parts have walk frames
					if (getProperty("Parts", extraData) != null)
					{
						String[] partsTxt = getProperty("Parts", extraData).Split(',');
						for (int x = 0; x < parts.Length; x++)
						{
							parts[x] = partsTxt[x];
						}
					}
					else
					{
						for (int x = 0; x < parts.Length; x++)
						{
							parts[x] = "Left:Right:Down:Up";
						}
					}

					String[] offsetsX = new string[costumeNames.Length];
					if (getProperty("OffsetX", extraData) != null)
					{
						String[] textOffsetsX = getProperty("OffsetX", extraData).Split(',');
						for (int x = 0; x < textOffsetsX.Length; x++)
						{
							offsetsX[x] = textOffsetsX[x];
						}
					}
					else
					{
						for (int x = 0; x < parts.Length; x++)
						{
							offsetsX[x] = "0:0:0:0";
						}
					}
					// Each costume's colon list is read in the order Left, Right, Down, Up, and
					// only for the directions named in its parts entry. Example: parts "Down:Up"
					// with "2:3" gives Left=0, Right=0, Down=2, Up=3.
					for (int x = 0; x < offsetsX.Length; x++)
					{
						Dictionary<String, int> offDir = new Dictionary<string, int>();
						String[] textOffsetsX = offsetsX[x].Split(':');
						int index = 0;
						for (int d = 0; d < 4; d++)
						{
							String pCode = "Left";
							int value = 0;
							switch (d)
							{
								case 0:
									pCode = "Left";
									break;
								case 1:
									pCode = "Right";
									break;
								case 2:
									pCode = "Down";
									break;
								case 3:
									pCode = "Up";
									break;
							}
							// Contains is a substring test. The next unused colon value goes to
							// this direction only when the direction appears in parts.
							if (parts[x].Contains(pCode))
							{
								value = int.Parse(textOffsetsX[index++]);
							}
							offDir.Add("Walk." + pCode, value);
						}
						costumesOffX.Add(offDir);
					}

					//Y offsets
					String[] offsetsY = new string[costumeNames.Length];
					if (getProperty("OffsetY", extraData) != null)
					{
						String[] textOffsetsY = getProperty("OffsetY", extraData).Split(',');
						for (int x = 0; x < textOffsetsY.Length; x++)
						{
							offsetsY[x] = textOffsetsY[x];
						}
					}
					else
					{
						for (int x = 0; x < parts.Length; x++)
						{
							offsetsY[x] = "0:0:0:0";
						}
					}
					// Same parsing as the X offsets, filling costumesOffY.
					for (int x = 0; x < offsetsY.Length; x++)
					{
						Dictionary<String, int> offDir = new Dictionary<string, int>();
						String[] textOffsetsY = offsetsY[x].Split(':');
						int index = 0;
						for (int d = 0; d < 4; d++)
						{
							String pCode = "Left";
							int value = 0;
							switch (d)
							{
								case 0:
									pCode = "Left";
									break;
								case 1:
									pCode = "Right";
									break;
								case 2:
									pCode = "Down";
									break;
								case 3:
									pCode = "Up";
									break;
							}
							if (parts[x].Contains(pCode))
							{
								value = int.Parse(textOffsetsY[index++]);
							}
							offDir.Add("Walk." + pCode, value);
						}
						costumesOffY.Add(offDir);
					}

					//Do we need to flip the reflection vertically
					bool[] reflectionVFlip = new bool[costumeNames.Length];
					if (getProperty("FlipVRef", extraData) != null)
					{
						String[] offsetsText = getProperty("FlipVRef", extraData).Split(',');
						for (int x = 0; x < offsetsText.Length; x++)
						{
							reflectionVFlip[x] = Boolean.Parse(offsetsText[x]);
						}
					}
					else
					{
						for (int x = 0; x < frames.Length; x++)
						{
							reflectionVFlip[x] = false;
						}
					}

					// cntr walks the parallel arrays (frames, parts, reflectionVFlip) in step with
					// costumeNames.
					int cntr = 0;
					foreach (String costumeTag in costumeNames)
					{
						if (!loadCostumes.ContainsKey(costumeTag))
						{
							// Costume textures load from the Costumes art folder under
							// "<tag>.png", only when the tag is not yet cached.
							loadCostumes.Add(costumeTag, new Texture2D("/Application/Resources/Art/Game/Costumes/" + costumeTag + ".png", false));
						}

						AnimSprite costumeSprite = new AnimSprite(loadCostumes[costumeTag], frames[cntr]);
						costumeSprite.initAnim("", frames[cntr], .1f);

						AnimSprite costumeReflSprite = new AnimSprite(loadCostumes[costumeTag], frames[cntr]);
						costumeReflSprite.initAnim("", frames[cntr], .1f);

						//Create appropriate size quad
						costumeReflSprite.OffsetY = -(refSprite.TextureInfo.Texture.Height / 2);
						// Costume reflections are always flipped vertically. The FlipVRef value
						// then goes to the horizontal FlipU flag on the next line.
						costumeReflSprite.FlipV = true;
						//Flip possibly
						costumeReflSprite.FlipU = reflectionVFlip[cntr];

						//Create animations
						int frameIndex = 0;
						// Frames go out in the order Left, Right, Up, Down, one frame each, to the
						// directions present. So parts "Down:Up" gives Up frame 0 and Down frame
						// 1, even though the offsets are read in Down-then-Up order.
						if (parts[cntr].Contains("Left"))
						{
							costumeSprite.addAnim("Walk.Left", new Int32[] { frameIndex }, 0);
							costumeReflSprite.addAnim("Walk.Left", new Int32[] { frameIndex++ }, 0);
						}
						if (parts[cntr].Contains("Right"))
						{
							costumeSprite.addAnim("Walk.Right", new Int32[] { frameIndex }, 0);
							costumeReflSprite.addAnim("Walk.Right", new Int32[] { frameIndex++ }, 0);
						}
						if (parts[cntr].Contains("Up"))
						{
							costumeSprite.addAnim("Walk.Up", new Int32[] { frameIndex }, 0);
							costumeReflSprite.addAnim("Walk.Up", new Int32[] { frameIndex++ }, 0);
						}
						if (parts[cntr].Contains("Down"))
						{
							costumeSprite.addAnim("Walk.Down", new Int32[] { frameIndex }, 0);
							costumeReflSprite.addAnim("Walk.Down", new Int32[] { frameIndex++ }, 0);
						}

						// After this, costumes, costumeRefs, costumesOffX and costumesOffY all
						// share the same index for one costume.
						costumes.Add(costumeSprite);
						costumeRefs.Add(costumeReflSprite);
						cntr++;
					}
				}
			}
		}

		/// <summary>
		/// Returns the value of the first "key=value" entry whose key matches exactly. Entries
		/// without exactly one '=' are skipped, and the result is null when data is null or the key
		/// is absent. Example: key "Frames" in "Textures=Hat;Frames=2" gives "2".
		/// </summary>
		private String getProperty(String key, String data)
		{
			if (data != null)
			{
				String[] properties = data.Split(';');

				foreach (String property in properties)
				{
					String[] lineParts = property.Split('=');
					if (lineParts.Length == 2)
					{
						if (lineParts[0].Equals(key))
						{
							return lineParts[1];
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Clearing destTile first stops processNextTile from moving curTile forward, so the next
		/// move is planned again from the tile the penguin is on.
		/// </summary>
		internal void recalculateDest()
		{
			destTile = null;
			processNextTile();
		}

		/// <summary>
		/// Called when a turn ends. It moves curTile to the finished destTile, then chooses the
		/// next destTile. Steps run in this order: slide crate check, arrow on the current tile,
		/// tile ahead, blocking test, turn-around, and a final object test.
		/// </summary>
		private void processNextTile()
		{
			bool arrowMoved = false;
			//Find where we are supposed to go next
			if (destTile != null)
			{
				curTile = destTile;
			}

			// While glove-sliding, an unsunk ice cube on the next tile ends the slide. The old
			// direction and walking mode are restored and planning runs again as a walker; the
			// return stops this call from overwriting that result.
			if (mvType == Common.MOVE_GLOVE_SLIDE)
			{
				//Check if tile in this dir has a crate
				if (curTile.getTile(dir) != null)
				{
					foreach (Minion m in PuzzleState.Instance.getMinions())
					{
						if (m.GetMinionType() == Common.MINION_ICECUBE)
						{
							IceCubeGeneric crate = (IceCubeGeneric)m;
							if (m.GetTile() == curTile.getTile(dir) && !crate.isSunk())
							{
								dir = originaldir;
								mvType = Common.MOVE_WALK;
								setDirAnim();
								processNextTile();
								return;
							}
						}
					}
				}
			}

			// An active arrow on the current tile decides the move through processMinionMove. A
			// sliding penguin obeys only circus-glove arrows.
			if (curTile.getObj() != null && curTile.getObj().isArrow() && ((Arrow)curTile.getObj()).isArrowActive())
			{
				//if arrow, see if there is an arrow in this tile, if so, let it move us
				Arrow arrow = (Arrow)curTile.getObj();

				//Dizzy cannot respond to arrows usually but of the arrow is axis must process
				if (mvType != Common.MOVE_GLOVE_SLIDE || arrow.getArrowType() == Arrow.ARROW_CIRCUS_GLOVE)
				{
					arrow.processMinionMove(this);
					arrowMoved = true;

					//Set movement direction to match arrow direction, but axis would be a different dir everytime
					if (arrow.getArrowType() != Arrow.ARROW_CIRCUS_GLOVE)
					{
						setDirAnim();
					}
				}
			}

			// The tile straight ahead is used only when no arrow handled the move.
			if (!arrowMoved)
			{
				destTile = curTile.getTile(dir);
			}

			// A blocked target is dropped. While sliding without an arrow, this also ends the
			// slide and plans again as a walker.
			if (destTile != null)
			{
				if (destTile.isBlocking(mvType, GetMinionType()))
				{
					destTile = null;
					//If a circus one we want to give up at this point if blocked
					if (mvType == Common.MOVE_GLOVE_SLIDE && !arrowMoved)
					{
						dir = originaldir;
						mvType = Common.MOVE_WALK;
						setDirAnim();
						processNextTile();
						return;
					}
				}
			}

			//If no destTile, not moving anyway and not moving along an arrow
			//Extra dizzy check - dizzy uses same logic as twirl but type is different because buff values are different
			if (!arrowMoved && destTile == null)
			{
				if (mvType == Common.MOVE_GLOVE_SLIDE)
				{
					dir = originaldir;
					mvType = Common.MOVE_WALK;
					processNextTile();
					return;
				}
				else
				{
					//Try next possible tile
					dir += 2;

					if (dir > 3)
					{
						dir -= 4;
					}
					destTile = curTile.getTile(dir);
					setDirAnim();
				}
			}


			//Check obj interactions 
			//Check if blocking - stuff like spike traps update through processTurn which occurs once objs have settled
			if (destTile != null)
			{
				if (destTile.getObj() != null)
				{
					if (destTile.isBlocking(mvType, GetMinionType()))
					{
						destTile = null;
					}
				}
			}
		}

		/// <summary>
		/// Applies moveType plus direction to the body and the reflection. Up and down animate with
		/// a 0.25 timer and sideways with 0.1. Left mirrors the Right frames through FlipU, while
		/// up and down keep whatever FlipU was set last. It also sets the reflection depth and
		/// alpha for water or land.
		/// </summary>
		private void setDirAnim()
		{
			if (moveType.Equals("Water"))
			{
				refOffset = PENG_WATER_REF_OFFSET;//Water type reflection sits slightly lower
				refSprite.Color.A = 0.1f;
			}
			else
			{
				refOffset = PENG_REF_OFFSET;
				refSprite.Color.A = 0.2f;
			}
			String usedAnim = "";
			switch (dir)
			{
				case 2: //Down
					dirAnimName = ".Down";
					usedAnim = moveType + dirAnimName;
					sprite.setAnim(usedAnim);
					sprite.setAnimTimer(.25f);
					refSprite.setAnim(usedAnim);
					refSprite.setAnimTimer(.25f);
					break;
				case 3: //Left
					dirAnimName = ".Left";
					usedAnim = moveType + dirAnimName;
					sprite.setAnim(usedAnim);
					sprite.setAnimTimer(.1f);
					sprite.FlipU = true;
					refSprite.setAnim(usedAnim);
					refSprite.setAnimTimer(.1f);
					refSprite.FlipU = true;
					break;
				case 1: //Right
					dirAnimName = ".Right";
					usedAnim = moveType + dirAnimName;
					sprite.setAnim(usedAnim);
					sprite.setAnimTimer(.1f);
					sprite.FlipU = false;
					refSprite.setAnim(usedAnim);
					refSprite.setAnimTimer(.1f);
					refSprite.FlipU = false;
					break;
				case 0: //Up
					dirAnimName = ".Up";
					usedAnim = moveType + dirAnimName;
					sprite.setAnim(usedAnim);
					sprite.setAnimTimer(.25f);
					refSprite.setAnim(usedAnim);
					refSprite.setAnimTimer(.25f);
					break;
			}

			//Some costumes have half animations, if this is the case set the animation properly.
			for (int x = 0; x < costumes.Count; x++)
			{
				if (costumes[x].hasAnim("Walk" + dirAnimName))
				{
					costumes[x].setAnim("Walk" + dirAnimName);
					costumes[x].Color.A = 1.0f;
				}
				else
				{
					costumes[x].Color.A = 0.0f;//Assume that if we have no animation, dont show costume part
				}
			}
			for (int x = 0; x < costumeRefs.Count; x++)
			{
				if (costumeRefs[x].hasAnim("Walk" + dirAnimName))
				{
					costumeRefs[x].setAnim("Walk" + dirAnimName);
					costumeRefs[x].Color.A = 0.3f;
				}
				else
				{
					costumeRefs[x].Color.A = 0.0f;//Assume that if we have no animation, dont show costume part
				}
			}
		}

		/// <summary>
		/// Finds the tile this turn ends on (destTile, or curTile when idle) and takes an active
		/// arrow's direction there if there is one. It then tells the neighbouring tile in that
		/// direction about the coming move so the tile can react before the next turn.
		/// </summary>
		public void ProcessTurnOver()
		{
			// deal with potentially gaining dir
			int resultDir = dir;
			Tile t = null;
			if (destTile != null)
			{
				t = destTile;
			}
			else
			{
				t = curTile;
			}

			if (t != null)
			{
				if (t.getObj() != null && t.getObj().getType() == TileObj.ARROW && ((Arrow)t.getObj()).isArrowActive())
				{
					Arrow a = (Arrow)t.getObj();
					resultDir = a.getDirection();
				}

				Tile outTile = t.getTile(resultDir);
				if (outTile != null)
				{
					outTile.processPotentialMove(resultDir, this);
				}
			}
		}

		/// <summary>
		/// Penguins do nothing when another minion announces a move toward them.
		/// </summary>
		public void ProcessPotentialMove(int dir, Minion m)
		{
			return;
		}

		/// <summary>
		/// Where the penguin will stand once the current move finishes.
		/// </summary>
		public Tile getEndofTurnTile()
		{
			if (destTile != null)
			{
				return destTile;
			}
			return curTile;
		}

		/// <summary>
		/// The first branch handles turn boundaries and idle penguins: it counts down mode expiry,
		/// snaps to the tile and plans the next move. The second branch moves the sprites by
		/// TurnTime for the current mode. In both cases, costumes, reflection and ripples follow
		/// the body at the end.
		/// </summary>
		public void Update(float dt)
		{
			if (MainGame.TurnState.isTurnOver()
				|| curTile == null || destTile == null)
			{
				//Tick down special move countdown
				if (MainGame.TurnState.isTurnOver())
				{
					//Dizzy lasts duration of movement not turn
					if (mvType != Common.MOVE_GLOVE_SLIDE)
					{
						// The countdown steps once for each Update that sees the turn over, except
						// during a slide, which ends only in processNextTile. When cannon fly
						// expires, the saved direction comes back and a dust cloud appears on the
						// landing tile.
						if (mvExpire > 0)
						{
							mvExpire--;
							if (mvExpire == 0)
							{
								if (mvType == Common.MOVE_CANNON_FLY)
								{
									dir = originaldir;
									setDirAnim();
									if (destTile != null)
										addDustCloud(destTile);
								}
								mvType = Common.MOVE_WALK;
							}
						}
					}
				}

				//Maintain only edge position if we are idle
				if (curTile != null && destTile != null)
				{
					sprite.X = destTile.getPos().X;
					sprite.Y = destTile.getPos().Y + PENG_WIDTH - PENG_HEIGHT;
					//Dizzy and twirl sprites
					if (spriteDizzy != null)
					{
						spriteDizzy.X = destTile.getPos().X;
						spriteDizzy.Y = destTile.getPos().Y + PENG_WIDTH - PENG_HEIGHT;
					}
				}

				if (destTile == null)
				{
					//Jumping when idle
					if (getMoveType() == Common.MOVE_HOP)
					{
						// Hop arc: dy = 2t-1 and height = 60*(1-dy²). So t=0 gives 0, t=0.5 gives
						// 60 and t=1 gives 0 again; the penguin bobs in place when it has no
						// destination.
						float MAX = 60;

						float dy = MainGame.TurnState.TurnTime * 2 - 1;
						float ty = dy * dy;
						MAX = MAX * (1 - ty);

						sprite.X = curTile.getPos().X;
						sprite.Y = curTile.getPos().Y + MAX + PENG_WIDTH - PENG_HEIGHT;
					}
					else if (getMoveType() == Common.MOVE_GLOVE_SLIDE)
					{
						//Dizzy has slight animation variance but no update due to piggy backing off the movement
					}
					else
					{
						//Do not update twirl sprites here - instead we tie them to curtState where normal moving types do
						sprite.UpdateAnim(dt);
						refSprite.UpdateAnim(dt);
					}
				}
				else
				{
					sprite.UpdateAnim(dt);
					refSprite.UpdateAnim(dt);
				}

				//Process next turn if beginning - normal penguins
				if (MainGame.TurnState.isTurnOver())
				{
					// Planning happens last so the snap above still uses the destination of the
					// move that just finished.
					processNextTile();
				}
			}
			else
			{
				// While walking, the water look switches on or off as a move progresses. Leaving
				// water happens at TurnTime >= the leave threshold, entering water happens at
				// TurnTime >= the enter threshold, and a move starting in water switches early,
				// while TurnTime is below the leave threshold. onWater keeps each plunge or splash
				// sound to once per change.
				if (getMoveType() == Common.MOVE_WALK)
				{
					sprite.UpdateAnim(dt);
					refSprite.UpdateAnim(dt);
					//Process water
					if (curTile.getTileType() == Tile.TILE_T_WATER)
					{
						if (!onWater)
						{
							if (MainGame.TurnState.TurnTime < getWaterLeaveThreshold())
							{
								onWater = true;
								moveType = "Water";
								ripples.Color.A = 1.0f;
								setDirAnim();
								SoundManager.PlaySound("sound.plunge", true);
							}
						}
					}

					if (destTile.getTileType() == Tile.TILE_T_WATER)
					{
						if (!onWater)
						{
							if (MainGame.TurnState.TurnTime >= getWaterEnterThreshold())
							{
								onWater = true;
								moveType = "Water";
								ripples.Color.A = 1.0f;
								setDirAnim();
								SoundManager.PlaySound("sound.plunge", true);
							}
						}
					}
					else
					{
						if (onWater)
						{
							if (MainGame.TurnState.TurnTime >= getWaterLeaveThreshold())
							{
								onWater = false;
								moveType = "Walk";
								ripples.Color.A = 0.0f;
								setDirAnim();
								SoundManager.PlaySound("sound.splash", true);
							}
						}
					}

					// Linear slide between tiles. Example: from X 0 to X 79 at t=0.5 gives
					// (int)39.5 = 39.
					sprite.X = (int)(curTile.getPos().X + (destTile.getPos().X - curTile.getPos().X) * MainGame.TurnState.TurnTime);
					sprite.Y = (int)(curTile.getPos().Y + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime) + PENG_WIDTH - PENG_HEIGHT;

					if (shadowSprite != null)
					{
						shadowSprite.X = sprite.X + shadowWidthOffset;
						shadowSprite.Y = sprite.Y - 5;
					}
				}
				if (getMoveType() == Common.MOVE_GLOVE_SLIDE)
				{
					// While sliding, the animation is chosen with originaldir so the penguin keeps
					// facing its old way while moving along dir; dir is then put back.
					int str = dir;
					dir = originaldir;
					setDirAnim();
					dir = str;

					float v = MainGame.TurnState.TurnTime;
					// The stars flip on alternate quarters of the turn, switching each quarter of
					// TurnTime.
					if ((v > 0.25f && v < 0.5f) || (v > 0.75f && v < 1f))
					{
						spriteDizzyStars.FlipU = true;
					}
					else
					{
						spriteDizzyStars.FlipU = false;
					}
					//Process water for dizzy 
					if (curTile.getTileType() == Tile.TILE_T_WATER)
					{
						if (!onWater)
						{
							if (MainGame.TurnState.TurnTime < getWaterLeaveThreshold())
							{
								onWater = true;
								moveType = "Water";
								ripples.Color.A = 1.0f;
								dir = originaldir;
								setDirAnim();
								dir = str;
								SoundManager.PlaySound("sound.plunge", true);
							}
						}
					}

					if (destTile.getTileType() == Tile.TILE_T_WATER)
					{
						if (!onWater)
						{
							if (MainGame.TurnState.TurnTime >= getWaterEnterThreshold())
							{
								onWater = true;
								moveType = "Water";
								ripples.Color.A = 1.0f;
								dir = originaldir;
								setDirAnim();
								dir = str;
								SoundManager.PlaySound("sound.plunge", true);
							}
						}
					}
					else
					{
						if (onWater)
						{
							if (MainGame.TurnState.TurnTime >= getWaterLeaveThreshold())
							{
								onWater = false;
								moveType = "Walk";
								ripples.Color.A = 0.0f;
								dir = originaldir;
								setDirAnim();
								dir = str;
								SoundManager.PlaySound("sound.splash", true);
							}
						}
					}

					//Mirror dizzy update for normal sprite, stars still use 1 image only though
					spriteDizzy.setAnim(sprite.getAnim());
					sprite.X = (int)(curTile.getPos().X + (destTile.getPos().X - curTile.getPos().X) * MainGame.TurnState.TurnTime);
					sprite.Y = (int)(curTile.getPos().Y + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime) + PENG_WIDTH - PENG_HEIGHT;

					spriteDizzy.X = (int)(curTile.getPos().X + (destTile.getPos().X - curTile.getPos().X) * MainGame.TurnState.TurnTime);
					spriteDizzy.Y = (int)(curTile.getPos().Y + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime) + PENG_WIDTH - PENG_HEIGHT;

					spriteDizzyStars.X = (int)(curTile.getPos().X + (destTile.getPos().X - curTile.getPos().X) * MainGame.TurnState.TurnTime);
					// Stars use tile Y + 79, which is 94 more than the body's tile Y - 15.
					spriteDizzyStars.Y = (int)(curTile.getPos().Y + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime) + PENG_WIDTH;

					if (shadowSprite != null)
					{
						shadowSprite.X = spriteDizzy.X + shadowWidthOffset;
						shadowSprite.Y = spriteDizzy.Y - 5;
					}
				}
				else if (getMoveType() == Common.MOVE_HOP)
				{
					float MAX = 60;

					float dy = MainGame.TurnState.TurnTime * 2 - 1;
					float ty = dy * dy;
					MAX = MAX * (1 - ty);

					sprite.X = (int)(curTile.getPos().X + (destTile.getPos().X - curTile.getPos().X) * MainGame.TurnState.TurnTime);
					sprite.Y = (int)(curTile.getPos().Y + MAX + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime) + PENG_WIDTH - PENG_HEIGHT;

					if (shadowSprite != null)
					{
						shadowSprite.X = sprite.X + shadowWidthOffset;
						shadowSprite.Y = (int)(curTile.getPos().Y + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime) + PENG_WIDTH - PENG_HEIGHT + 15;
					}
				}
				else if (getMoveType() == Common.MOVE_CANNON_FLY) //Circus update
				{
					// Cannon arc uses the same parabola as the hop but peaks at 120. Vertical
					// flights move the Down sprite; sideways flights move the Side sprite and tilt
					// it from 0.5 to -0.5 going right, or from -0.5 to 0.5 going left.
					float MAX = 120;

					//INFO:: dy starts off at 0 to about .95f by time turn ends so between [-1,0.9]
					float dy = MainGame.TurnState.TurnTime * 2 - 1;
					float ty = dy * dy;
					MAX = MAX * (1 - ty);
					if (dir == 0 || dir == 2)
					{
						spriteCircusFlyDown.X = (int)(curTile.getPos().X + (destTile.getPos().X - curTile.getPos().X) * MainGame.TurnState.TurnTime);
						spriteCircusFlyDown.Y = (int)(curTile.getPos().Y + MAX + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime) + PENG_WIDTH - PENG_HEIGHT;
					}
					else
					{
						spriteCircusFlySide.X = (int)(curTile.getPos().X + (destTile.getPos().X - curTile.getPos().X) * MainGame.TurnState.TurnTime);
						spriteCircusFlySide.Y = (int)(curTile.getPos().Y + MAX + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime) + PENG_WIDTH - PENG_HEIGHT;
						if (dir == 1)
						{
							spriteCircusFlySide.Angle = 1.0f - MainGame.TurnState.TurnTime - 0.5f;
						}
						else
						{
							spriteCircusFlySide.Angle = MainGame.TurnState.TurnTime - 0.5f;
						}
					}

					// The shadow follows the straight ground path 15 below the body line and
					// ignores the arc.
					if (shadowSprite != null)
					{
						shadowSprite.X = (int)(curTile.getPos().X + (destTile.getPos().X - curTile.getPos().X) * MainGame.TurnState.TurnTime) + shadowWidthOffset;
						shadowSprite.Y = (int)(curTile.getPos().Y + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime) + PENG_WIDTH - PENG_HEIGHT + 15;
					}
				}
			}

			//Reset spite positions
			for (int i = 0; i < costumes.Count; i++)
			{
				//Default to zero but with x offset assignment if it exists
				int offViaOffX = 0;
				if (costumesOffY[i].ContainsKey("Walk" + dirAnimName))
				{
					offViaOffX = costumesOffX[i]["Walk" + dirAnimName];
				}
				costumes[i].X = sprite.X + offViaOffX;
				costumeRefs[i].X = sprite.X + offViaOffX;
				if (getMoveType() == Common.MOVE_GLOVE_SLIDE)
				{
					costumes[i].X = spriteDizzy.X + offViaOffX;
					costumeRefs[i].X = spriteDizzy.X + offViaOffX;
				}
				int offViaOffY = 0;
				if (costumesOffY[i].ContainsKey("Walk" + dirAnimName))
				{
					offViaOffY = costumesOffY[i]["Walk" + dirAnimName];
				}
				costumes[i].Y = sprite.Y + offViaOffY;
				costumeRefs[i].Y = sprite.Y + refOffset + refSprite.TextureInfo.Texture.Height / 2 - offViaOffY - costumeRefs[i].TextureInfo.Texture.Height;//Assume halved tex area
				if (getMoveType() == Common.MOVE_GLOVE_SLIDE)
				{
						costumes[i].Y = spriteDizzy.Y + offViaOffY;
						costumeRefs[i].Y = spriteDizzy.Y + refOffset + refSprite.TextureInfo.Texture.Height / 2 - offViaOffY - costumeRefs[i].TextureInfo.Texture.Height;
				}
			}

			// The reflection and ripples are placed last so they follow the body position chosen
			// above every frame.
			refSprite.X = sprite.X;
			refSprite.Y = sprite.Y + refOffset;
			ripples.X = sprite.X;
			ripples.Y = sprite.Y + RIPPLE_OFFSETY;
		}

		/// <summary>
		/// Fraction of TurnTime at which a move into water switches to the water look: 0.5 going
		/// down, 0.7 sideways, 0.8 going up, and 0.5 for any other dir.
		/// </summary>
		public float getWaterEnterThreshold()
		{
			switch (dir)
			{
				case 2: //Down
					return 0.5f;
				case 3: //Left
					return WATER_CROP_HEIGHT;
				case 1: //Right
					return WATER_CROP_HEIGHT;
				case 0: //Up
					return 0.8f;
			}

			return 0.5f;
		}

		/// <summary>
		/// Fraction of TurnTime for leaving water, and also for a move starting in water switching
		/// to the water look: 0.2 down, 0.3 sideways, 0.5 up and otherwise.
		/// </summary>
		public float getWaterLeaveThreshold()
		{
			switch (dir)
			{
				case 2: //Down
					return 0.2f;
				case 3: //Left
					return 0.3f;
				case 1: //Right
					return 0.3f;
				case 0: //Up
					return 0.5f;
			}

			return 0.5f;
		}

		public bool isHidden()
		{
			return hidden;
		}

		/// <summary>
		/// Only sets the flag. After this, setMoveType reports false.
		/// </summary>
		public void hide()
		{
			hidden = true;
		}

		/// <summary>
		/// Detaches exactly the nodes recorded by the last addReflection, so call it on the same
		/// parent before adding again.
		/// </summary>
		public void removeReflection(Node node)
		{
			//Remove normal reflect and any costume related reflections
			foreach (Node n in addedRefs)
				node.RemoveChild(n, false);
		}

		public void addReflection(Node node)
		{
			// The list is rebuilt on every call so that removeReflection later matches what was
			// attached this time.
			addedRefs.Clear();
			addedRefs.Add(refSprite);
			for (int i = 0; i < costumes.Count; i++)
			{
				addedRefs.Add(costumeRefs[i]);
			}

			foreach (Node n in addedRefs)
				node.AddChild(n);
		}

		public void removeShadow(Node node)
		{
			node.RemoveChild(shadowSprite, false);
		}

		/// <summary>
		/// The shadow sprite is created on first use and reused after that.
		/// </summary>
		public void addShadow(Node node)
		{
			//Only need to generate a shadow if we need one, i dont think reactive normal images are appropriate, maybe if they leave more data in the level file
			if (shadowSprite == null)
			{
				generateShadow();
			}
			node.AddChild(shadowSprite);
		}

		/// <summary>
		/// Sizes come from the shadow texture at scale 1. shadowWidthOffset centres it, for example
		/// a body width of 79 and a shadow width of 60 give 39 - 30 = 9.
		/// </summary>
		private void generateShadow()
		{
			// determine shadow size & pos
			float scaleFactor = 1.0f;
			shadowWidth = (int)(ResourceManager.getTexture("Tiles.Objs.Shadow").Width * scaleFactor);
			shadowHeight = (int)(ResourceManager.getTexture("Tiles.Objs.Shadow").Height * scaleFactor / 2 - 5);
			shadowWidthOffset = (sprite.getWidth() / 2) - (shadowWidth / 2);
			shadowSprite = new PenguinPanic.Sprite("Tiles.Objs.Shadow");
			shadowSprite.Scale = new Vector2(scaleFactor, scaleFactor);
		}

		public void removeSprite(Node node)
		{
			//Remove normal and any costume related normal sprites
			foreach (Node n in addedSprites)
			{
				node.RemoveChild(n, false);
			}
		}

		/// <summary>
		/// Chooses the nodes for the current mode. Cannon fly shows only the matching fly sprite.
		/// Slide shows dizzy, stars, ripples only when on water, and costumes. Other modes show the
		/// body, the ripples (hidden by alpha when dry) and costumes. Because the set depends on
		/// the mode, remove and re-add after a mode change.
		/// </summary>
		public void addSprite(Node node)
		{
			addedSprites.Clear();

			if (getMoveType() == Common.MOVE_CANNON_FLY)
			{
				if (dir == 0 || dir == 2)
				{
					addedSprites.Add(spriteCircusFlyDown);
				}
				else
				{
					addedSprites.Add(spriteCircusFlySide);
				}
			}
			else if (getMoveType() == Common.MOVE_GLOVE_SLIDE)
			{
				addedSprites.Add(spriteDizzy);
				addedSprites.Add(spriteDizzyStars);
				if (onWater)
				{
					addedSprites.Add(ripples);
				}
				//Add any costume related sprites
				for (int i = 0; i < costumes.Count; i++)
				{
					addedSprites.Add(costumes[i]);
				}
			}
			else
			{
				//Add normal sprite
				addedSprites.Add(sprite);
				addedSprites.Add(ripples);
				for (int i = 0; i < costumes.Count; i++)
				{
					addedSprites.Add(costumes[i]);
				}
			}

			foreach (Node n in addedSprites)
				node.AddChild(n);
		}

		public Tile GetTile()
		{
			return curTile;
		}

		public Tile GetDestTile()
		{
			return destTile;
		}

		public int getMoveType()
		{
			return mvType;
		}

		/// <summary>
		/// Same Y the body uses, found by interpolating with TurnTime while moving or tile Y - 15
		/// when idle. It needs curTile to be non-null.
		/// </summary>
		public float getY()
		{
			if (destTile != null)
			{
				return (int)(curTile.getPos().Y + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime) + PENG_WIDTH - PENG_HEIGHT;
			}
			else
			{
				return (int)curTile.getPos().Y + PENG_WIDTH - PENG_HEIGHT;
			}
		}

		public int getDirection()
		{
			return dir;
		}

		public void setDestTile(Tile dest)
		{
			destTile = dest;
		}

		/// <summary>
		/// Switches movement mode. &amp;&amp; binds tighter than ||, so originaldir is saved on
		/// entering a fresh slide or on any cannon fly. While already sliding, mvType is kept but
		/// dir and mvExpire are still replaced. Fly and dizzy sprites are made on first use and
		/// placed at the body. Returns false when hidden.
		/// </summary>
		public bool setMoveType(int moveType, int dir, int expiry)
		{
			if (moveType == Common.MOVE_GLOVE_SLIDE && mvType != Common.MOVE_GLOVE_SLIDE || moveType == Common.MOVE_CANNON_FLY)
			{
				originaldir = this.dir;
			}
			// Keep dizzy move till end of move - so dont override it
			if (mvType != Common.MOVE_GLOVE_SLIDE)
			{
				mvType = moveType;
			}
			this.dir = dir;
			mvExpire = expiry;

			if (moveType == Common.MOVE_CANNON_FLY)
			{
				if (spriteCircusFlyDown == null)
				{
					spriteCircusFlyDown = new PenguinPanic.Sprite("Penguin.Fly.Down");
					spriteCircusFlySide = new PenguinPanic.Sprite("Penguin.Fly.Side");
				}

				spriteCircusFlyDown.X = sprite.X;
				spriteCircusFlyDown.Y = sprite.Y;
				spriteCircusFlySide.X = sprite.X;
				spriteCircusFlySide.Y = sprite.Y;

				//Handle flipping of sprites here
				if (dir == 0)
				{
					spriteCircusFlyDown.FlipV = false;
				}
				else
				{
					spriteCircusFlyDown.FlipV = true;
				}
				if (dir == 1)
				{
					spriteCircusFlySide.FlipU = false;
				}
				else
				{
					spriteCircusFlySide.FlipU = true;
				}
			}
			else if (moveType == Common.MOVE_GLOVE_SLIDE)
			{
				if (spriteDizzy == null)
				{
					spriteDizzy = new AnimSprite("Minions.Pengiun.DizzyAnim", 3, 2);
					spriteDizzy.OffsetY = 20;
					spriteDizzy.initAnim("Minions.Pengiun.DizzyAnim", 3, .1f);

					//Normal animation sequence
					spriteDizzy.addAnim("Walk.Left", new Int32[] { 0 }, 1);
					spriteDizzy.addAnim("Walk.Right", new Int32[] { 0 }, 1);
					spriteDizzy.addAnim("Walk.Down", new Int32[] { 1 }, 1);
					spriteDizzy.addAnim("Walk.Up", new Int32[] { 2 }, 1);

					//Water animation sequence
					spriteDizzy.addAnim("Water.Left", new Int32[] { 0 }, 0);
					spriteDizzy.addAnim("Water.Right", new Int32[] { 0 }, 0);
					spriteDizzy.addAnim("Water.Down", new Int32[] { 1 }, 0);
					spriteDizzy.addAnim("Water.Up", new Int32[] { 2 }, 0);

					//Dizzy star images
					spriteDizzyStars = new PenguinPanic.Sprite("Pengiun.Dizzy.Stars");
				}

				spriteDizzy.setAnim(sprite.getAnim());
				spriteDizzy.X = sprite.X;
				spriteDizzy.Y = sprite.Y + PENG_WIDTH - PENG_HEIGHT;
				spriteDizzyStars.X = sprite.X;
				spriteDizzyStars.Y = sprite.Y + PENG_WIDTH;
				// The dizzy sprite faces the saved direction, mirrored unless that direction was
				// right.
				if (originaldir == 1)
				{
					spriteDizzy.FlipU = false;
				}
				else
				{
					spriteDizzy.FlipU = true;
				}
			}
			return !hidden;
		}

		//Value related
		public void increaseValue(int inc)
		{
			penValue += inc;
		}

		public int getValue()
		{
			return penValue;
		}

		/// <summary>
		/// Builds a 4-frame dust animation centred 39 across and down from the tile position and
		/// hands it to PuzzleState as a minion.
		/// </summary>
		private void addDustCloud(Tile targetTile)
		{
			AnimSprite dustSprite = new AnimSprite("Anim.DustCloud", 4);
			dustSprite.CenterSprite();
			dustSprite.initAnim("Anim.DustCloud", 4, .05f);
			dustSprite.addAnim("DUST", new Int32[] { 0, 1, 2, 3 });
			dustSprite.setAnim("DUST");
			dustSprite.Position = new Vector2(targetTile.getPos().X + 39, targetTile.getPos().Y + 39);
			Anim anim = new Anim(targetTile, dustSprite, AppMain.Height);
			PuzzleState.Instance.addMinion(anim);
		}

		/// <summary>
		/// Penguins never ask for their own removal through this method.
		/// </summary>
		public bool pleaseRemoveMe()
		{
			//Issue here is removing from lists may break loops so do in puzzle state
			return false;
		}
	}
}
