using System;

using SdlDotNet.Core;

namespace Yuyuko.Actions
{
    /// <summary>
    /// Action to change the current state of the parent ScriptableEntity.
    /// </summary>
    public class ChangeStateAction : Action
    {
        private string _state;
        private ITarget _target;
        private string _tag;

        /// <summary>
        /// Create the ChangeStateAction.
        /// </summary>
        /// <param name="parent">Entity to change the state on, or <see cref="_target"/>.</param>
        /// <param name="state">State to change to.</param>
        /// <param name="target">Optional parent entity to change the state of.</param>
        public ChangeStateAction(Entity parent, string state, ITarget target)
            : base(parent)
        {
            _state = state;
            _target = target;
        }

        /// <summary>
        /// With a tag, the change applies to every scriptable enemy and bullet; the tag value
        /// itself is not matched.
        /// </summary>
        public ChangeStateAction(Entity parent, string state, String tag) 
            : base(parent)
        {
            _state = state;
            _tag = tag;
        }

        /// <summary>
        /// Create the ChangeStateAction that targets the parent.
        /// </summary>
        /// <param name="parent">Entity to change the state on.</param>
        /// <param name="state">State to change to.</param>
        public ChangeStateAction(Entity parent, string state) : base(parent)
        {
            _state = state;
            _target = null;
        }

        /// <summary>
        /// Logic tick. Action gets performed in this method.
        /// </summary>
        public override void Logic(float duration)
        {
            // No tag: targets the given target's entity, or the parent when none was given.
            if (_tag == null)
            {
                // Entities that are not ScriptableEntity are ignored.
                Entity e = _target == null ? Parent : _target.GetTarget();

                if (e is ScriptableEntity)
                {
                    ((ScriptableEntity)e).SelectState(_state);
                }
            }
            else
            {
                // Modifying these lists inside SelectState while they are enumerated throws.
                foreach (Entity e in GameState.Current.EnemyList)
                {
                    if (e is ScriptableEntity)
                        ((ScriptableEntity)e).SelectState(_state);
                }

                foreach (Entity e in GameState.Current.BulletList)
                {
                    if (e is ScriptableEntity)
                        ((ScriptableEntity)e).SelectState(_state);
                }
            }
        }
    }
}
