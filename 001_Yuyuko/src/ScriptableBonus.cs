/*
 * Bonus entity that fires its collect event and asks the game state to remove it when a player
 * entity touches it.
 */
namespace Yuyuko
{
    class ScriptableBonus : ScriptableEntity
    {
        public ScriptableBonus(Entity parent, Vector position)
            : base(parent, position)
        {
        }

        public override void Logic(float duration, float time)
        {
            base.Logic(duration, time);
        }

        /// <summary>
        /// Collisions with anything other than a PlayerEntity are ignored, and the bonus stays in
        /// play.
        /// </summary>
        public override void Collide(Entity other, float duration)
        {
            if (other is PlayerEntity)
            {
                FireEvent("collect", duration, GameState.Current.Time);
                GameState.Current.RemoveEntity(this);
            }
        }
    }
}
