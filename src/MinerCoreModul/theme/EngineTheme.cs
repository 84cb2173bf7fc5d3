/*
 * Declares theme load and change callbacks and the theme ids. ThemesUtils parses the XML id
 * attribute into these ids by name, so those names must match it.
 */
using MinerCoreModul.engine;
namespace MinerCoreModul.theme
{
    public delegate void OnThemeLoaded(Theme theme);
    public delegate void OnThemeChanged(Theme theme);

    public enum MinesweeperThemeIds
    {
        none,
        gardenTheme,
        classicTheme,
        adventureTheme
    }

}
