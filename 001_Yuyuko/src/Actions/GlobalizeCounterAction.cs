/*
 * Copies a named counter from the current game state into the context-wide counters on each tick.
 * The context entry is first created at zero, so it exists even when the state lacks that counter
 * or there is no current state.
 */
using System;

using SdlDotNet.Core;

namespace Yuyuko.Actions
{
    class GlobalizeCounterAction : Action
    {
        string _counter;

        public GlobalizeCounterAction(Entity parent, string counter) : base(parent)
        {
            _counter = counter;
        }

        /// <summary>
        /// Logic tick. This is where the action should be executed.
        /// </summary>
        public override void Logic(float duration)
        {
            if (!GameContext.Current.Counters.ContainsKey(_counter))
                GameContext.Current.Counters.Add(_counter, 0);

            IGameState gameState = GameState.Current;
            if (gameState != null)
            {
                if (gameState.Counters.ContainsKey(_counter))
                    GameContext.Current.Counters[_counter] = gameState.Counters[_counter];
            }
        }
    }
}
