/*
 * Exercises the theme registry. It covers loading theme XML synchronously and asynchronously, the
 * loaded and changed events, activation, per-theme lookups of paths, sounds and animations,
 * choosing a default theme from a language list, and rejecting duplicates and XML with a missing
 * element. Theme files are read from Themes/ beside the test binaries. Culture-dependent tests set
 * CurrentUICulture and restore it in finally blocks. ThemesUtils.CachedTheme is static, so its
 * state is checked both after a successful load and after a failed parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using MinerCoreModul.theme;
using Xunit;

namespace MinerCoreModul.Tests
{
    public class ThemeTests
    {
        [Fact]
        public async Task ThemeSets_LoadRegisterAndActivateThemes()
        {
            var themes = new ThemeSets();
            var loaded = new List<MinesweeperThemeIds>();
            var changed = new List<Theme>();
            themes.OnThemeLoaded += t => loaded.Add(t.Id);
            // The same handler is added twice and classic is activated twice, yet the test expects
            // a single change entry. Neither the repeated subscription nor re-activating the
            // current theme may add a notification.
            themes.OnThemeChanged += changed.Add;
            themes.OnThemeChanged += changed.Add;

            themes.LoadThemeXml("Themes/classicTheme.xml");
            await themes.LoadThemeXmlAsync("Themes/gardenTheme.xml");

            // Loaded events arrive in load order, including the awaited asynchronous load.
            Assert.Equal(new[] { MinesweeperThemeIds.classicTheme, MinesweeperThemeIds.gardenTheme }, loaded);
            Assert.True(themes.IsThemeInfoLoaded(MinesweeperThemeIds.gardenTheme));
            Assert.True(themes.SetActiveTheme(MinesweeperThemeIds.classicTheme));
            // Activating the theme that is already current still reports success.
            Assert.True(themes.SetActiveTheme(MinesweeperThemeIds.classicTheme));
            // A theme that was never loaded cannot be activated, and the current theme stays
            // classic.
            Assert.False(themes.SetActiveTheme(MinesweeperThemeIds.adventureTheme));
            Assert.Equal(MinesweeperThemeIds.classicTheme, themes.CurrentTheme.Id);
            Assert.Equal(new[] { MinesweeperThemeIds.classicTheme }, changed.Select(t => t.Id));
        }

        [Fact]
        public void Theme_AnswersItsLookUpsFromTheFile()
        {
            var ui = CultureInfo.CurrentUICulture;
            // The localized title texture path below embeds the UI culture name, so the culture is
            // fixed here.
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                var themes = new ThemeSets();
                themes.LoadThemeXml("Themes/classicTheme.xml");
                var theme = themes.GetTheme(MinesweeperThemeIds.classicTheme);

                Assert.Equal("Themes/classic", theme.ResourcePackPath);
                Assert.Equal(32, theme.TileSizeHalf);
                Assert.True(theme.UsedTileBack);
                Assert.Equal("Sounds/classic/place_flag.wav", theme.GetSoundDesc(MinerThemes.SOUND_PLACE_FLAG).Path);
                Assert.Equal(0.8f, theme.GetSoundDesc(MinerThemes.SOUND_LOSE_MINE_EXPLOSION).Volume);
                // An unknown sound key yields a descriptor whose Path is null, rather than a null
                // descriptor.
                Assert.Null(theme.GetSoundDesc("missing").Path);
                Assert.Equal("Images/classic/tile_states.png", theme.GetTexturePath(MinerThemes.TILE_STATES));
                // Unlike the tile texture above, the title texture is prefixed with the UI culture
                // name and uses backslashes.
                Assert.Equal("en-US\\Images\\classic\\game_win_title.png", theme.GetTexturePath(MinerThemes.GAME_WIN_TITLE));
                // A null key returns an empty string, not null.
                Assert.Equal("", theme.GetTexturePath(null));
                // A game event name maps to an animation id defined by the theme.
                Assert.Equal(MinerThemes.BOMB_EXPLODE_MAIN, theme.GetAnimationId(MinerThemes.ANIMATION_LOSE_GAME));
                // Pack ids are built as the theme id, a colon, then the key.
                Assert.Equal("classicTheme:x", theme.GetPackId("x"));
                // The bomb animation has exactly one sheet. That sheet has one dependent smoke
                // animation and one particle entry.
                var sheet = theme.AnimationObjects[MinerThemes.BOMB_EXPLODE_MAIN].SheetList.Single();
                Assert.Equal(MinerThemes.BOMB_EXPLODE_MAIN_SMOKE, sheet.DependentAnimations.Single().AnimationName);
                Assert.Single(sheet.ParticeData);
                // Loading a theme leaves it in the static cache.
                Assert.Same(theme, ThemesUtils.CachedTheme);
            }
            finally
            {
                CultureInfo.CurrentUICulture = ui;
            }
        }

        [Fact]
        public void DefaultTheme_FollowsTheLanguageList()
        {
            var ui = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
            try
            {
                var flowers = new ThemeSets();
                // With a zh-CN UI culture, a language list containing ZH selects garden. A list
                // with only KO falls back to classic.
                flowers.Initialize(new List<string> { "KO", "ZH" });
                var classic = new ThemeSets();
                classic.Initialize(new List<string> { "KO" });

                Assert.Equal(MinesweeperThemeIds.gardenTheme, flowers.GetDefaultTheme());
                Assert.Equal(MinesweeperThemeIds.classicTheme, classic.GetDefaultTheme());
            }
            finally
            {
                CultureInfo.CurrentUICulture = ui;
            }
        }

        [Fact]
        public void ADuplicateTheme_KeepsTheFirst_AndAMissingParamThrows()
        {
            var themes = new ThemeSets();
            themes.LoadThemeXml("Themes/classicTheme.xml");
            var first = themes.GetTheme(MinesweeperThemeIds.classicTheme);
            var loaded = 0;
            themes.OnThemeLoaded += t => loaded++;
            // Loading the same file again raises no loaded event and keeps the first instance.
            themes.LoadThemeXml("Themes/classicTheme.xml");

            Assert.Equal(1, loaded);
            Assert.Same(first, themes.GetTheme(MinesweeperThemeIds.classicTheme));
            // Adding a theme whose id is already registered throws.
            Assert.Throws<ArgumentException>(() => themes.AddTheme(first));

            var doc = XDocument.Load(AppContext.BaseDirectory + "Themes/classicTheme.xml");
            // Without the UsedTileBack element, parsing throws ArgumentOutOfRangeException, and
            // the cached theme is left unchanged.
            doc.Descendants("UsedTileBack").Remove();
            var cached = ThemesUtils.CachedTheme;
            Assert.Throws<ArgumentOutOfRangeException>(() => ThemesUtils.DeserializeXml(doc));
            Assert.Same(cached, ThemesUtils.CachedTheme);
        }
    }
}
