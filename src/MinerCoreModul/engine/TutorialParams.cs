/*
 * Holds the tutorial state flags and the tiles the tutorial expects the player to act on; Clear
 * puts every setting back to its default.
 */
using Windows.Foundation;
using MinerCoreModul.engine.tile;
using System.Collections.Generic;

namespace MinerCoreModul.engine
{
    public class TutorialParams
    {
        public bool LockedByTutorial { get; set; }

        public bool ManipulationDisabled { get; set; }

        public bool InTutorialMode { get; set; }

        private List<ITile> expectActionTile;


        public List<ITile> ExpectedActionTile
        {
            // The list is created lazily, so the getter never returns null, even after null has
            // been assigned.
            get { return this.expectActionTile ?? (this.expectActionTile = new List<ITile>()); }

            set
            {
                this.expectActionTile = value;
            }
        }

        public bool IsLevelGenByTutorial { get; set; }
        //восстановить размеры доски после завершения уровня
        public bool IsRestoreSizeOnGameEnd { get; set; }

        public void Clear()
        {
            LockedByTutorial = false;
            ManipulationDisabled = false;
            InTutorialMode = false;
            // Empties the existing list in place, so any code holding a reference to that list
            // sees it cleared.
            ExpectedActionTile.Clear();
            IsLevelGenByTutorial = false;
            IsRestoreSizeOnGameEnd = false;
        }
    }
}
