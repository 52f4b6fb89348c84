/*
 * Draws one card of the extras screen and reacts to touches on it. A card is a centred background
 * sprite plus child sprites chosen by updateSprites from the DmExtra state. The background is
 * either a placeholder texture or an image picked by the extra's type and internalId. The children
 * are a buy button with price text, an owned badge, an enable button with an on/off icon for
 * wearables, or a store-down overlay. Setting X or Y moves every child by fixed offsets and
 * rebuilds the rectangle that handleGesture tests.
 */
using PenguinPanic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using System;
using System.Linq;
using RalveBex.Framework;
using RalveBex.Game;
using RalveBex.Game.Puzzle.Levels;

namespace PenguinPanic {
	public class ExtraSprite {
		/// <summary>
		/// Child offsets from the background centre. Example: X = 400 puts the buy button at 500, a
		/// wearable's enable button at 460, the price text at 540 and the wearable icon at 650.
		/// </summary>
		private const int BUTTON_PUR_X = 100;
		private const int BUTTON_PUR_TEXT_X = 140;
		private const int BUTTON_PUR_Y = -95;
		private const int BUTTON_PUR_TEXT_Y = - 121;
		private const int BUTTON_WEAR_X = 60;
		private const int BUTTON_WEAR_Y = -95;
		private const int BUTTON_WEAR_ICON_X = 250;
		private const int BUTTON_WEAR_ICON_Y= -90;
		
		private Scene sc;
		
		private Sprite backSprite = null;
		private Sprite buttonPurchase = null;
		private Sprite storeDownSprite = null;
		private Sprite iconEnable = null;
		
		private TextSprite priceText = null;
		
		private Texture2D tex = null;
		
		private RealExtra e = null;
		
		/// <summary>
		/// Hit box of buttonPurchase, rebuilt by calculateTouch whenever the button moves or is
		/// replaced.
		/// </summary>
		private Rectangle purchaseTouch;
		
		public int X{
			get{
				return (int)backSprite.X;
			}
			set{
				backSprite.X = value;
				if(storeDownSprite!=null)
					storeDownSprite.X = value;
				if(buttonPurchase!=null){
					buttonPurchase.X = value + BUTTON_PUR_X;
					if(e!=null) {
						// A purchased wearable shows the enable button, which sits further left
						// than the buy button.
						if(DmExtra.Instance.isExtraPurchased(e.extraId)) {
							if (e.extraType.Equals(DmExtra.TYPE_WEARABLE)) {
								buttonPurchase.X = value + BUTTON_WEAR_X;
							}
						}
					}
					calculateTouch();
				}
				if(priceText != null)
					priceText.X = value + BUTTON_PUR_TEXT_X;
				if(iconEnable != null)
					iconEnable.X = value + BUTTON_WEAR_ICON_X;
			}
		}
		
		public int Y{
			get{
				return (int)backSprite.Y;
			}
			set{
				backSprite.Y = value;
				if(storeDownSprite!=null)
					storeDownSprite.Y = value;
				if(buttonPurchase!=null){
					buttonPurchase.Y = value + BUTTON_PUR_Y;
					calculateTouch();
				}
				if(iconEnable != null)
					iconEnable.Y = value + BUTTON_WEAR_ICON_Y;
				if(priceText != null)
					priceText.Y = value + BUTTON_PUR_TEXT_Y;
			}
		}
		
		/// <summary>
		/// Fades only the background and the button; price text, icon and overlay keep their alpha.
		/// </summary>
		public float Alpha{
			set{
				backSprite.Color.A = value;
				if(buttonPurchase!=null)
					buttonPurchase.Color.A = value;
			}
		}
		
		public int Width{
			get{
				return backSprite.TextureInfo.Texture.Width;
			}
		}
		
		public int Height{
			get{
				return backSprite.TextureInfo.Texture.Height;
			}
		}

		/// <summary>
		/// Card with no extra: e stays null, so updateSprites adds no button and handleGesture
		/// ignores touches.
		/// </summary>
		public ExtraSprite(Scene sc) {
			this.sc = sc;
			tex = ResourceManager.getTexture ("Extras.NoExtra");
			createSprites ();
		}
		
		public ExtraSprite(Scene sc, RealExtra e) {
			this.sc = sc;
			this.e = e;		
			tex = new Texture2D("/Application/Resources/Art/Game/HUD/Extras/Extra" + e.extraType + e.internalId + ".png", false);	
			createSprites ();
		}
		
		/// <summary>
		/// Centres a rectangle of the button texture's size on the button. Example: a 120x60 button
		/// at (500, 205) gives a box from (440, 175), 120 wide and 60 high.
		/// </summary>
		private void calculateTouch() {
			if(buttonPurchase!=null) {
				purchaseTouch = new Rectangle(
					buttonPurchase.X - buttonPurchase.TextureInfo.Texture.Width/2,
					buttonPurchase.Y - buttonPurchase.TextureInfo.Texture.Height/2,
					buttonPurchase.TextureInfo.Texture.Width,
					buttonPurchase.TextureInfo.Texture.Height
				);
			}
		}
		
