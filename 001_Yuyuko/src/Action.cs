/*
 * Base class for event actions: each holds the entity it belongs to, and its Logic does nothing
 * until a subclass overrides it.
 */
using System;

namespace Yuyuko
{
    public class Action
    {
        private Entity _parent;

        public Entity Parent
        {
            get
            {
                return _parent;
            }
        }

        public Action(Entity parent)
        {
            _parent = parent;
        }

        public virtual void Logic(float duration)
        {
        }
    }
}
