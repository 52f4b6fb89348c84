using Xunit;

namespace PenguinParty.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReachesTheMainMenuWithItsButtons()
        {
            Game.NewSave();
            string output = Game.Run("wait 2\ndump\n");

            Assert.Contains("scene: RalveBex.Framework.UI.LoadingState", output);
            Assert.Contains("scene: RalveBex.Framework.UI.MenuState", output);
            Assert.Contains("ButtonPuzzleMode.png 20,264 200x60 A=1", output);
            Assert.Contains("ButtonTutorials.png", output);
            Assert.Contains("ButtonOptions.png", output);
            Assert.Contains("ButtonExtras.png", output);
            Assert.Contains("InfoButton.png", output);
        }
    }
}
