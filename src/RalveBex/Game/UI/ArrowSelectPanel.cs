/*
 * Builds a modal overlay on a scene node that shows each arrow type the level offers, up to three,
 * with its remaining and total count, and turns taps into a selection the caller polls. The
 * constructor counts the positive entries in lvl.getArrowTypes() and lays out one, two or three
 * slots across the screen centre. For each slot, getTextureForArrow maps the slot index to an
 * arrow type index and, through applyTextForArrowType, fills that slot's label, width, count
 * string and offset fields. The constructor reads those fields right after, so the texture lookup
 * must come before the labels are built. NotifyInput stores an arrow type index or PANEL_CLOSE in
 * selection, getSelection returns it, and removeSprites detaches everything from the node the
 * constructor was given.
 */
using System;

using Sce.PlayStation.HighLevel.GameEngine2D;

using PenguinPanic;
using RalveBex.Game.Puzzle;
using RalveBex.Game.Puzzle.Objects.Arrows;
using RalveBex.Framework.UI;
using RalveBex.Framework;

using Sce.PlayStation.Core;		
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace RalveBex.Game.UI
{
	/// <summary>
	/// Arrow select panel.
	/// </summary>
    class ArrowSelectPanel : GameObj
	{
        /// <summary>
        /// Selection value meaning that nothing has been picked yet; getArrowTypeForSelection also
        /// returns it when no type matches a slot. It is negative, so it cannot clash with an arrow
        /// type index, which is an array index of zero or more.
        /// </summary>
        public const int PANEL_NULL = -1;
		/// <summary>
		/// Stored in selection when the close button is tapped; being negative, it is kept apart
		/// from arrow type indices and from PANEL_NULL.
		/// </summary>
		public const int PANEL_CLOSE = -2;
		
		private PenguinPanic.Sprite closeSp = null;
		/// <summary>
		/// Full-screen layer at half alpha, added to the node before the panel background and every
		/// slot.
		/// </summary>
		private PenguinPanic.Sprite blkBack;
        private PenguinPanic.Sprite back;
		//panel 1
		private PenguinPanic.Sprite arrowBackSp1 = null;
		/// <summary>
		/// Each slot has six display objects: a button background, a grey arrow icon, a name label
		/// and a count label. Each label is drawn twice, a tinted copy three pixels off on X and on
		/// Y beneath the plain one.
		/// </summary>
		private PenguinPanic.Sprite arrowSp1 = null;
		private PenguinPanic.TextSprite txtBackSp1 = null;
		private PenguinPanic.TextSprite txtSp1 = null;
		private PenguinPanic.TextSprite txtCountBackSp1 = null;
		private PenguinPanic.TextSprite txtCountSp1 = null;	
		//panel 2
		private PenguinPanic.Sprite arrowBackSp2 = null;
		private PenguinPanic.Sprite arrowSp2 = null;
		private PenguinPanic.TextSprite txtBackSp2 = null;
		private PenguinPanic.TextSprite txtSp2 = null;
		private PenguinPanic.TextSprite txtCountBackSp2 = null;
		private PenguinPanic.TextSprite txtCountSp2 = null;
		//panel 3
		private PenguinPanic.Sprite arrowBackSp3 = null;
		private PenguinPanic.Sprite arrowSp3 = null;
		private PenguinPanic.TextSprite txtBackSp3 = null;
		private PenguinPanic.TextSprite txtSp3 = null;
		private PenguinPanic.TextSprite txtCountBackSp3 = null;
		private PenguinPanic.TextSprite txtCountSp3 = null;
		
		/// <summary>
		/// Grey textures of the slot's arrow type; their size also sets the slot's touch rectangle.
		/// </summary>
		private Texture2D arrowTex1 = null;
		private Texture2D arrowTex2 = null;
		private Texture2D arrowTex3 = null;

		/// <summary>
		/// Width passed to the name TextSprite, chosen per type in applyTextForArrowType; stays 0
		/// for a type with no known name.
		/// </summary>
		private int labelWidth1 = 0;
		private int labelWidth2 = 0;
		private int labelWidth3 = 0;

		/// <summary>
		/// X shift for the count labels: it becomes -8 when the level total for that type is 10 or
		/// more, otherwise stays 0.
		/// </summary>
		private int labelOffset1 = 0;
		private int labelOffset2 = 0;
		private int labelOffset3 = 0;
		
		private string arrowText1;
		private string arrowText2;
		private string arrowText3;
		
		/// <summary>
		/// Count strings of the form "remaining / total", e.g. total 5 with 2 used gives "3 / 5".
		/// </summary>
		private string arrowUsedText1;
		private string arrowUsedText2;
		private string arrowUsedText3;
		
		/// <summary>
		/// Hit areas centred on the slot position with the arrow texture's size; only the first
		/// typeCount of them are ever built.
		/// </summary>
		private Rectangle arrowTouch1;
		private Rectangle arrowTouch2;
		private Rectangle arrowTouch3;
		
		/// <summary>
		/// Slot centres, all on the screen's vertical middle; they stay at (0, 0) for slots that
		/// are not used.
		/// </summary>
		private Vector2 arrowPos1 = new Vector2(0, 0);
		private Vector2 arrowPos2 = new Vector2(0, 0);
		private Vector2 arrowPos3 = new Vector2(0, 0);
			
		private Rectangle closeTouch;
		
		/// <summary>
		/// Number of arrow types whose level count is positive; it picks the layout case and limits
		/// which touch rectangles NotifyInput tests.
		/// </summary>
		private int typeCount = 0;
		
		/// <summary>
		/// Last tap result: PANEL_NULL, PANEL_CLOSE, or the index of the chosen arrow type in
		/// lvl.getArrowTypes().
		/// </summary>
		private int selection;

		private Level lvl;

		/// <summary>
		/// Indexed like lvl.getArrowTypes(); each entry is subtracted from the level total to get
		/// the remaining count shown in a slot.
		/// </summary>
		private int[] usedArrows;
		
		//constructor
		public ArrowSelectPanel(Node node, Level lvl, int[] usedArrows)
        {
			// Every sprite made here is added to node, so removeSprites must later receive this
			// same node to take them off again.
			this.lvl = lvl;
			this.usedArrows = usedArrows;
			
			blkBack = new Sprite("Background.Back");
			// Only alpha is changed, so the background texture shows through at half strength over
			// the game.
			blkBack.Color.A = 0.5f;
			node.AddChild(blkBack);
			
			back = new Sprite("HUD.ArrowSelectPanel");
			back.CenterSprite();
			back.X = AppMain.Width / 2;
			back.Y = AppMain.Height / 2;

			node.AddChild(back);
			
			// Starting at PANEL_NULL lets a caller polling getSelection tell "no tap yet" apart
			// from a real choice.
			selection = PANEL_NULL;
			typeCount = 0;
			//count the arrow types available in the level
			for (int i = 0; i < lvl.getArrowTypes().Length; i ++)
			{
				// Only positive counts make a slot. For example, counts {2, 0, 5} give typeCount
				// 2, and slots 0 and 1 show types 0 and 2.
				if (lvl.getArrowTypes()[i] > 0)
				{
					typeCount ++;
				}
			}
			// Slots are spaced 120 apart around the screen centre: one slot sits at the centre,
			// two at -60 and +60, three at -120, 0 and +120. A typeCount of 0 or above 3 matches
			// no case, so no slot sprites or touch rectangles are made.
			switch(typeCount)
			{
			case 1:
				arrowPos1.X = AppMain.Width / 2;
				arrowPos1.Y = AppMain.Height / 2;

				// Must run before the labels below, because it is what sets arrowText1,
				// labelWidth1, arrowUsedText1 and labelOffset1.
				arrowTex1 = this.getTextureForArrow(0);
				
				//back1:
				arrowBackSp1 = new Sprite("Buttons.ArrowSelect");
				arrowBackSp1.CenterSprite();
				arrowBackSp1.X = arrowPos1.X;
				// The button background sits two units off the icon centre on Y.
				arrowBackSp1.Y = arrowPos1.Y - 2;
				node.AddChild(arrowBackSp1);

				arrowSp1 = new Sprite(arrowTex1);
				arrowSp1.CenterSprite();
				arrowSp1.X = arrowPos1.X;
				arrowSp1.Y = arrowPos1.Y;
				node.AddChild(arrowSp1);

				// Tinted shadow copy of the name, placed at (-3, -78) from the slot centre; the
				// plain copy follows at (0, -75).
				txtBackSp1 = new TextSprite(arrowText1, this.labelWidth1, 40);
				txtBackSp1.setKomikaFont(true);
				txtBackSp1.CenterSprite();
				txtBackSp1.X = arrowPos1.X - 3;
				txtBackSp1.Y = arrowPos1.Y - 78;
				txtBackSp1.FontSize = 35;
				txtBackSp1.Color = new Sce.PlayStation.Core.Vector4(0.31f, 0.35f, 0.6f, 1.0f);
				node.AddChild(txtBackSp1);

				txtSp1 = new TextSprite(arrowText1, this.labelWidth1, 40);
				txtSp1.setKomikaFont(true);
				txtSp1.CenterSprite();
				txtSp1.X = arrowPos1.X;
				txtSp1.Y = arrowPos1.Y - 75;
				txtSp1.FontSize = 35;
				node.AddChild(txtSp1);
				
				// Count labels use a fixed width of 70 whatever the string length. labelOffset1
				// moves them by -8 on X when the total has two digits.
				txtCountBackSp1 = new TextSprite(this.arrowUsedText1, 70, 40);
				txtCountBackSp1.setKomikaFont(true);
				txtCountBackSp1.CenterSprite();
				txtCountBackSp1.X = arrowPos1.X + 10 + labelOffset1;
				txtCountBackSp1.Y = arrowPos1.Y - 103;
				txtCountBackSp1.FontSize = 35;
				txtCountBackSp1.Color = new Sce.PlayStation.Core.Vector4(0.31f, 0.35f, 0.6f, 1.0f);
				node.AddChild(txtCountBackSp1);

				txtCountSp1 = new TextSprite(this.arrowUsedText1, 70, 40);
				txtCountSp1.setKomikaFont(true);
				txtCountSp1.CenterSprite();
				txtCountSp1.X = arrowPos1.X + 13 + labelOffset1;
				txtCountSp1.Y = arrowPos1.Y - 100;
				txtCountSp1.FontSize = 35;
				node.AddChild(txtCountSp1);
				
				//touch
				arrowTouch1 = new Rectangle(arrowPos1.X - arrowTex1.Width / 2, arrowPos1.Y - arrowTex1.Height / 2, arrowTex1.Width, arrowTex1.Height);
				break;
			case 2:
				// Two-slot layout: the same sprites as the single case, built for both slots, with
				// the name labels and icons created per slot in turn.
				arrowPos1.X = AppMain.Width / 2 - 60;
				arrowPos1.Y = AppMain.Height / 2;
				arrowTex1 = this.getTextureForArrow(0);
				
				arrowPos2.X = AppMain.Width / 2 + 60;
				arrowPos2.Y = AppMain.Height / 2;
				arrowTex2 = this.getTextureForArrow(1);

				//back1:
				arrowBackSp1 = new Sprite("Buttons.ArrowSelect");
				arrowBackSp1.CenterSprite();
				arrowBackSp1.X = arrowPos1.X;
				arrowBackSp1.Y = arrowPos1.Y - 2;
				node.AddChild(arrowBackSp1);

				arrowBackSp2 = new Sprite("Buttons.ArrowSelect");
				arrowBackSp2.CenterSprite();
				arrowBackSp2.X = arrowPos2.X;
				arrowBackSp2.Y = arrowPos2.Y - 2;
				node.AddChild(arrowBackSp2);

				txtBackSp1 = new TextSprite(arrowText1, this.labelWidth1, 40);
				txtBackSp1.setKomikaFont(true);
				txtBackSp1.CenterSprite();
				txtBackSp1.X = arrowPos1.X - 3;
				txtBackSp1.Y = arrowPos1.Y - 78;
				txtBackSp1.FontSize = 35;
				txtBackSp1.Color = new Sce.PlayStation.Core.Vector4(0.31f, 0.35f, 0.6f, 1.0f);
				node.AddChild(txtBackSp1);
				
				txtBackSp2 = new TextSprite(arrowText2, this.labelWidth2, 40);
				txtBackSp2.setKomikaFont(true);
				txtBackSp2.CenterSprite();
				txtBackSp2.X = arrowPos2.X - 3;
				txtBackSp2.Y = arrowPos2.Y - 78;
				txtBackSp2.FontSize = 35;
				txtBackSp2.Color = new Sce.PlayStation.Core.Vector4(0.31f, 0.35f, 0.6f, 1.0f);
				node.AddChild(txtBackSp2);

				txtSp1 = new TextSprite(arrowText1, this.labelWidth1, 40);
				txtSp1.setKomikaFont(true);
				txtSp1.CenterSprite();
				txtSp1.X = arrowPos1.X;
				txtSp1.Y = arrowPos1.Y - 75;
				txtSp1.FontSize = 35;
				node.AddChild(txtSp1);

				txtSp2 = new TextSprite(arrowText2, this.labelWidth2, 40);
				txtSp2.setKomikaFont(true);
				txtSp2.CenterSprite();
				txtSp2.X = arrowPos2.X;
				txtSp2.Y = arrowPos2.Y - 75;
				txtSp2.FontSize = 35;
				node.AddChild(txtSp2);
				
				// In the two- and three-slot layouts the icons are added after the name labels,
				// while the single-slot case adds the icon first.
				arrowSp1 = new Sprite(arrowTex1);
				arrowSp1.CenterSprite();
				arrowSp1.X = arrowPos1.X;
				arrowSp1.Y = arrowPos1.Y;
				node.AddChild(arrowSp1);
				
				arrowSp2 = new Sprite(arrowTex2);
				arrowSp2.CenterSprite();
				arrowSp2.X = arrowPos2.X;
				arrowSp2.Y = arrowPos2.Y;
				node.AddChild(arrowSp2);

				txtCountBackSp1 = new TextSprite(this.arrowUsedText1, 70, 40);
				txtCountBackSp1.setKomikaFont(true);
				txtCountBackSp1.CenterSprite();
				txtCountBackSp1.X = arrowPos1.X + 10 + labelOffset1;
				txtCountBackSp1.Y = arrowPos1.Y - 103;
				txtCountBackSp1.FontSize = 35;
				txtCountBackSp1.Color = new Sce.PlayStation.Core.Vector4(0.31f, 0.35f, 0.6f, 1.0f);
				node.AddChild(txtCountBackSp1);

				txtCountSp1 = new TextSprite(this.arrowUsedText1, 70, 40);
				txtCountSp1.setKomikaFont(true);
				txtCountSp1.CenterSprite();
				txtCountSp1.X = arrowPos1.X + 13 + labelOffset1;
				txtCountSp1.Y = arrowPos1.Y - 100;
				txtCountSp1.FontSize = 35;
				node.AddChild(txtCountSp1);
				
				txtCountBackSp2 = new TextSprite(this.arrowUsedText2, 70, 40);
				txtCountBackSp2.setKomikaFont(true);
				txtCountBackSp2.CenterSprite();
				txtCountBackSp2.X = arrowPos2.X + 10 + labelOffset2;
				txtCountBackSp2.Y = arrowPos2.Y - 103;
				txtCountBackSp2.FontSize = 35;
				txtCountBackSp2.Color = new Sce.PlayStation.Core.Vector4(0.31f, 0.35f, 0.6f, 1.0f);
				node.AddChild(txtCountBackSp2);

				txtCountSp2 = new TextSprite(this.arrowUsedText2, 70, 40);
				txtCountSp2.setKomikaFont(true);
				txtCountSp2.CenterSprite();
				txtCountSp2.X = arrowPos2.X + 13 + labelOffset2;
				txtCountSp2.Y = arrowPos2.Y - 100;
				txtCountSp2.FontSize = 35;
				node.AddChild(txtCountSp2);
				
				//touch
				arrowTouch1 = new Rectangle(arrowPos1.X - arrowTex1.Width / 2, arrowPos1.Y - arrowTex1.Height / 2, arrowTex1.Width, arrowTex1.Height);
				// Built only in the two- and three-slot cases, matching the typeCount > 1 guard in
				// NotifyInput.
				arrowTouch2 = new Rectangle(arrowPos2.X - arrowTex2.Width / 2, arrowPos2.Y - arrowTex2.Height / 2, arrowTex2.Width, arrowTex2.Height);
				break;
			case 3:
				// Three-slot layout, with slot 2 at the centre and slots 1 and 3 120 units to
				// either side.
				arrowPos1.X = AppMain.Width / 2 - 120;
				arrowPos1.Y = AppMain.Height / 2;
				arrowTex1 = this.getTextureForArrow(0);
				
				arrowPos2.X = AppMain.Width / 2;
				arrowPos2.Y = AppMain.Height / 2;
				arrowTex2 = this.getTextureForArrow(1);
				
				arrowPos3.X = AppMain.Width / 2 + 120;
				arrowPos3.Y = AppMain.Height / 2;
				arrowTex3 = this.getTextureForArrow(2);

				//back1:
				arrowBackSp1 = new Sprite("Buttons.ArrowSelect");
				arrowBackSp1.CenterSprite();
				arrowBackSp1.X = arrowPos1.X;
				arrowBackSp1.Y = arrowPos1.Y - 2;
				node.AddChild(arrowBackSp1);
				
				arrowBackSp2 = new Sprite("Buttons.ArrowSelect");
				arrowBackSp2.CenterSprite();
				arrowBackSp2.X = arrowPos2.X;
				arrowBackSp2.Y = arrowPos2.Y - 2;
				node.AddChild(arrowBackSp2);
				
				arrowBackSp3 = new Sprite("Buttons.ArrowSelect");
				arrowBackSp3.CenterSprite();
				arrowBackSp3.X = arrowPos3.X;
				arrowBackSp3.Y = arrowPos3.Y - 2;
				node.AddChild(arrowBackSp3);

				txtBackSp1 = new TextSprite(arrowText1, this.labelWidth1, 40);
				txtBackSp1.setKomikaFont(true);
				txtBackSp1.CenterSprite();
				txtBackSp1.X = arrowPos1.X - 3;
				txtBackSp1.Y = arrowPos1.Y - 78;
				txtBackSp1.FontSize = 35;
				txtBackSp1.Color = new Sce.PlayStation.Core.Vector4(0.31f, 0.35f, 0.6f, 1.0f);
				node.AddChild(txtBackSp1);
				
				txtBackSp2 = new TextSprite(arrowText2, this.labelWidth2, 40);
				txtBackSp2.setKomikaFont(true);
				txtBackSp2.CenterSprite();
				txtBackSp2.X = arrowPos2.X - 3;
				txtBackSp2.Y = arrowPos2.Y - 78;
				txtBackSp2.FontSize = 35;
				txtBackSp2.Color = new Sce.PlayStation.Core.Vector4(0.31f, 0.35f, 0.6f, 1.0f);
				node.AddChild(txtBackSp2);
				
				txtBackSp3 = new TextSprite(arrowText3, this.labelWidth3, 40);
				txtBackSp3.setKomikaFont(true);
				txtBackSp3.CenterSprite();
				txtBackSp3.X = arrowPos3.X - 3;
				txtBackSp3.Y = arrowPos3.Y - 78;
				txtBackSp3.FontSize = 35;
				txtBackSp3.Color = new Sce.PlayStation.Core.Vector4(0.31f, 0.35f, 0.6f, 1.0f);
				node.AddChild(txtBackSp3);

				txtSp1 = new TextSprite(arrowText1, this.labelWidth1, 40);
				txtSp1.setKomikaFont(true);
				txtSp1.CenterSprite();
				txtSp1.X = arrowPos1.X;
				txtSp1.Y = arrowPos1.Y - 75;
				txtSp1.FontSize = 35;
				node.AddChild(txtSp1);

				txtSp2 = new TextSprite(arrowText2, this.labelWidth2, 40);
				txtSp2.setKomikaFont(true);
				txtSp2.CenterSprite();
				txtSp2.X = arrowPos2.X;
				txtSp2.Y = arrowPos2.Y - 75;
				txtSp2.FontSize = 35;
				node.AddChild(txtSp2);

				txtSp3 = new TextSprite(arrowText3, this.labelWidth3, 40);
				txtSp3.setKomikaFont(true);
				txtSp3.CenterSprite();
				txtSp3.X = arrowPos3.X;
				txtSp3.Y = arrowPos3.Y - 75;
				txtSp3.FontSize = 35;
				node.AddChild(txtSp3);
				
				arrowSp1 = new Sprite(arrowTex1);
				arrowSp1.CenterSprite();
				arrowSp1.X = arrowPos1.X;
				arrowSp1.Y = arrowPos1.Y;
				node.AddChild(arrowSp1);
				
				arrowSp2 = new Sprite(arrowTex2);
				arrowSp2.CenterSprite();
				arrowSp2.X = arrowPos2.X;
				arrowSp2.Y = arrowPos2.Y;
				node.AddChild(arrowSp2);
				
				arrowSp3 = new Sprite(arrowTex3);
				arrowSp3.CenterSprite();
				arrowSp3.X = arrowPos3.X;
				arrowSp3.Y = arrowPos3.Y;
				node.AddChild(arrowSp3);

				txtCountBackSp1 = new TextSprite(this.arrowUsedText1, 70, 40);
				txtCountBackSp1.setKomikaFont(true);
				txtCountBackSp1.CenterSprite();
				txtCountBackSp1.X = arrowPos1.X + 10 + labelOffset1;
				txtCountBackSp1.Y = arrowPos1.Y - 103;
				txtCountBackSp1.FontSize = 35;
				txtCountBackSp1.Color = new Sce.PlayStation.Core.Vector4(0.31f, 0.35f, 0.6f, 1.0f);
				node.AddChild(txtCountBackSp1);

				txtCountSp1 = new TextSprite(this.arrowUsedText1, 70, 40);
				txtCountSp1.setKomikaFont(true);
				txtCountSp1.CenterSprite();
				txtCountSp1.X = arrowPos1.X + 13 + labelOffset1;
				txtCountSp1.Y = arrowPos1.Y - 100;
				txtCountSp1.FontSize = 35;
				node.AddChild(txtCountSp1);
				
				txtCountBackSp2 = new TextSprite(this.arrowUsedText2, 70, 40);
				txtCountBackSp2.setKomikaFont(true);
				txtCountBackSp2.CenterSprite();
				txtCountBackSp2.X = arrowPos2.X + 10 + labelOffset2;
				txtCountBackSp2.Y = arrowPos2.Y - 103;
				txtCountBackSp2.FontSize = 35;
				txtCountBackSp2.Color = new Sce.PlayStation.Core.Vector4(0.31f, 0.35f, 0.6f, 1.0f);
				node.AddChild(txtCountBackSp2);

				txtCountSp2 = new TextSprite(this.arrowUsedText2, 70, 40);
				txtCountSp2.setKomikaFont(true);
				txtCountSp2.CenterSprite();
				txtCountSp2.X = arrowPos2.X + 13 + labelOffset2;
				txtCountSp2.Y = arrowPos2.Y - 100;
				txtCountSp2.FontSize = 35;
				node.AddChild(txtCountSp2);
				
				txtCountBackSp3 = new TextSprite(this.arrowUsedText3, 70, 40);
				txtCountBackSp3.setKomikaFont(true);
				txtCountBackSp3.CenterSprite();
				txtCountBackSp3.X = arrowPos3.X + 10 + labelOffset3;
				txtCountBackSp3.Y = arrowPos3.Y - 103;
				txtCountBackSp3.FontSize = 35;
				txtCountBackSp3.Color = new Sce.PlayStation.Core.Vector4(0.31f, 0.35f, 0.6f, 1.0f);
				node.AddChild(txtCountBackSp3);

				txtCountSp3 = new TextSprite(this.arrowUsedText3, 70, 40);
				txtCountSp3.setKomikaFont(true);
				txtCountSp3.CenterSprite();
				txtCountSp3.X = arrowPos3.X + 13 + labelOffset3;
				txtCountSp3.Y = arrowPos3.Y - 100;
				txtCountSp3.FontSize = 35;
				node.AddChild(txtCountSp3);
				
				//touch
				arrowTouch1 = new Rectangle(arrowPos1.X - arrowTex1.Width / 2, arrowPos1.Y - arrowTex1.Height / 2, arrowTex1.Width, arrowTex1.Height);
				arrowTouch2 = new Rectangle(arrowPos2.X - arrowTex2.Width / 2, arrowPos2.Y - arrowTex2.Height / 2, arrowTex2.Width, arrowTex2.Height);
				// Only this case builds the third hit area, matching the typeCount > 2 guard in
				// NotifyInput.
				arrowTouch3 = new Rectangle(arrowPos3.X - arrowTex3.Width / 2, arrowPos3.Y - arrowTex3.Height / 2, arrowTex3.Width, arrowTex3.Height);
				break;
			}
			
			//close
			closeSp = new Sprite("Buttons.Close");
			closeSp.CenterSprite();
			// Puts the close button's centre a quarter of its own width inside the panel's +X
			// edge, so most of the button reaches past the edge. With a panel 400 wide and a
			// button 64 wide, X is centre + 200 - 16.
			closeSp.X = AppMain.Width / 2 + ResourceManager.getTexture("HUD.ArrowSelectPanel").Width / 2 - ResourceManager.getTexture("Buttons.Close").Width / 4;
			closeSp.Y = AppMain.Height / 2 + ResourceManager.getTexture("HUD.ArrowSelectPanel").Height / 2 - ResourceManager.getTexture("Buttons.Close").Height / 4;
			node.AddChild(closeSp);

			// The hit area covers the whole close texture around the button's final position, so
			// it must be built after closeSp.X and closeSp.Y are set.
			closeTouch = new Rectangle(closeSp.X - ResourceManager.getTexture("Buttons.Close").Width / 2, closeSp.Y - ResourceManager.getTexture("Buttons.Close").Height / 2, ResourceManager.getTexture("Buttons.Close").Width, ResourceManager.getTexture("Buttons.Close").Height);
        }
		
		//convert total selection to arrow type selection
		private int getArrowTypeForSelection(int sel)
		{
			// This local counter shares its name with the selection field but changes only itself.
			// It counts only the types with a positive count, so slot sel maps to the sel-th such
			// type. With counts {2, 0, 5}, sel 1 returns index 2, and sel 2 returns PANEL_NULL.
			int selection = 0;
			for (int i = 0; i < lvl.getArrowTypes().Length; i ++)
			{
				if (lvl.getArrowTypes()[i] > 0)
				{
					if (selection == sel)
					{
						return i;
					}
					selection++;
				}
			}
			return PANEL_NULL;
		}
		
		//retrieve texture for the type of arrow at index arrowNum
		private Texture2D getTextureForArrow(int arrowNum)
		{
			// Makes the same walk as getArrowTypeForSelection, so slot numbers map to the same
			// type indices in both. On a match it fills the slot's text fields and then returns
			// the type's grey texture; when no type matches, it returns null and leaves the text
			// fields untouched.
			int selection = 0;
			for (int i = 0; i < lvl.getArrowTypes().Length; i ++)
			{
				if (lvl.getArrowTypes()[i] > 0)
				{
					if (selection == arrowNum)
					{
                        this.applyTextForArrowType(i, arrowNum);
                        return Common.getGreyTextureForArrowType(i);
					}
					selection++;
				}
			}
            return null;
		}

        //apply the text for a given arrow type
        private void applyTextForArrowType(int arrowNum, int posNum)
        {
            // A type index that matches no case leaves labelWidth at 0 and the text empty, and its
            // count string is still built below.
            int labelWidth = 0;
            string text;
            //select the text from the type of arrow
            switch (arrowNum)
            {
                case Arrow.ARROW_BASIC:
                    labelWidth = 50;
                    text = "BASIC";
                    break;
                case Arrow.ARROW_ROTATE:
                    labelWidth = 70;
                    text = "ROTATE";
                    break;
                case Arrow.ARROW_FLIP:
                    labelWidth = 45;
                    text = "FLIP";
                    break;
                case Arrow.ARROW_MELT:
                    labelWidth = 45;
                    text = "MELT";
                    break;
                case Arrow.ARROW_TRAMPETTE:
                    labelWidth = 105;
                    text = "TRAMPETTE";
                    break;
                default:
                    text = "";
                    break;
            }
            //assign the text to the member for the given position
            switch (posNum)
            {
                case 0:
                    this.arrowText1 = text;
                    // The count shows the remaining arrows over the total. With a total of 12 and
                    // 4 used it reads "8 / 12", and because 12 is at least 10, labelOffset1
                    // becomes -8.
                    this.arrowUsedText1 = (this.lvl.getArrowTypes()[arrowNum] - this.usedArrows[arrowNum]) + " / " + this.lvl.getArrowTypes()[arrowNum];
                    this.labelWidth1 = labelWidth;
                    if (this.lvl.getArrowTypes()[arrowNum] >= 10)
                    {
                        this.labelOffset1 = -8;
                    }
                    break;
                case 1:
                    this.arrowText2 = text;
                    this.arrowUsedText2 = (this.lvl.getArrowTypes()[arrowNum] - this.usedArrows[arrowNum]) + " / " + this.lvl.getArrowTypes()[arrowNum];
                    this.labelWidth2 = labelWidth;
                    if (this.lvl.getArrowTypes()[arrowNum] >= 10)
                    {
                        this.labelOffset2 = -8;
                    }
                    break;
                case 2:
                    this.arrowText3 = text;
                    this.arrowUsedText3 = (this.lvl.getArrowTypes()[arrowNum] - this.usedArrows[arrowNum]) + " / " + this.lvl.getArrowTypes()[arrowNum];
                    this.labelWidth3 = labelWidth;
                    if (this.lvl.getArrowTypes()[arrowNum] >= 10)
                    {
                        this.labelOffset3 = -8;
                    }
                    break;
            }
        }

		//input
		public void NotifyInput(PenguinPanic.Gesture gesture)
		{
			//tap input
			if (gesture.Type == Gesture.Tap)
			{
				// The close and slot checks are separate ifs, not else-ifs. A tap inside both the
				// close area and a slot area ends up with the slot's value, since the slot checks
				// run later and overwrite selection.
				if (Common.Contains(closeTouch, gesture.Position))
				{
					SoundManager.PlaySound("sound.tap");
					
					selection = PANEL_CLOSE;
					// Handled is set on every hit, so the caller can see that the panel used the
					// tap.
					gesture.Handled = true;
				}

				// The typeCount guards keep hit areas that were never built out of the test,
				// because they are only made for slots the layout created.
				if (typeCount > 0)
				{
					if (Common.Contains(arrowTouch1, gesture.Position))
					{
						SoundManager.PlaySound("sound.tap");
						
						// This stores the arrow type index, not the slot number, so the caller can
						// use it directly with lvl.getArrowTypes().
						selection = this.getArrowTypeForSelection(0);
						gesture.Handled = true;
					}
				}
				
				if (typeCount > 1)
				{
					if (Common.Contains(arrowTouch2, gesture.Position))
					{
						SoundManager.PlaySound("sound.tap");
						
						selection = this.getArrowTypeForSelection(1);
						gesture.Handled = true;
					}
				}
				
				if (typeCount > 2)
				{
					if (Common.Contains(arrowTouch3, gesture.Position))
					{
						SoundManager.PlaySound("sound.tap");
						
						selection = this.getArrowTypeForSelection(2);
						gesture.Handled = true;
					}
				}
			}
		}
		
		//remove the added sprites
		public void removeSprites(Node node)
		{
			// Removes children with cleanup requested. The panel, dim layer and close button are
			// always present, while each slot's six sprites are removed only if its icon was
			// created, which matches the slots the constructor built.
			node.RemoveChild(back, true);
			node.RemoveChild(blkBack, true);
			node.RemoveChild(closeSp, true);
			
			if (arrowSp1 != null)
			{
				node.RemoveChild(arrowSp1, true);
				node.RemoveChild(arrowBackSp1, true);
				node.RemoveChild(txtBackSp1, true);
				node.RemoveChild(txtSp1, true);
				node.RemoveChild(txtCountBackSp1, true);
				node.RemoveChild(txtCountSp1, true);
			}
			if (arrowSp2 != null)
			{
				node.RemoveChild(arrowSp2, true);
				node.RemoveChild(arrowBackSp2, true);
				node.RemoveChild(txtBackSp2, true);
				node.RemoveChild(txtSp2, true);
				node.RemoveChild(txtCountBackSp2, true);
				node.RemoveChild(txtCountSp2, true);
			}
			if (arrowSp3 != null)
			{
				node.RemoveChild(arrowSp3, true);
				node.RemoveChild(arrowBackSp3, true);
				node.RemoveChild(txtBackSp3, true);
				node.RemoveChild(txtSp3, true);
				node.RemoveChild(txtCountBackSp3, true);
				node.RemoveChild(txtCountSp3, true);
			}
		}
		
		//update
		public void Update(float dt)
		{
			//no updates required
		}
		
		//get the selected arrow type, or a panel state
		public int getSelection()
		{
			// Reading does not reset the value, so every poll returns the same result until
			// another tap changes it.
			return selection;
		}
	}
}
