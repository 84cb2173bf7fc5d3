/*
 * Plain data record for one animated theme object. It keeps the texture, atlas and timeline ids
 * with its sprite-sheet frame geometry, centre offset, scale and speed, and has no logic.
 */
using System.Collections.Generic;

namespace MinerCoreModul.theme
{
    public class AnimationObjectDesc
    {
        public string Id = string.Empty;
        public string TextureId = string.Empty;
        public string AtlasId = string.Empty;
        public string TimelineId = string.Empty;

        public int SheetFrameWidth { get; set; }
        public int SheetFrameHeight { get; set; }
        public int CenterOffsetX { get; set; }
        public int CenterOffsetY { get; set; }
        public float Scale { get; set; }
        public float Speed { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null, so callers can add sheets without a null
        /// check.
        /// </summary>
        public List<MinerSpriteSheetAnimation> SheetList = new List<MinerSpriteSheetAnimation>();
    }
}
