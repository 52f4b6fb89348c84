/*
 * Entry point of the game: it initializes the GameEngine2D Director, has the framework's
 * ResourceManager load the game resources and the sound effects, and then runs a new LoadingState
 * as the first scene. Width and Height always report 960 by 544.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

using RalveBex.Game;
using RalveBex.Game.DataModel;
using RalveBex.Framework;
using RalveBex.Framework.UI;


namespace PenguinPanic
{
    public class AppMain
    {
        public static int Width{ get{return(960);} }
        public static int Height{ get{return(544);} }
        public static void Main (string[] args)
        {
            Director.Initialize( 500, 400, null );
            RalveBex.Framework.ResourceManager.loadGameResources(ResourceManager.LOAD_LOAD);
			RalveBex.Framework.ResourceManager.loadSfxResources(ResourceManager.LOAD_LOAD);
            Director.Instance.RunWithScene( new LoadingState(), false );
        }
    }
}
