/*
 * Holds one theme's content as string-keyed dictionaries of textures, animation objects, sounds
 * and animation ids, together with its tile size. The lookup methods return a default instead of
 * failing when a key is absent.
 */
using System.Collections.Generic;
using System.Linq;

namespace MinerCoreModul.theme
{
    public class Theme
    {
        public MinesweeperThemeIds Id { get; set; }
        public Dictionary<string, ThemeTextureDesc> TextureData { get; set; }
        public Dictionary<string, AnimationObjectDesc> AnimationObjects;
        public Dictionary<string, ThemeSoundDesc> Sounds { get; set; }
        public Dictionary<string, string> AnimationsId { get; set; }
        public string ResourcePackPath { get; set; }
        public bool IsResourcePackLoaded { get; set; }
        public bool UsedTileBack;

        private int tileSize = 0;
        /// <summary>
        /// The setter also derives the half size by truncation, for example 45 * 0.5 = 22.5 becomes
        /// 22, so TileSizeHalf is only correct when set through TileSize.
        /// </summary>
        public int TileSize { get { return tileSize; } set { tileSize = value; tileSizeHalf = (int)(tileSize * 0.5f); } }

        private int tileSizeHalf = 0;
        public int TileSizeHalf { get { return tileSizeHalf; } }
        public int HiddenStatesCount = 1;
        public int BombStatesCount = 1;

        public Theme()
        {
            AnimationObjects = new Dictionary<string, AnimationObjectDesc>();
            TextureData = new Dictionary<string, ThemeTextureDesc>();
            AnimationsId = new Dictionary<string, string>();
            Sounds = new Dictionary<string, ThemeSoundDesc>();
        }

        /// <summary>
        /// An unknown id yields a new default descriptor (volume 1.0, not looping, null Path) and
        /// never null. A known id returns the stored instance itself.
        /// </summary>
        public ThemeSoundDesc GetSoundDesc(string objectId)
        {
            ThemeSoundDesc themeSoundDesc = new ThemeSoundDesc();
            if (Sounds.Keys.Contains(objectId))
            {
                themeSoundDesc = Sounds[objectId];
            }
            return themeSoundDesc;
        }

        public string GetPackId(string objectId)
        {
            // The enum Id formats as its member name, so classicTheme with tile_back gives
            // "classicTheme:tile_back".
            return Id + ":" + objectId;
        }

        public string GetAnimationId(string objectId)
        {

            // Returns an empty string when the id is not mapped.
            string retId = "";
            if (AnimationsId.Keys.Contains(objectId))
            {
                retId = AnimationsId[objectId];
            }
            return retId;
        }

        public string GetTexturePath(string objectId)
        {
            string retPath = "";
            // A null or empty id returns "" before the dictionary is touched, because ContainsKey
            // throws on a null key.
            if (!string.IsNullOrEmpty(objectId) && TextureData.ContainsKey(objectId))
            {
                retPath = TextureData[objectId].Path;
            }

            return retPath;
        }
    }
}
