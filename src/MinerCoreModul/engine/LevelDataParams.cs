namespace MinerCoreModul.engine
{
    /// <summary>
    /// Contains keys related to all level parameters.
    /// </summary>
    public class LevelDataParams
    {
        /// <summary>
        /// Iteration count. Possible values: int.
        /// </summary>
        public const string LEVELS_ITERATIONS = "LevelIterations";

        /// <summary>
        /// Level time. Possible values: int.
        /// </summary>
        public const string LEVEL_TIME = "LevelTime";

        /// <summary>
        /// Board width. Possible values: int.
        /// </summary>
        public const string BOARD_WIDTH = "BoardWidth";

        /// <summary>
        /// Board height. Possible values: int.
        /// </summary>
        public const string BOARD_HEIGHT = "BoardHeight";

        /// <summary>
        /// Bombs count. Possible values: int.
        /// </summary>
        public const string BOMB_COUNT = "BombCount";

        /// <summary>
        /// Bomb density. Possible values: int percent.
        /// </summary>
        public const string BOMB_DENSITY = "BombDensity";

        /// <summary>
        /// Level shape id. Possible values: string.
        /// </summary>
        public const string LEVEL_SHAPE = "LevelShape";

        /// <summary>
        /// Uncover tiles target.
        /// </summary>
        public const string UNCOVER_TILES_TARGET = "UncoverTilesTarget";

        /// <summary>
        /// Restrict number of flags. Possible values: int.
        /// </summary>
        public const string RESTRICT_FLAGS = "RestrictFlags";

        /// <summary>
        /// Restrict number of lives. Possible values: int.
        /// </summary>
        public const string RESTRICT_LIVES = "RestrictLives";

        /// <summary>
        /// Restrict digging title. Only number of actions restricted.
        /// </summary>
        public const string RESTRICT_DIGS = "RestrictDigs";


        public const string RESTRICT_USE_TOOLS = "RestrictUseTools";

        /// <summary>
        /// Treasures count on level. Possible values: int count.
        /// </summary>
        public const string TREASURE_COUNT = "TreasureCount";

        /// <summary>
        /// Count of triggers, that exploding all bombs on the board. Possible values int count.
        /// </summary>
        public const string TRIGGER_BOMBS_COUNT = "TriggersBombsCount";

        /// <summary>
        /// Partially opens tiles on start dynamic tiles.
        /// </summary>
        public const string PARTIALLY_OPENING = "PartiallyOpening";
        
        /// <summary>
        ///  Partially opens board to place flags as needed.
        /// </summary>
        public const string PARTIALLY_OPENING_FOR_PLACE_FLAGS = "PartiallyOpeningForPlaceFlag";

        public const string PARTIALLY_OPENING_FOR_PLACE_NONTRIVIAL_FLAGS = "PartiallyOpeningForPlaceNontrivialFlag";

        public const string SCORE_CORRECT_MARK_MINE = "SCORE_CORRECT_MARK_MINE";

        public const string SCORE_INCORRECT_MARK_MINE_PENALTY = "SCORE_INCORRECT_MARK_MINE_PENALTY";

        public const string SCORE_WIN_BONUS = "SCORE_WIN_BONUS";

        public const string SCORE_TIMEBONUSMODIFICATOR1 = "SCORE_TIMEBONUSMODIFICATOR1";

        public const string SCORE_TIMEBONUSMODIFICATOR2 = "SCORE_TIMEBONUSMODIFICATOR2";

        public const string SCORE_TIMEBONUSMODIFICATOR3 = "SCORE_TIMEBONUSMODIFICATOR3";

        public const string SCORE_TIMEBONUSMODIFICATOR4 = "SCORE_TIMEBONUSMODIFICATOR4";

        public const string SCORE_KOEF_NONFLAGGED = "SCORE_KOEF_NONFLAGGED";

        public const string SCORE_KOEF_NONDOUBLE = "SCORE_KOEF_NONDOUBLE";
    }
}