		private void createSprites() {
			backSprite = new Sprite (tex);
			backSprite.CenterSprite ();
			
			sc.AddChild (backSprite);
			
			updateSprites ();
		}
		
		public void handleGesture(Gesture gesture) {
			if(buttonPurchase!=null && e!=null) {
				if(DmExtra.Instance.isExtraPurchased(e.extraId)) {
					if(e.extraType.Equals(DmExtra.TYPE_WEARABLE)) {
						if(Common.Contains(purchaseTouch, gesture.StartPosition)) {
							DmExtra.Instance.toggleActivateExtra(e.extraId);
							updateSprites();
							
							calculateTouch();
						}
					}
				} else {
					if(Common.Contains(purchaseTouch, gesture.StartPosition)) {
						// Free extras become bought inside purchaseExtra, so the card switches to
						// owned at once. Paid ones stay unbought until the store dialog and
						// ProcessStore have finished.
						DmExtra.Instance.purchaseExtra( e.extraId );
						if(DmExtra.Instance.isExtraPurchased(e.extraId))
							updateSprites();
					}
				}
			}
		}
		
		/// <summary>
		/// Builds the new child sprites first and removes the replaced button and overlay at the
		/// end.
		/// </summary>
		public void updateSprites() {
			// Create new sprites
			Sprite oldBuy = buttonPurchase;
			Sprite oldStoreDown = storeDownSprite;
			if(e != null) {
				if(DmExtra.Instance.isExtraPurchased(e.extraId)) {
					if(e.extraType.Equals(DmExtra.TYPE_WEARABLE)) {
						buttonPurchase = new Sprite ("Button.Extras.Enable");
						buttonPurchase.CenterSprite ();
						buttonPurchase.X = backSprite.X+BUTTON_WEAR_X;
						buttonPurchase.Y = backSprite.Y+BUTTON_WEAR_Y;
						sc.AddChild (buttonPurchase);
						
						Sprite oldIcon = iconEnable;
						if(DmExtra.Instance.isExtraActive(e.extraId))
							iconEnable = new Sprite ("Button.Extras.Wearable.Enable");
						else
							iconEnable = new Sprite ("Button.Extras.Wearable.Disable");
						iconEnable.CenterSprite ();
						iconEnable.X = backSprite.X+BUTTON_WEAR_ICON_X;
						iconEnable.Y = backSprite.Y+BUTTON_WEAR_ICON_Y;
						sc.AddChild (iconEnable);
						
						if(oldIcon != null)
							sc.RemoveChild (oldIcon, true);
					} else {
						buttonPurchase = new Sprite ("Button.Extras.Owned");
						buttonPurchase.CenterSprite ();
						buttonPurchase.X = backSprite.X+BUTTON_PUR_X;
						buttonPurchase.Y = backSprite.Y+BUTTON_PUR_Y;
						sc.AddChild (buttonPurchase, 20);
					}
					// Owned cards show no price.
					if(priceText != null) {
						sc.RemoveChild (priceText, true);
					}
				} else {
					TextSprite oldText = priceText;
					// While the store is down, the overlay is shown instead of the buy button and
					// price.
					if (DmExtra.Instance.IsStoreDown()){
						storeDownSprite = new Sprite("Extras.Store.Down");
						storeDownSprite.CenterSprite();
						storeDownSprite.X = backSprite.X;
						storeDownSprite.Y = backSprite.Y;
						sc.AddChild(storeDownSprite);
					} else {
						buttonPurchase = new Sprite ("Button.Extras.Buy");
						buttonPurchase.CenterSprite ();
						buttonPurchase.X = backSprite.X+BUTTON_PUR_X;
						buttonPurchase.Y = backSprite.Y+BUTTON_PUR_Y;
						sc.AddChild (buttonPurchase);
						
						//price text
				        priceText = new TextSprite(e.price, BUTTON_PUR_X, 50);
						priceText.X = backSprite.X+BUTTON_PUR_TEXT_X;
				        priceText.Y = backSprite.Y+BUTTON_PUR_TEXT_Y;
						priceText.setHVDComicSerif(true);	
						priceText.Color = new Vector4(0.08f, 0.36f, 0.1f, 1.0f);	
						priceText.FontSize = 47;
				        sc.AddChild(priceText);
						
						if(oldText != null)
							sc.RemoveChild (oldText, true);
					}
				}
			}
			
			// Get rid of the old sprites
			if(oldStoreDown != null)
				sc.RemoveChild (oldStoreDown, true);
			if(oldBuy != null)
				sc.RemoveChild (oldBuy, true);
		}	
	}
}
