/*
 * Assigns a boolean to a named flag when the action runs.
 */
using System;

namespace Yuyuko.Actions
{
    class AssignFlagAction : Action
    {
        private string _flag;
        private bool _value;

        public AssignFlagAction(Entity parent, string flag, bool value) : base(parent)
        {
            _flag = flag;
            _value = value;
        }

        /// <summary>
        /// A flag that already exists in the context's flags is updated there. Otherwise it goes
        /// into the current game state's flags, where it is updated or added. When no game state is
        /// current, it is added to the context's flags.
        /// </summary>
        public override void Logic(float duration)
        {
            if(GameContext.Current.Flags.ContainsKey(_flag))
            {
                GameContext.Current.Flags[_flag] = _value;
                return;
            }

            IGameState state = GameState.Current;
            if(state != null)
            {
                if(state.Flags.ContainsKey(_flag))
                {
                    state.Flags[_flag] = _value;
                }
                else
                {
                    state.Flags.Add(_flag, _value);
                }
            }
            else
            {
                GameContext.Current.Flags.Add(_flag, _value);
            }
        }
    }
}
