/*
 * Payload-free message LevelController sends when an iteration starts.
 */
namespace MinerCoreModul.engine
{
    public class LevelIterationStarted
    {
    }
}
