/*
 * Abstract hook that turns a built Stage into the game state that runs it.
 */
namespace Yuyuko
{
    public abstract class PluginStageResolver
    {
        public abstract IGameState ResolveStageState(Stage stage);
    }
}
