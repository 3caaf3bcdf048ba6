/*
 * Jumps the running stage to a tagged point each time the action runs; if the current game state
 * is not a GameStageState, the call does nothing.
 */
using System;

using SdlDotNet.Input;

namespace Yuyuko.Actions
{
    class GotoAction : Action 
    {
        #region Action

        private string _tag;

        public GotoAction(Entity parent, string tag)
            : base(parent)
        {
            _tag = tag;
        }

        public override void Logic(float duration)
        {
            GameStageState state = GameState.Current as GameStageState;
            if (state == null)
            {
                return;
            }
            state.GameStage.Goto(_tag);
        }

        #endregion
    }
}
