/*
 * Builds a fresh Stage from the stored stage script and turns it into a game state through
 * StageStateFactory. The current game state is then handed off to that new state.
 */
using System;
using Yuyuko.Script;

namespace Yuyuko.Actions
{
    class NewStageAction : Action
    {
        private StageScript _stageScript;
        public NewStageAction(Entity parent, StageScript stageScript)
            : base(parent)
        {
            this._stageScript = stageScript;
        }

        public override void Logic(float duration)
        {
            IGameState state = StageStateFactory.GetStageState(_stageScript.GetStageFactory().GetStage());
            GameState.Current.HandOffState(state);
        }
    }
}
