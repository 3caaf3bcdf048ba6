/*
 * Copies a flag from the current game state into the global context. The flag is first created in
 * the context as false, so it exists there even when no state, or no such state flag, is present.
 */
using System;

namespace Yuyuko.Actions
{
    class GlobalizeFlagAction: Action
    {
        private string _flag;

        public GlobalizeFlagAction(Entity parent, string flag): base(parent)
        {
            _flag = flag;
        }

        public override void Logic(float duration)
        {
            if (!GameContext.Current.Flags.ContainsKey(_flag))
                GameContext.Current.Flags.Add(_flag, false);

            IGameState state = GameState.Current;
            if (state != null && state.Flags.ContainsKey(_flag))
                GameContext.Current.Flags[_flag] = state.Flags[_flag];
        }
    }
}
