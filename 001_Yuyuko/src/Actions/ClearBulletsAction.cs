/*
 * Asks the current game state to clear its bullets whenever this action's logic runs.
 */
using System;

namespace Yuyuko.Actions
{
    public class ClearBulletsAction: Action
    {
        public ClearBulletsAction(Entity parent)
            : base(parent)
        {
        }

        public override void Logic(float duration)
        {
            GameState.Current.ClearBullets();
        }
    }
}
