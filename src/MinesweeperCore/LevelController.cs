using MinerCoreModul.engine;

namespace MinesweeperCore
{
    namespace engine
    {
        namespace Controllers
        {
            /// <summary>
            /// class level controller, represent level iteration json.
            /// </summary>
            public class LevelController
            {
                private BasicEngine engine;
                private int currentIteration;
                public int CurrentIteration
                {
                    get { return currentIteration; }
                }

                public int MaxIteration
                {
                    // Reads the "LevelIterations" entry directly, so this throws if the level data
                    // has no such key; check IsHasLevelIteration first.
                    get { return engine.LevelData["LevelIterations"]; }
                }

                /// <summary>
                /// Constructor 
                /// </summary>
                /// <param name="eng"></param>
                public LevelController(BasicEngine eng)
                {
                    engine = eng;
                }

                /// <summary>
                /// Start next level iteration
                /// </summary>
                public void StartNewIteration()
                {
                    // The counter starts at 0 after Clear, so the first call makes it 1;
                    // IsNoMoreLevelIteration compares against this value.
                    currentIteration++;
                    NotifyLevelIterationStarted();
                }

                /// <summary>
                /// Notify views about started iteration
                /// </summary>
                public void NotifyLevelIterationStarted()
                {
                    // Levels with a single iteration, or none configured, start rounds silently
                    // with no message.
                    if (IsHasLevelIteration())
                    {
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<LevelIterationStarted>(new LevelIterationStarted());
                    }
                }

                /// <summary>
                /// Service method: check if engine player has next iteration.
                /// </summary>
                /// <returns></returns>
                public bool IsHasLevelIteration()
                {
                    // True only when more than one iteration is configured; a value of 1 counts as
                    // no iterations.
                    return (engine.LevelData.ContainsKey(LevelDataParams.LEVELS_ITERATIONS) && engine.LevelData[LevelDataParams.LEVELS_ITERATIONS] > 1);
                }

                /// <summary>
                /// Service method: check if there are no more level iterations.
                /// </summary>
                /// <returns></returns>
                public bool IsNoMoreLevelIteration()
                {
                    // Also true when the key is missing, so a level without iterations is always
                    // treated as finished.
                    return (!engine.LevelData.ContainsKey(LevelDataParams.LEVELS_ITERATIONS) || (engine.LevelData[LevelDataParams.LEVELS_ITERATIONS] <= currentIteration));
                }

                /// <summary>
                /// Service method: clear all level's staticstic date.
                /// </summary>
                public void Clear()
                {
                    // Resets to 0, so the next StartNewIteration reports iteration 1.
                    currentIteration = 0;
                }

                /// <summary>
                ///  Destroy routine.
                /// </summary>
                public void Destroy()
                {
                    engine = null;
                }
            }
        }
    }

}
