using System;

namespace Yuyuko
{
    /// <summary>
    /// Maps a stage's Type to a game state; a null Type is treated the same as "default".
    /// </summary>
    public class StageStateFactory
    {
        public static IGameState GetStageState(Stage stage)
        {
            switch (stage.Type)
            {
                case "default":
                case null:
                    return new GameStageState(stage);
            }

            // Next, we ask the plugins if they know what to do with this script
            foreach (PluginStageResolver resolver in GameContext.Current.Library.StageResolvers)
            {
                // The first plugin that returns non-null wins; if none does, an exception is
                // thrown.
                IGameState ret = resolver.ResolveStageState(stage);
                if (ret != null)
                    return ret;
            }

            // If we haven't found anything, then we've failed.
            throw new Exception(String.Format("Stage type {0} not found", stage.Type));
        }      
    }
}
