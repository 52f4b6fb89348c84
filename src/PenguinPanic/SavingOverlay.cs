using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Framework;
using RalveBex.Game.DataModel;

namespace PenguinPanic
{
    /// <summary>
    /// Shows the saving icon on its scene while the player data is being saved
    /// </summary>
    public class SavingOverlay
    {
        /// <summary>
        /// Anchored to the right edge: X is screen width minus the icon's texture width.
        /// </summary>
        Sprite sprite;

        public SavingOverlay(Scene scene)
        {
            sprite = new Sprite("SavingOverlay");
            sprite.X = AppMain.Width - ResourceManager.getTexture("SavingOverlay").Width;
            sprite.Color.A = 0.0f;
            // Layer 100 draws it above children added at lower layers.
            scene.AddChild(sprite, 100);
        }

        /// <summary>
        /// Shown fully opaque only while IsSaving is true. It is hidden by alpha, never removed.
        /// </summary>
        public void Update(float dt)
        {
            if (DmPlayer.instance.IsSaving)
                sprite.Color.A = 1.0f;
            else
                sprite.Color.A = 0.0f;
        }
    }
}
