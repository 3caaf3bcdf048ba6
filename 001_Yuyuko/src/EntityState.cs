/*
 * Holds one named state of a scriptable entity: the behaviours and the drawable that belong to
 * that state.
 */
using System.Collections.Generic;

namespace Yuyuko
{
    public class EntityState
    {
        private List<Behaviour> _behaviours;
        /// <summary>
        /// Null until a drawable is set.
        /// </summary>
        private IDrawable _drawable;
        private string _name;

        public EntityState(string name)
        {
            _name = name;
            _behaviours = new List<Behaviour>();
        }

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Returns the list itself, so changes made through it or through AddBehaviour are seen by
        /// every holder of the state.
        /// </summary>
        public List<Behaviour> Behaviours
        {
            get 
            {
                return _behaviours;
            }
        }

        public IDrawable Drawable
        {
            get 
            { 
                return _drawable; 
            }
            set 
            { 
                _drawable = value; 
            }
        }
        
        public void AddBehaviour(Behaviour behaviour)
        {
            Behaviours.Add(behaviour);
        }

        public void SetDrawable(IDrawable drawable)
        {
            Drawable = drawable;
        }
    }
}
