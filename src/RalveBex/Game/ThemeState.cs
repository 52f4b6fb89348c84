using RalveBex.Framework;

namespace RalveBex.Game
{
    public class ThemeState
    {
        public const int THEME_PENGUIN_IGLOO_RESID = ResourceManager.THEME_DEFAULT;
        public const int THEME_CIRCUS_RESID = ResourceManager.THEME_CIRCUS;
    }
}
