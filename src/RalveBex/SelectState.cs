/*
 * Shows the level grid for one world: init creates a UiLevel button for each generated level whose
 * setNum matches the world, and each Update advances their badge animations and then turns the
 * frame's touches into a Gesture. A tap on the back button returns to world select; a tap on an
 * unlocked level starts that world and level.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using System;
using System.Collections.Generic;
using PenguinPanic;
using RalveBex.Framework;
using RalveBex.Framework.UI;
using RalveBex.Game.Puzzle.Levels;
using RalveBex.Game.UI;

namespace RalveBex
{
	internal class SelectState : GameState
	{
		private Sprite background;
		private Sprite backButton;
		private Rectangle backTouch;
		private int world;
		private List<UiLevel> levels;

		private Gesture gesture = new Gesture();

		public SelectState(int world)
		{
			Game.Common.TransformForDevice(this);

			background = new Sprite("Background.Generic.Back");
			AddChild(background, -100);
			ScheduleUpdate(0);

			Sprite topText = new Sprite("HUD.SelectALevel");
			topText.X = 20;
			topText.Y = AppMain.Height - 60;
			AddChild(topText);

			this.world = world;

			// Starting expired means frames with no touch return early and the first touch creates
			// a fresh Gesture.
			gesture.Expired = true;

			levels = new List<UiLevel>();
			init();

			backButton = new Sprite("Buttons.Back");
			backButton.CenterSprite();
			backButton.X = Game.Common.HUD_BOT_ICE.X - 10;
			backButton.Y = Game.Common.HUD_BOT_ICE.Y + 100;
			AddChild(backButton);
			backTouch = new Rectangle(backButton.X - ResourceManager.getTexture("Buttons.Back").Width / 2,
										backButton.Y - ResourceManager.getTexture("Buttons.Back").Height / 2,
														ResourceManager.getTexture("Buttons.Back").Width,
														ResourceManager.getTexture("Buttons.Back").Height);
		}

		private void init()
		{
			RawLevel[] rawLevels = LevelGenerator.getLevels();
			// Lays buttons out left to right from (100, 400) in steps of 150; after a button at x
			// 850 the next x would be 1000, so it wraps to 100 and drops a row by 150, giving six
			// buttons per row.
			int xPos = 100;
			int yPos = 400;
			foreach (RawLevel rawLevel in rawLevels)
			{
				if (rawLevel.setNum == world)
				{
					UiLevel l = new UiLevel(this, rawLevel);
					l.X = xPos;
					l.Y = yPos;

					xPos += 150;
					if (xPos > 850)
					{
						xPos = 100;
						yPos -= 150;
					}

					levels.Add(l);
				}
			}
		}

		public bool blocksDraw()
		{
			return false;
		}

		public bool blocksUpdate()
		{
			return false;
		}

		public override void Update(float dt)
		{
			foreach (UiLevel lvl in levels)
			{
				lvl.Update(dt);
			}

			var touches = Touch.GetData(0);
			if (touches.Count == 0)
			{
				if (gesture.Expired)
					return;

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
			if (gesture.Handled)
				return;

			// Back is tested first, so a tap inside backTouch never reaches the level buttons.
			if (gesture.Type == Gesture.Tap && Game.Common.Contains(backTouch, gesture.Position))
			{
				SoundManager.PlaySound("sound.tap");
				MainGame.setState(MainGame.STATE_WORLDSELECT);
				gesture.Handled = true;
			}
			else
			{
				// Taps on a locked level are ignored and the loop continues; the first unlocked
				// hit starts the game and ends the search.
				foreach (UiLevel lvl in levels)
				{
					if (gesture.Type == Gesture.Tap)
					{
						if (Game.Common.Contains(lvl.getTouchBounds(), gesture.Position))
						{
							if (!lvl.Locked)
							{
								SoundManager.PlaySound("sound.tap");
								MainGame.startGame(lvl.GetWorldId(), lvl.GetLevelId());
								gesture.Handled = true;
								break;
							}
						}
					}
				}
			}
		}
	}
}
