/*
 * Builds a Theme from a theme XML document. It reads the Theme element's id and resource pack
 * path, then sounds, animation ids, plain and localized textures, numeric tile parameters, and
 * animation objects with their sprite sheets. DeserializeXml drives the parse and calls
 * CreateAnimationObject for each AnimationsObjects child, which in turn calls CreateAnimationSheet
 * for each of its own children. Optional attributes go through GetValueOrDefault, so absent ones
 * fall back to fixed defaults. The finished theme is stored in the static CachedTheme before it is
 * returned, so the last parsed theme stays reachable without keeping a reference.
 */
using MinerCoreModul.engine;
using System;
using System.Collections.Generic;
using System.Linq;
using Arkadium.GameEngine.Maths;
using System.IO;
using System.Xml.Linq;
using Common;
using System.Globalization;

using CultureSetting = Common.LocalizationManager;
using MinesweeperCore;

namespace MinerCoreModul.theme
{
    public class ThemesUtils
    {
        /// <summary>
        /// DeserializeXml writes this only after every section has parsed; if parsing throws
        /// partway, the earlier value stays.
        /// </summary>
        public static Theme CachedTheme { get; set; }

        /// <summary>
        /// Requires a Theme element carrying id and resourcePackPath, and a Params element with
        /// TileSize, BombStatesCount, HiddenStatesCount and UsedTileBack children. If any of them
        /// is missing, the ToList()[0] lookups throw ArgumentOutOfRangeException.
        /// </summary>
        public static Theme DeserializeXml(XDocument doc)
        {
            Theme theme = new Theme();
            IEnumerable<XElement> themeContainer = doc.Descendants("Theme");
            // Descendants searches the whole document, and the first id found among all Theme
            // elements is used. Enum.Parse is case-sensitive, so "classicTheme" maps to
            // MinesweeperThemeIds.classicTheme, while "ClassicTheme" throws ArgumentException.
            theme.Id = (MinesweeperThemeIds)Enum.Parse(typeof(MinesweeperThemeIds), themeContainer.Attributes("id").ToList()[0].Value);
            // Taken independently of the id, so with several Theme elements the two values may
            // come from different elements.
            theme.ResourcePackPath = themeContainer.Attributes("resourcePackPath").ToList()[0].Value;

            //create sound data
            IEnumerable<XElement> sounds = doc.Descendants("Sounds");
            foreach (var soundContainer in sounds)
            {
                IEnumerable<XElement> soundList = soundContainer.Descendants("Sound");
                // Cloning gives a writable copy, so the shared current culture is left untouched.
                // NumberStyles.Any includes the currency flag, under which the currency decimal
                // separator, here ".", is accepted when parsing the volume.
                CultureInfo culture = (CultureInfo)CultureSetting.CurrentCulture.Clone();
                culture.NumberFormat.CurrencyDecimalSeparator = ".";

                foreach (var soundDesc in soundList)
                {
                    // id, multiInstance, path and isNeedsPreload are required, because a missing
                    // attribute makes Attribute return null and .Value throw. Flags are true only
                    // for the exact text "1", so "true" reads as false. Looping defaults to "0"
                    // and volume to "1.0"; for example, volume="0.5" yields 0.5f.
                    ThemeSoundDesc sound = new ThemeSoundDesc
                    {
                        Id = soundDesc.Attribute("id").Value,
                        MultiInstance = soundDesc.Attribute("multiInstance").Value == "1",
                        Path = soundDesc.Attribute("path").Value,
                        IsNeedsPreload = soundDesc.Attribute("isNeedsPreload").Value == "1",
                        Looping = GetValueOrDefault(soundDesc.Attributes("looping"), "0") == "1",
                        Volume = float.Parse(GetValueOrDefault(soundDesc.Attributes("volume"), "1.0"), NumberStyles.Any, culture)
                    };

                    theme.Sounds.Add(sound.Id, sound);
                }
            }

            //create animations data
            {
                // Each Animation element maps its id attribute to its value attribute as plain
                // strings; both attributes are required.
                IEnumerable<XElement> animationContainerList = doc.Descendants("Animations");
                foreach (var animationContainer in animationContainerList)
                {
                    IEnumerable<XElement> animationList = animationContainer.Descendants("Animation");

                    foreach (var animationDesc in animationList)
                    {
                        theme.AnimationsId.Add(animationDesc.Attribute("id").Value, animationDesc.Attribute("value").Value);
                    }
                }
            }

            //create image data
            {
                IEnumerable<XElement> textureTypeContainers = doc.Descendants("Textures");
                foreach (var texturecontainer in textureTypeContainers)
                {
                    IEnumerable<XElement> textureList = texturecontainer.Descendants("Texture");

                    foreach (var textureDesc in textureList)
                    {
                        // Unlike sounds, textures treat isNeedsPreload as optional: a missing
                        // attribute means false rather than an exception.
                        bool isNeedsPreload = (textureDesc.Attribute("isNeedsPreload") != null ? textureDesc.Attribute("isNeedsPreload").Value == "1" : false);
                        ThemeTextureDesc td = new ThemeTextureDesc
                        {
                            Id = textureDesc.Attribute("id").Value,
                            Path = textureDesc.Attribute("path").Value,
                            IsNeedsPreload = isNeedsPreload
                        };
                        theme.TextureData.Add(td.Id, td);
                    }
                }

                //localizated image data
                {
                    IEnumerable<XElement> texturelocalTypeContainers = doc.Descendants("LocalizatedTextures");
                    foreach (var texturecontainer in texturelocalTypeContainers)
                    {
                        IEnumerable<XElement> textureList = texturecontainer.Descendants("Texture");

                        foreach (var textureDesc in textureList)
                        {
                            // Turns the localized URI into a relative Windows-style path. It
                            // collapses "//" to "/", swaps "/" for "\", and drops the leading
                            // character; for example, the LocalPath "/Assets/en/tile.png" becomes
                            // "Assets\en\tile.png". An empty LocalPath makes Substring(1) throw.
                            string path = LocalizationManager.GetLocalizedImageUri(textureDesc.Attribute("path").Value).LocalPath.Replace("//", "/").Replace('/', '\\').Substring(1);
                            bool isNeedsPreload = (textureDesc.Attribute("isNeedsPreload") != null ? textureDesc.Attribute("isNeedsPreload").Value == "1" : false);
                            ThemeTextureDesc td = new ThemeTextureDesc
                            {
                                Id = textureDesc.Attribute("id").Value,
                                Path = path,
                                IsNeedsPreload = isNeedsPreload
                            };
                            // Localized textures go into the same TextureData as plain ones, so
                            // callers look both up by id alike.
                            theme.TextureData.Add(td.Id, td);
                        }

                    }
                }



                // Collects the child elements of every Params element. Each parameter below is
                // found by element name, and the first match wins.
                IEnumerable<XElement> paramsList = doc.Descendants("Params").Elements<XElement>();
                string attValue = paramsList.Where(x => x.Name == "TileSize").Select(x => x.Value).ToList()[0];
                // int.Parse uses the current culture with default styles, so a value such as "64"
                // parses but "64.0" throws FormatException.
                theme.TileSize = int.Parse(attValue);
                attValue = paramsList.Where(x => x.Name == "BombStatesCount").Select(x => x.Value).ToList()[0];
                theme.BombStatesCount = int.Parse(attValue);
                attValue = paramsList.Where(x => x.Name == "HiddenStatesCount").Select(x => x.Value).ToList()[0];
                theme.HiddenStatesCount = int.Parse(attValue);

                attValue = paramsList.Where(x => x.Name == "UsedTileBack").Select(x => x.Value).ToList()[0];
                // Only the text "1" turns UsedTileBack on; any other value leaves it false.
                theme.UsedTileBack = attValue == "1" ? true : false;

                {
                    IEnumerable<XElement> animationsList = doc.Descendants("AnimationsObjects").Elements<XElement>();
                    foreach (var animation in animationsList)
                    {
                        // Each direct child of AnimationsObjects becomes one animation object,
                        // keyed by that child's element name.
                        var obj = CreateAnimationObject(animation);
                        theme.AnimationObjects.Add(obj.Id, obj);
                    }
                    CachedTheme = theme;
                    return theme;
                }
            }
        }

