/*
 * Sets a named counter to a fixed value each time the action runs. It overwrites a counter that
 * already exists in the global context, otherwise writes into the current game state's counters,
 * and adds the counter to the global context only when no game state is active.
 */
using System;
using Yuyuko.Script;

namespace Yuyuko.Actions
{
    public class AssignCounterAction: Action
    {
        private string _counter;
        private float _value;

        public AssignCounterAction(Entity parent, string counter, float value)
            : base(parent)
        {
            _counter = counter;
            _value = value;
        }

        public override void Logic(float duration)
        {
            if (GameContext.Current.Counters.ContainsKey(_counter))
                GameContext.Current.Counters[_counter] = _value;
            else
            {
                IGameState state = GameState.Current;
                if (state != null)
                {
                    // Checking the key first lets repeated runs replace the state counter instead
                    // of hitting a duplicate-key failure on Add.
                    if (state.Counters.ContainsKey(_counter))
                        state.Counters[_counter] = _value;
                    else
                        state.Counters.Add(_counter, _value);
                }
                else
                {
                    GameContext.Current.Counters.Add(_counter, _value);
                }
            }
        }
    }
}
