/*
 * Each run builds a new stage from the stored script, wraps it in a stage game state and starts
 * that as a nested state of the current game state.
 */
using System;
using Yuyuko.Script;

namespace Yuyuko.Actions
{
    class NestStageAction : Action
    {
        private StageScript _stageScript;

        public NestStageAction(Entity parent, StageScript stageScript)
            : base(parent)
        {
            _stageScript = stageScript;
        }

        public override void Logic(float duration)
        {
            IGameState state = StageStateFactory.GetStageState(_stageScript.GetStageFactory().GetStage());
            GameState.Current.StartNestedState(state);
        }
    }
}
