/*
 * Catalogue of string names for theme graphics, animations and sounds. They are held as fields of
 * one class with no methods. Most are const, so the compiler copies each value into every place
 * that uses it. The few declared static are ordinary fields read at run time; they can be
 * reassigned and cannot serve as switch case labels. A lookup only ever sees the value, never the
 * constant's name. Several sound constants drop the SOUND_ prefix in their value while others keep
 * it, and values mix lowercase and uppercase. String keys compare case-sensitively under a default
 * Dictionary comparer, so every value must be matched exactly as written.
 */
using Arkadium.Core;
using Common;

namespace MinerCoreModul.theme
{
    public class MinerThemes
    {
        /// <summary>
        /// Static rather than const, like GOLD_TILE_COVER and the treasure and adventure names
        /// below, so its value is read when used and not fixed at compile time.
        /// </summary>
        public static string DC_BACKGROUND = "dc_background";

        /// <summary>
        /// Animation keys: the const ones use lowercase snake case, while GOLD_TILE_COVER among
        /// them keeps an uppercase value.
        /// </summary>
        public const string ANIMATION_TILE_FADEIN = "animation_tile_fadein";
        public const string ANIMATION_TILE_APPEAR = "animation_tile_appear";
        public static string GOLD_TILE_COVER = "GOLD_TILE_COVER";
        public static string ANIMATION_WIN_TREASURE = "animation_win_treasure";
        public static string ANIMATION_LOSE_TREASURE = "animation_lose_treasure";
        /// <summary>
        /// The value is written in a different casing style from its neighbours and shares no text
        /// with the constant's name; only that exact text counts in a lookup.
        /// </summary>
        public static string ADVENTURE_WIN_ANIMAITON = "AdventureWinAnimation";
        public const string ANIMATION_LOSE_GAME = "animation_lose_game";
        public const string ANIMATION_WIN_GAME = "animation_win_game";
        public const string ANIMATION_WIN_SHORT_GAME = "animation_win_short_game";
        public const string INPUTCONTROL_TILE_MARK = "control_tile_mark";
        public const string SWIPE_FLAG_ICON = "swipe_flag_icon";
        public const string SWIPE_QUESTION_ICON = "swipe_question_icon";

        /// <summary>
        /// TILE_STATES and TILE_STATES_ADVENTURE are separate keys; nothing here derives one from
        /// the other.
        /// </summary>
        public const string TILE_BACK = "tile_back";
        public const string TILE_STATES = "tile_states";
        public const string TILES_ANIMATIONS = "tile_actions_anim";
        public const string TILE_STATES_ADVENTURE = "tile_states_adventure";

        /// <summary>
        /// GAMEOVER_BACKGROUND keeps an uppercase value, while the two keys before it are
        /// lowercase.
        /// </summary>
        public const string BACKGROUND = "background";
        public const string BACK_LINE = "back_line";
        public const string GAMEOVER_BACKGROUND = "GAMEOVER_BACKGROUND";

        /// <summary>
        /// Three distinct keys: the uppercase BOMB_EXPLODE and two lowercase ones that share the
        /// bomb_explode_main stem, so neither lowercase key matches the uppercase one.
        /// </summary>
        public const string BOMB_EXPLODE = "BOMB_EXPLODE";
        public const string BOMB_EXPLODE_MAIN = "bomb_explode_main";
        public const string BOMB_EXPLODE_MAIN_SMOKE = "bomb_explode_main_smoke";

        /// <summary>
        /// Keys for the end-of-game messages, one for each way a game here can end: lose, win, no
        /// digs, no lives or time out.
        /// </summary>
        public const string MINE_FADE_IN = "mine_fade_in";
        public const string GAME_LOSE_TITLE = "game_lose_title";
        public const string GAME_WIN_TITLE = "game_win_title";
        public const string NO_DIGS_LEFT = "no_digs_left";
        public const string NO_LIVES_LEFT = "no_lives_left";
        public const string TIME_IS_OVER = "time_is_over";

        /// <summary>
        /// The WIN_TILE_OPEN and TILE_TOP_OPEN groups each hold one key per covered, flagged or
        /// question tile, listed in the same order.
        /// </summary>
        public const string WIN_TILE_OPEN_COVERED = "win_tile_open_covered";
        public const string WIN_TILE_OPEN_FLAGGED = "win_tile_open_flagged";
        public const string WIN_TILE_OPEN_QUESTION = "win_tile_open_question";

        public const string TILE_TOP_OPEN_COVERED = "tile_top_open_covered";
        public const string TILE_TOP_OPEN_FLAGGED = "tile_top_open_flagged";
        public const string TILE_TOP_OPEN_QUESTION = "tile_top_open_question";

