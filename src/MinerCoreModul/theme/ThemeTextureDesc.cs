/*
 * Describes one theme texture; Id and Path start empty rather than null.
 */
namespace MinerCoreModul.theme
{
    public class ThemeTextureDesc
    {
        public string Id = string.Empty;
        public string Path = string.Empty;
        public bool IsNeedsPreload = false;

    }
}
