/*
 * Runs the options screen: it places a back button, a reset-data button and two toggle switches
 * for music and sound effects, and each Update feeds the frame's touches into a Gesture and acts
 * on the result. Taps on a switch, or horizontal swipes of over 30 pixels that start on it, change
 * the sound setting and save player data right away. A tap on reset shows a confirmation panel;
 * while it is up only its yes and no areas respond, and handleBack lets the caller's back action
 * close it instead of leaving the screen.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using PenguinPanic;
using RalveBex.Framework;
using RalveBex.Framework.UI;
using RalveBex.Game.DataModel;

namespace RalveBex
{
	internal class OptionsState : GameState
	{
		private Sprite backButton;
		private Rectangle backTouch;

		/// <summary>
		/// Fixed rectangles that are tested only while the confirmation panel is shown.
		/// </summary>
		private Rectangle yesTouch;
		private Rectangle noTouch;

		private Vector2 resetPos = new Vector2(750, 100);
		private Sprite resetPanel;

		private ToggleSwitch volMusic;
		private ToggleSwitch volSfx;

		private Vector2 volMusicPos;
		private Vector2 volSfxPos;
		private Vector2 resetOrigin;

		private Rectangle resetTouch;

		/// <summary>
		/// True exactly while resetPanel has been added as a child; each path that clears it also
		/// removes the panel.
		/// </summary>
		private bool showResetConfirm = false;

		private SavingOverlay saveOlay;

		private Gesture gesture = new Gesture();

		public OptionsState()
		{
			Game.Common.TransformForDevice(this);

			saveOlay = new SavingOverlay(this);

			AddChild(new Sprite("Background.Options.Back"), -100);
			ScheduleUpdate(0);

			backButton = new Sprite("Buttons.Options.Back");
			backButton.CenterSprite();
			backButton.X = 200;
			backButton.Y = 100;
			AddChild(backButton);
			backTouch = new Rectangle((int)(backButton.X - ResourceManager.getTexture("Buttons.Options.Back").Width / 2),
										(int)(backButton.Y - ResourceManager.getTexture("Buttons.Options.Back").Height / 2),
														ResourceManager.getTexture("Buttons.Options.Back").Width,
														ResourceManager.getTexture("Buttons.Options.Back").Height);

			yesTouch = new Rectangle(320, 224, 158, 60);
			noTouch = new Rectangle(484, 224, 158, 60);

			Sprite s2 = new Sprite("Buttons.ResetData");
			s2.CenterSprite();
			s2.X = resetPos.X;
			s2.Y = resetPos.Y;
			AddChild(s2, 0);

			// Created here but only added as a child when the reset button is tapped.
			resetPanel = new Sprite("Panel.Reset");
			resetPanel.CenterSprite();
			resetPanel.X = AppMain.Width / 2;
			resetPanel.Y = AppMain.Height / 2;

			this.volMusicPos = new Vector2(500, 380);
			this.volSfxPos = new Vector2(500, 230);

			volMusic = new ToggleSwitch(this, volMusicPos, SoundManager.isMusicEnabled);
			volSfx = new ToggleSwitch(this, volSfxPos, SoundManager.isSfxEnabled);

			resetOrigin = new Vector2(ResourceManager.getTexture("Buttons.ResetData").Width / 2, ResourceManager.getTexture("Buttons.ResetData").Height / 2);

			// Pads the reset button's hit area by 15 on every side: a 200 by 80 texture gives a
			// 230 by 110 rectangle whose corner is resetPos minus (115, 55).
			resetTouch = new Rectangle((int)(resetPos.X - (ResourceManager.getTexture("Buttons.ResetData").Width / 2 + 15)),
										(int)(resetPos.Y - (ResourceManager.getTexture("Buttons.ResetData").Height / 2 + 15)),
											ResourceManager.getTexture("Buttons.ResetData").Width + 30,
										ResourceManager.getTexture("Buttons.ResetData").Height + 30);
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
			volMusic.Update(dt);
			volSfx.Update(dt);
			saveOlay.Update(dt);

			// With no touches, an already expired gesture means nothing to do; otherwise it is
			// marked expired and still updated once with the empty list, so the release reaches
			// UpdateGesture. The first touch after expiry starts a fresh Gesture.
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

			if (gesture.Type == Gesture.Tap)
			{
				// While the panel is up, taps outside yes and no do nothing, so the buttons
				// underneath cannot be hit through it.
				if (showResetConfirm)
				{
					if (Game.Common.Contains(yesTouch, gesture.Position))
					{
						SoundManager.PlaySound("sound.tap");
						DmPlayer.instance.resetData();
						showResetConfirm = false;
						// Passing false skips cleanup of the panel, so the same resetPanel can be
						// added again on the next reset tap.
						RemoveChild(resetPanel, false);
					}
					else if (Game.Common.Contains(noTouch, gesture.Position))
					{
						SoundManager.PlaySound("sound.tap");
						showResetConfirm = false;
						RemoveChild(resetPanel, false);
					}
				}
				else
				{
					if (Game.Common.Contains(backTouch, gesture.Position))
					{
						SoundManager.PlaySound("sound.tap");
						MainGame.setState(MainGame.STATE_MENUSELECT);
					}
					else if (Game.Common.Contains(resetTouch, gesture.Position))
					{
						SoundManager.PlaySound("sound.tap");
						AddChild(resetPanel);
						showResetConfirm = true;
					}
					else if (volMusic.checkClick(gesture.Position))
					{
						// Applies the switch's state after checkClick, saves it, then plays the
						// looped menu music or stops it.
						SoundManager.enableMusic(volMusic.isSelected());

						DmPlayer.instance.saveData();
						if (volMusic.isSelected())
						{
							SoundManager.PlayMusic("music.menu", true);
						}
						else
						{
							SoundManager.StopLoopedMusic();
						}
					}
					else if (volSfx.checkClick(gesture.Position))
					{
						SoundManager.enableSfx(volSfx.isSelected());
						DmPlayer.instance.saveData();
						if (volSfx.isSelected())
						{
							SoundManager.PlaySound("sound.squark");
						}
						else
						{
							SoundManager.StopAllSfx();
						}
					}
				}
			}
			else
			{
				// Non-tap gestures act as swipes: while a switch is selected, a drag of over 30
				// pixels to the right that starts on it triggers it; while not selected, a drag of
				// over 30 pixels to the left. A drag from X 500 to 540 counts while selected.
				// checkClick is given the start position, so the test uses where the drag began.
				if (volSfx.isSelected())
				{
					if (volSfx.checkPos(gesture.StartPosition) && gesture.Position.X - gesture.StartPosition.X > 30)
					{

						if (volSfx.checkClick(gesture.StartPosition))
						{
							SoundManager.enableSfx(volSfx.isSelected());

							DmPlayer.instance.saveData();

							if (volSfx.isSelected())
							{
								SoundManager.PlaySound("sound.squark");
							}
							else
							{
								SoundManager.StopAllSfx();
							}
						}
					}
				}
				else
				{
					if (volSfx.checkPos(gesture.StartPosition) && gesture.StartPosition.X - gesture.Position.X > 30)
					{
						if (volSfx.checkClick(gesture.StartPosition))
						{
							SoundManager.enableSfx(volSfx.isSelected());

							DmPlayer.instance.saveData();

							if (volSfx.isSelected())
							{
								SoundManager.PlaySound("sound.squark");
							}
							else
							{
								SoundManager.StopAllSfx();
							}
						}
					}
				}
				// The music switch follows the same swipe rules, checked independently of the
				// sound-effects switch in the same frame.
				if (volMusic.isSelected())
				{
					if (volMusic.checkPos(gesture.StartPosition) && gesture.Position.X - gesture.StartPosition.X > 30)
					{
						if (volMusic.checkClick(gesture.StartPosition))
						{
							SoundManager.enableMusic(volMusic.isSelected());

							DmPlayer.instance.saveData();
							if (volMusic.isSelected())
							{
								SoundManager.PlayMusic("music.menu", true);
							}
							else
							{
								SoundManager.StopLoopedMusic();
							}
						}
					}
				}
				else
				{
					if (volMusic.checkPos(gesture.StartPosition) && gesture.StartPosition.X - gesture.Position.X > 30)
					{
						if (volMusic.checkClick(gesture.StartPosition))
						{
							SoundManager.enableMusic(volMusic.isSelected());

							DmPlayer.instance.saveData();
							if (volMusic.isSelected())
							{
								SoundManager.PlayMusic("music.menu", true);
							}
							else
							{
								SoundManager.StopLoopedMusic();
							}
						}
					}
				}
			}

		}

		/// <summary>
		/// Returns true when it consumed the back action by closing the confirmation panel, false
		/// when the caller should handle it.
		/// </summary>
		internal bool handleBack()
		{
			if (showResetConfirm)
			{
				showResetConfirm = false;
				RemoveChild(resetPanel, false);
				return true;
			}
			return false;
		}
	}
}