        /// <summary>
        /// The pushed switch button has its own key, separate from the plain back key.
        /// </summary>
        public const string SWITCH_BUTTON_BACK = "switch_button_back";
        public const string SWITCH_BUTTON_BACK_PUSHED = "switch_button_back_pushed";
        public const string WIN_SPARKS = "win_sparks";
        public const string TIMER_ICON = "TIMER_ICON";
        public const string MINE_ICON = "MINE_ICON";

        /// <summary>
        /// Separate hint keys for mouse and touch input; the text in both values is the same as the
        /// constant's name.
        /// </summary>
        public const string HINT_ROTATE_SHIP_BY_MOUSE = "HINT_ROTATE_SHIP_BY_MOUSE";
        public const string HINT_ROTATE_SHIP_BY_TOUCH = "HINT_ROTATE_SHIP_BY_TOUCH";
        public const string CLASSIC_TUTORIAL_CHAOUSMINE = "classic_tutorial_chaousmine";

        // Sounds

        public const string SOUND_TILE_PRESS = "TILE_PRESS";

        /// <summary>
        /// Most sound values drop the SOUND_ prefix of their constant names, so SOUND_BUTTON_CLICK
        /// is looked up as BUTTON_CLICK.
        /// </summary>
        public const string SOUND_BUTTON_CLICK = "BUTTON_CLICK";
        public const string SOUND_VOLUME_SLIDER_CHANGED = "VOLUME_SLIDER_CHANGED";
        public const string SOUND_APPBAR_IN = "APPBAR_IN";
        public const string SOUND_APPBAR_OUT = "APPBAR_OUT";

        public const string SOUND_TILES_APPEARING = "TILES_APPEARING";

        public const string SOUND_TILE_CLICK = "TILE_CLICK";
        public const string SOUND_TILE_DISCOVERED = "TILE_DISCOVERED";
        public const string SOUND_TILES_DISCOVERED_AROUND = "TILES_DISCOVERED_AROUND";
        public const string SOUND_TILES_DISCOVERED_AROUND_WRONG = "TILES_DISCOVERED_AROUND_WRONG";
        public const string SOUND_MANY_TILES_DISCOVERED = "MANY_TILES_DISCOVERED";
        public const string SOUND_PLACE_FLAG = "PLACE_FLAG";
        public const string SOUND_PLACE_SIGN = "PLACE_SIGN";
        public const string SOUND_REMOVE_FLAG = "REMOVE_FLAG";
        public const string SOUND_REMOVE_SIGN = "REMOVE_SIGN";
        public const string SOUND_ROW_APPEAR = "ROW_APPEAR";

        public const string SOUND_LOSE_TAP_MINE = "LOSE_TAP_MINE";
        public const string SOUND_LOSE_MINE_EXPLOSION = "LOSE_MINE_EXPLOSION";
        public const string SOUND_LOSE_CORRECT_FLAG = "LOSE_CORRECT_FLAG";
        /// <summary>
        /// Unlike SOUND_LOSE_CORRECT_FLAG, this value keeps the SOUND_ prefix, so the two are
        /// separate keys.
        /// </summary>
        public const string SOUND_LOSE_CORRECT_FLAG_PREFIX = "SOUND_LOSE_CORRECT_FLAG_PREFIX";
        public const string SOUND_LOSE_TRANSITION_TO_GAMEOVER = "LOSE_TRANSITION_TO_GAMEOVER";
        public const string SOUND_LADYBUG_GOOUT = "SOUND_LADYBUG_GOOUT";

        public const string SOUND_WIN_OPEN_LAST_TILE = "WIN_OPEN_LAST_TILE";
        /// <summary>
        /// This win sound keeps the SOUND_ prefix in its value, while the other win sounds around
        /// it do not.
        /// </summary>
        public const string SOUND_WIN_CORRECT_FLAG = "SOUND_WIN_CORRECT_FLAG";
        public const string SOUND_WIN_SPARKLE = "WIN_SPARKLE";
        /// <summary>
        /// A key of its own, not a variant that the code here derives from WIN_SPARKLE.
        /// </summary>
        public const string SOUND_WIN_SPARKLE2 = "WIN_SPARKLE2";
        public const string SOUND_WIN_TRANSITION_TO_GAMEOVER = "WIN_TRANSITION_TO_GAMEOVER";

        public const string SOUND_TUTORIAL_APPEAR = "SOUND_TUTORIAL_APPEAR";
        public const string SOUND_TIMER_WARRING = "TIMER_WARRING";
        public const string SOUND_NOT_AVAILABLE_ACTION = "NOT_AVAILABLE_ACTION";

