/*
 * Spawns a wave of named enemies spread over time. Each tick adds the frame duration to a timer.
 * Once the timer passes the gap and fewer than count enemies exist, one enemy is created at the
 * target position plus a running offset and random jitter. It is tagged, given the optional
 * behaviour and registered with the game state. Reset clears the timer, the spawn count and the
 * offset so the wave can run again.
 */
using Yuyuko.Script;

namespace Yuyuko.Behaviours
{
    public class SpawnWaveBehaviour : Behaviour
    {
        private string _enemy;
        private ITarget _target;
        private IGenerator _count;
        private IGenerator _gap;
        private VectorScript _offset;

        private IGenerator _xJitter;
        private IGenerator _yJitter;

        private ActionFactory _behaviour;
        private string _tag;

        private float _elapsed;
        private int _spawned;

        /// <summary>
        /// Running offset added to the target position. It starts empty and grows by one offset
        /// vector after each spawn.
        /// </summary>
        private Vector _position;

        public SpawnWaveBehaviour(Entity parent, string enemy, IGenerator count, IGenerator gap,
            VectorScript offset,
            IGenerator xJitter, IGenerator yJitter,
            ActionFactory behaviour,
            ITarget position,
            string tag)
            : base(parent)
        {
            this._enemy = enemy;
            this._count = count;
            this._offset = offset;
            this._gap = gap;
            this._xJitter = xJitter;
            this._yJitter = yJitter;
            this._behaviour = behaviour;
            this._target = position;
            this._tag = tag;

            this._spawned = 0;
            this._elapsed = 0;
            this._position = Vector.Empty;
        }

        public override void Logic(float duration, float time)
        {
            this._elapsed += duration;

            float gap = this._gap.GetNumber();
            float count = this._count.GetNumber();

            // Gap and count are drawn again on every tick, so generators that vary change the
            // limits mid-wave. The strict greater-than means an elapsed time exactly equal to the
            // gap waits one more tick.
            if ((this._spawned < count) && (this._elapsed > gap))
            {
                float xJitter = this._xJitter.GetNumber();
                float yJitter = this._yJitter.GetNumber();

                Vector jitterVector = Vector.CreateCartesian(
                    GameContext.GetRandomFloat(xJitter) - (xJitter / 2),
                    GameContext.GetRandomFloat(yJitter) - (yJitter / 2)
                );

                Vector pos = _position + _target.GetTargetPosition() + jitterVector;

                Entity spawned = GameContext.Current.Library.Enemies[_enemy].GetFactory().CreateEntity(this.Parent, pos);
                if (this._tag != null)
                    spawned.Tag = this._tag;
                if (this._behaviour != null)
                    spawned.AddBehaviour(this._behaviour.GetBehaviour(spawned));
                GameState.Current.RegisterEnemy(spawned);
                
                // Subtracting the gap instead of zeroing keeps leftover time: elapsed 0.7 with gap
                // 0.5 leaves 0.2 toward the next spawn. At most one enemy spawns per tick.
                this._elapsed -= gap;
                // The offset accumulates, so the third enemy sits two offset vectors away from
                // where the first one did.
                this._position += this._offset.GetVector();
                this._spawned++;
            }
        }

        public override void Reset()
        {
            this._elapsed = 0;
            this._spawned = 0;
            this._position = Vector.Empty;
        }
    }
}