        /// <summary>
        /// Uses the element's own local name as the id and reads all of its attributes as optional.
        /// The defaults are a centre offset of 0,0, a 100x100 frame, and scale and speed of 1.
        /// Every direct child element, whatever its name, is parsed as a sprite sheet.
        /// </summary>
        private static AnimationObjectDesc CreateAnimationObject(XElement obj)
        {
            CultureInfo culture = (CultureInfo)CultureSetting.CurrentCulture.Clone();
            culture.NumberFormat.CurrencyDecimalSeparator = ".";

            AnimationObjectDesc result = new AnimationObjectDesc();
            result.Id = obj.Name.LocalName;
            IEnumerable<XElement> sheetList = obj.Elements();

            result.TextureId = GetValueOrDefault(obj.Attributes("textureId"), "");
            result.AtlasId = GetValueOrDefault(obj.Attributes("atlas"), string.Empty);
            result.TimelineId = GetValueOrDefault(obj.Attributes("timeline"), string.Empty);
            result.CenterOffsetX = int.Parse(GetValueOrDefault(obj.Attributes("centerX"), "0"));
            result.CenterOffsetY = int.Parse(GetValueOrDefault(obj.Attributes("centerY"), "0"));
            result.SheetFrameWidth = int.Parse(GetValueOrDefault(obj.Attributes("frameWidth"), "100"));
            result.SheetFrameHeight = int.Parse(GetValueOrDefault(obj.Attributes("frameHeight"), "100"));
            // Parsed with the cloned culture for the same reason as the sound volume, so "0.5"
            // works here.
            result.Scale = float.Parse(GetValueOrDefault(obj.Attributes("scale"), "1"), NumberStyles.Any, culture);
            result.Speed = float.Parse(GetValueOrDefault(obj.Attributes("speed"), "1"), NumberStyles.Any, culture);
            foreach (var desc in sheetList)
            {
                result.SheetList.Add(CreateAnimationSheet(desc));
            }
            return result;
        }

