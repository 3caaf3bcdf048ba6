/*
 * Stops the current music with a fade length given at construction; the action is bound to the
 * context's root entity, not to a caller-supplied parent.
 */
using System;

namespace Yuyuko.Actions
{
    public class StopMusicAction : Action
    {
        private float _fade;

        public StopMusicAction(string music)
            : this(0)
        {
        }

        public StopMusicAction(float fade)
            : base(GameContext.Current.Root)
        {
            _fade = fade;
        }

        public override void Logic(float duration)
        {
            GameContext.Current.StopMusic(_fade);
        }
    }
}
