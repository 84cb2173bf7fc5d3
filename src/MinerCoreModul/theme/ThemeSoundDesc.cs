/*
 * Settings for one theme sound: full volume, single instance, not looping and no preload by
 * default, with a null Path.
 */
namespace MinerCoreModul.theme
{
    public class ThemeSoundDesc
    {
        public string Id = "";
        public float Volume = 1.0f;
        public bool MultiInstance = false;
        public bool Looping = false;
        public string Path;
        public bool IsNeedsPreload = false;
    }
}
