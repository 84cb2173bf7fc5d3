using System.Collections.Generic;
using Windows.Foundation;
namespace MinerCoreModul.engine.tile
{
    public delegate void OnRemove(ITile tile);
    public delegate void OnOpenTilesAround(ITile tile);
    public delegate void OnMarkTile(ITile tile, TileStates NewState);
    public delegate void OnSelect(ITile tile);


    /// <summary>
    /// SkipAnimationAndSound lets a state be set silently, for example when restoring a board.
    /// </summary>
    public enum ChangeStateEffectParams
    {
        Default = 0,
        SkipAnimationAndSound = 1
    }

    //This is an unit enum (only can be a one type for state), which can be extended by adding some states with next numbers
    public enum TileStates 
    {
        /// <summary>
        /// Values are stored numerically, so new states must take the next free numbers and
        /// existing ones must keep their values.
        /// </summary>
        hidden = 0,
        discovered = 1,
        flagged = 2,
        questionable = 3,
        none = 4,
        wrongFlagged = 5,
        empty = 6
    }

    // This is an array enum (as example: can be used tutorialTap and/or mouseMoveDirections) which doesn't has to be extended by states with next numbers
    public enum TileStatesAdditional
    {
        /// <summary>
        /// Holds one extra marker per tile for tutorial or keyboard highlighting, independent of
        /// State.
        /// </summary>
        none = 0,
        tutorialTap = 1,
        tutorialAdventureTap = 2,
        tutorialSwipe = 3,
        tutorialAdventureSwipe = 4,
        tutorialMouseLeft = 5,
        tutorialMouseRight = 6,
        tutorialAdventureMouseLeft = 7,
        tutorialAdventureMouseRight = 8,
        tutorialSlideFingers = 9,
        tutorialArrow = 10,
        tutorialAdventureArrow = 11,
        keyboardActiveTile = 12,
        tutorialMineImage = 13,
        tutorialLadybagImage = 14,
        tutorialQuestionAnim = 15,
        tutorialAdventureMouseLeftDown = 16
    }

    public enum MarkTileParam
    {
        /// <summary>
        /// EmulateSwipping makes a mark behave as if made by a swipe gesture.
        /// </summary>
        Default = 0,
        EmulateSwipping = 1
    }

    public delegate void OnChangeState(ChangeStateEventArgs args);

    public interface ITile
    {
        event OnChangeState OnChangeStateEvent; 
        event OnRemove OnRemoveEvent;
        event OnSelect OnSelectEvent;
        event OnSelect OnPreSelectEvent;
        event OnOpenTilesAround OnOpenTilesAround;
        event OnMarkTile OnMarkTileEvent; 


        TileStates State { get; set; }
        TileStatesAdditional StateAdditional { get; set; }
        List<Point> NeighborTiles { get; set; }
        /// <summary>
        /// Number of neighboring bombs, the digit shown on an opened tile.
        /// </summary>
        short BombsAroundCount { get; set; }
        int IndexI { get; set; }
        int IndexJ { get; set; }
        Point GridPosition { get; }
        bool IsBobm { get; set; }
        /// <summary>
        /// Indices choose a visual variant, bounded by the theme's HiddenStatesCount and
        /// BombStatesCount.
        /// </summary>
        int RandomHiddenStateIndex { get; set; }
        int RandomBombStateIndex { get; set; }

        //this is a supporting information for unit tests
        float TextureRotation { get; set; }

        bool IsSpecialTile();

        void ForceRefreshState();

        void Select();

        void InstantSelect();

        void MakeMarkByState(TileStates newState, MarkTileParam markParam);

        void ClearTilesAround();

        void remove();

        /// <summary>
        /// isAutoUpdate marks a change made by the engine rather than by the player.
        /// </summary>
        void SetState(TileStates state, ChangeStateEffectParams effectParam = ChangeStateEffectParams.Default, bool isAutoUpdate = false);

        /// <summary>
        /// Serialize and Deserialize must round-trip the tile for save games.
        /// </summary>
        string Serialize();

        void Deserialize(string data);

        void destroy();
    }
}
