/*
 * Plays a sound that is fetched from SoundCache once, when the action is built, and replayed every
 * time Logic runs.
 */
using System;
using SdlDotNet.Audio;

namespace Yuyuko.Actions
{
    public class PlaySoundAction : Action
    {
        private Sound _sound;

        public PlaySoundAction(Entity parent, string sound) : base(parent)
        {
            _sound = SoundCache.GetSound(sound);
        }

        public override void Logic(float duration)
        {
            SoundCache.PlaySound(_sound);
        }
    }
}
