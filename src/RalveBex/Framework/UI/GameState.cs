/*
 * Abstract base the screens here derive from: a GameEngine2D Scene that is also a GameObj, with
 * empty virtual LoadContent, UnloadContent and deconstruct hooks to override.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using RalveBex.Game.DataModel;

namespace RalveBex.Framework.UI {
    public abstract class GameState : Scene, GameObj {

        public virtual void LoadContent() { }
        public virtual void UnloadContent() { }
        public virtual void deconstruct() { }
    }
}