        // fireworks
        public const string SOUND_FIREWORKS_BANG1 = "SOUND_FIREWORKS_BANG1";
        /// <summary>
        /// Bangs are numbered 1 to 4 and whooshes 1 to 3. Each value equals its constant's name.
        /// </summary>
        public const string SOUND_FIREWORKS_BANG2 = "SOUND_FIREWORKS_BANG2";
        public const string SOUND_FIREWORKS_BANG3 = "SOUND_FIREWORKS_BANG3";
        public const string SOUND_FIREWORKS_BANG4 = "SOUND_FIREWORKS_BANG4";
        public const string SOUND_FIREWORKS_WHOOSH1 = "SOUND_FIREWORKS_WHOOSH1";
        public const string SOUND_FIREWORKS_WHOOSH2 = "SOUND_FIREWORKS_WHOOSH2";
        public const string SOUND_FIREWORKS_WHOOSH3 = "SOUND_FIREWORKS_WHOOSH3";

        //Classic Mine sounds
        public const string CLICK_TILE = "CLICK_TILE";
        /// <summary>
        /// From here on, names carry no SOUND_ prefix and each value equals its name. CLICK_TILE is
        /// therefore a different key from SOUND_TILE_CLICK, whose value is TILE_CLICK.
        /// </summary>
        public const string AMBIENT_SOUNDS = "AMBIENT_SOUNDS";
        /// <summary>
        /// Digging, earth-falling and pickaxe sounds come in variants numbered 0 to 2, and each
        /// variant is a separate key.
        /// </summary>
        public const string DIGGING_0 = "DIGGING_0";
        public const string DIGGING_1 = "DIGGING_1";
        public const string DIGGING_2 = "DIGGING_2";
        public const string USE_DYNAMITE = "USE_DYNAMITE";
        public const string USE_CRYSTALBALL = "USE_CRYSTALBALL";
        public const string EARTH_FALLING_0 = "EARTH_FALLING_0";
        public const string EARTH_FALLING_1 = "EARTH_FALLING_1";
        public const string EARTH_FALLING_2 = "EARTH_FALLING_2";
        public const string TRAP_LAVA = "TRAP_LAVA";
        public const string HERO_EXITS = "HERO_EXITS";
        public const string HERO_STEPS = "HERO_STEPS";
        public const string LOSE = "LOSE";
        public const string MONSTER_BAT = "MONSTER_BAT";
        public const string MONSTER_MUMMY = "MONSTER_MUMMY";
        public const string MONSTER_SKELETON = "MONSTER_SKELETON";
        public const string MONSTER_SNAKE = "MONSTER_SNAKE";
        public const string OPENING_DOOR = "OPENING_DOOR";
        public const string PICKUP_CLOVER = "PICKUP_CLOVER";
        /// <summary>
        /// PICKUP_CRISTAL_BALL and USE_CRYSTALBALL are spelled differently, so each must be matched
        /// exactly as it stands.
        /// </summary>
        public const string PICKUP_CRISTAL_BALL = "PICKUP_CRISTAL_BALL";
        public const string PICKUP_DYNAMITE = "PICKUP_DYNAMITE";
        public const string PICKUP_GOLD = "PICKUP_GOLD";
        /// <summary>
        /// PICKUP_GOLD_1 is a key of its own, not derived from PICKUP_GOLD.
        /// </summary>
        public const string PICKUP_GOLD_1 = "PICKUP_GOLD_1";
        public const string PICKUP_HEART = "PICKUP_HEART";
        public const string PICKUP_KEY = "PICKUP_KEY";
        public const string PICKUP_MACHETE = "PICKUP_MACHETE";
        public const string PICKUP_PICKAXE = "PICKUP_PICKAXE";
        public const string PICKUP_SHIELD = "PICKUP_SHIELD";
        public const string UNAVAILABLE_MOVE = "UNAVAILABLE_MOVE";
        public const string UNAVAILABLE_MOVE_CHAR = "UNAVAILABLE_MOVE_CHAR";
        public const string USING_PICKAXE_0 = "USING_PICKAXE_0";
        public const string USING_PICKAXE_1 = "USING_PICKAXE_1";
        public const string USING_PICKAXE_2 = "USING_PICKAXE_2";
        public const string USE_SHIELD = "USE_SHIELD";
        public const string USE_ARROW = "USE_ARROW";
        public const string USE_MACHETE = "USE_MACHETE";
        public const string WIN_MELODY = "WIN_MELODY";
        public const string CHORDING = "CHORDING";

        public const string ACTION_AREA_PICKAXE = "ACTION_AREA_PICKAXE";
        public const string ACTION_AREA_DYNAMITE = "ACTION_AREA_DYNAMITE";
        public const string ACTION_AREA_CRYSTALBALL = "ACTION_AREA_CRYSTALBALL";
        /// <summary>
        /// UI_BUTTON_CLICK is a different key from SOUND_BUTTON_CLICK, whose value is BUTTON_CLICK.
        /// </summary>
        public const string UI_BUTTON_CLICK = "UI_BUTTON_CLICK";
        public const string DUST_SOUND = "DUST_SOUND";
    }
}