        /// <summary>
        /// Returns the value of the first attribute in the sequence, or defValue when the sequence
        /// is null or empty. An attribute that is present but empty returns "" rather than the
        /// default. For example, an absent scale attribute queried with "1" returns "1".
        /// </summary>
        public static string GetValueOrDefault(IEnumerable<XAttribute> att, string defValue)
        {
            if ((att != null) && (att.ToList().Any()))
            {
                return att.ToList()[0].Value;
            }
            return defValue;
        }

        /// <summary>
        /// id, begin, end and loop are required attributes. A next attribute that is missing or
        /// empty selects the four-argument constructor; for example, next="idle" passes "idle" as
        /// the fifth argument.
        /// </summary>
        private static MinerSpriteSheetAnimation CreateAnimationSheet(XElement sheetDesc)
        {
            CultureInfo culture = (CultureInfo)CultureSetting.CurrentCulture.Clone();
            culture.NumberFormat.CurrencyDecimalSeparator = ".";

            MinerSpriteSheetAnimation result = null;

            // An empty next value counts as absent here, so next="" never reaches the
            // five-argument constructor.
            if (GetValueOrDefault(sheetDesc.Attributes("next"), "") != "")
            {
                result = new MinerSpriteSheetAnimation(sheetDesc.Attribute("id").Value,
                                                   int.Parse(sheetDesc.Attribute("begin").Value),
                                                   int.Parse(sheetDesc.Attribute("end").Value),
                                                   sheetDesc.Attribute("loop").Value == "1",
                                                   sheetDesc.Attribute("next").Value);
            }
            else
            {
                result = new MinerSpriteSheetAnimation(sheetDesc.Attribute("id").Value,
                                                   int.Parse(sheetDesc.Attribute("begin").Value),
                                                   int.Parse(sheetDesc.Attribute("end").Value),
                                                   sheetDesc.Attribute("loop").Value == "1");
            }
            result.FrameRect = ParseFrameRect(GetValueOrDefault(sheetDesc.Attributes("frameRect"), string.Empty));
            // Missing loopCount, endDelay and startDelay are all handed to Range.FromString as
            // "0".
            result.LoopCount = MinerCoreModul.engine.Utils.Range.FromString(GetValueOrDefault(sheetDesc.Attributes("loopCount"), "0"));
            result.EndDelay = MinerCoreModul.engine.Utils.Range.FromString(GetValueOrDefault(sheetDesc.Attributes("endDelay"), "0"));
            result.StartDelay = MinerCoreModul.engine.Utils.Range.FromString(GetValueOrDefault(sheetDesc.Attributes("startDelay"), "0"));
            result.Sound = GetValueOrDefault(sheetDesc.Attributes("sound"), "");
            // Defaults differ per flag: showContentAtStart, showMeAtTheEnd, stopAtEnd,
            // changeContentAtStart and usePan default to on, and showContentAtEnd defaults to off.
            // Each flag is on only for the exact text "1". The attribute is spelled
            // showMeAtTheEnd, not showMeAtEnd.
            result.ShowContentAtStart = GetValueOrDefault(sheetDesc.Attributes("showContentAtStart"), "1") == "1";
            result.ShowContentAtEnd = GetValueOrDefault(sheetDesc.Attributes("showContentAtEnd"), "0") == "1";
            result.ShowMeAtEnd = GetValueOrDefault(sheetDesc.Attributes("showMeAtTheEnd"), "1") == "1";
            result.StopAtTheEnd = GetValueOrDefault(sheetDesc.Attributes("stopAtEnd"), "1") == "1";
            result.ChangeContentAtStart = GetValueOrDefault(sheetDesc.Attributes("changeContentAtStart"), "1") == "1";
            result.UsePan = GetValueOrDefault(sheetDesc.Attributes("usePan"), "1") == "1";
            // A missing shiftX or shiftY gives 0; both are parsed with the cloned culture.
            result.AniamtionShift = new Vector2
            {
                X = float.Parse(GetValueOrDefault(sheetDesc.Attributes("shiftX"), "0"), NumberStyles.Any, culture),
                Y = float.Parse(GetValueOrDefault(sheetDesc.Attributes("shiftY"), "0"), NumberStyles.Any, culture)
            };

            // Each sheet gets fresh lists before its triggers and dependent animations are added.
            result.ParticeData = new List<ParticleAnimationData>();
            result.DependentAnimations = new List<DependentAnimationData>();

            // Descendants matches ParticleTrigger and DependentAnimation elements at any depth
            // below the sheet, not only direct children.
            IEnumerable<XElement> particleAnimationData = sheetDesc.Descendants("ParticleTrigger");
            foreach (var desc in particleAnimationData)
            {
                result.ParticeData.Add(ParticleAnimationData.FromXml(desc));
            }
            IEnumerable<XElement> dependentAnimData = sheetDesc.Descendants("DependentAnimation");
            foreach (var desc in dependentAnimData)
            {
                result.DependentAnimations.Add(DependentAnimationData.FromXml(desc));
            }
            return result;
        }


        /// <summary>
        /// An empty string returns the rectangle from the parameterless constructor. Otherwise the
        /// text is read as "X,Y,Width,Height"; for example, "0,0,64,32" gives X 0, Y 0, Width 64
        /// and Height 32. Fewer than four parts throw IndexOutOfRangeException, and extra parts are
        /// ignored.
        /// </summary>
        private static Rectangle ParseFrameRect(string rectString)
        {
            Rectangle result = new Rectangle();
            if (rectString == string.Empty)
            {
                return result;
            }
            string[] values = rectString.Split(Convert.ToChar(","));
            result.X = int.Parse(values[0]);
            result.Y = int.Parse(values[1]);
            result.Width = int.Parse(values[2]);
            result.Height = int.Parse(values[3]);

            return result;
        }
    }
}
