/*
 * Kills scriptable entities in one of two ways: the single entity a target resolves to, or every
 * scriptable enemy and bullet in the current game state whose tag matches, compared
 * case-insensitively.
 */
using System;
using Yuyuko.Script;

namespace Yuyuko.Actions
{
    public class KillAction: Action
    {
        private ITarget _target;
        private string _tag;

        public KillAction(Entity parent, ITarget target)
            : base(parent)
        {
            _target = target;
        }

        public KillAction(Entity parent, string tag)
            : base(parent)
        {
            // The tag is trimmed and lowercased once here, while entity tags are only lowercased
            // when compared; for example, tag " Boss " matches an entity tagged "BOSS".
            _tag = tag == null ? null : tag.Trim().ToLower();
        }

        public override void Logic(float duration)
        {
            // A non-null target takes precedence, so the tag branch runs only for actions built
            // with the tag constructor.
            if (_target != null)
            {
                Entity target = _target.GetTarget();
                if (target is ScriptableEntity)
                    (target as ScriptableEntity).Die();
            }
            else
            {
                foreach (Entity entity in GameState.Current.EnemyList)
                {
                    if (entity is ScriptableEntity && entity.Tag != null &&
                        entity.Tag.ToLower() == _tag)
                        (entity as ScriptableEntity).Die();
                }

                foreach (Entity entity in GameState.Current.BulletList)
                {
                    if (entity is ScriptableEntity && entity.Tag != null &&
                        entity.Tag.ToLower() == _tag)
                        (entity as ScriptableEntity).Die();
                }
            }
        }
    }
}
