/*
 * Calls Die on every scriptable bullet in the current game state, then removes every bullet from
 * it, scriptable or not. The duration is unused.
 */
using System;

namespace Yuyuko.Actions
{
    public class KillBulletsAction : Action
    {
        public KillBulletsAction(Entity parent)
            : base(parent)
        {
        }

        public override void Logic(float duration)
        {
            foreach (Entity e in GameState.Current.BulletList)
            {
                if (e is ScriptableEntity)
                {
                    (e as ScriptableEntity).Die();
                }
            }

            // Dying and removal are separate passes, so every scriptable bullet has Die called
            // before any bullet is removed.
            foreach (Entity e in GameState.Current.BulletList)
            {
                GameState.Current.RemoveEntity(e);
            }
        }
    }
}
