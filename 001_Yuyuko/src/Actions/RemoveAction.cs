/*
 * Removes entities from the current game state, either by resolving a target entity when the
 * action runs or by tag; a set target takes priority, so the constructor used decides which.
 */
using System;

namespace Yuyuko.Actions
{
    public class RemoveAction : Action
    {
        private ITarget _target;

        private string _tag;

        public RemoveAction(Entity parent, ITarget target)
            : base(parent)
        {
            this._target = target;
        }

        public RemoveAction(Entity parent, string tag)
            : base(parent)
        {
            // The tag is trimmed and lower-cased once here, so " Boss " is passed on as "boss"; a
            // null tag stays null.
            _tag = tag == null ? null : tag.Trim().ToLower();
        }

        public override void Logic(float duration)
        {
            if (_target != null)
            {
                Entity target = _target.GetTarget();
                // A target that resolves to no entity is skipped, and nothing is removed.
                if (target != null)
                {
                    GameState.Current.RemoveEntity(target);
                }
            }
            else
            {
                GameState.Current.RemoveEntity(_tag);
            }
        }
    }
}
