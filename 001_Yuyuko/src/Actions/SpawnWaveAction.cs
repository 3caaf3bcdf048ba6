/*
 * Turns a wave spawn into an enemy: each Logic call registers an invisible, invincible enemy at
 * the target's current position, carrying the SpawnWaveBehaviour built in the constructor. The
 * carrier itself does the spawning.
 */
using System;

using Yuyuko.Behaviours;
using Yuyuko.Script;

namespace Yuyuko.Actions
{
    /// <summary>
    /// Spawns num enemies with a period time between them
    /// moving the direction specified and having the attached behaviour
    /// </summary>
    public class SpawnWaveAction : Action
    {
        /// <summary>
        /// One static drawable shared by the wave carriers from every SpawnWaveAction.
        /// </summary>
        static IDrawable _empty = new SimpleRectangle(1, 1, 1, 1, 1, 0);

        private Behaviour _behaviour;
        private ITarget _position;

        public SpawnWaveAction(Entity parent, string enemy, IGenerator count, IGenerator gap, VectorScript offset, IGenerator xJitter, IGenerator yJitter, ActionFactory behaviour, ITarget position, string tag)
            : base(parent)
        {
            // Built once, so every carrier spawned by repeated Logic calls gets this same
            // behaviour instance.
            _behaviour = new SpawnWaveBehaviour(parent, enemy, count, gap, offset, xJitter, yJitter, behaviour, position, tag);
            _position = position;
        }

        public override void Logic(float duration)
        {
            // The position is read at spawn time, so a moving target shifts later waves.
            ScriptableEnemy waveEnemy = new ScriptableEnemy(Parent, _position.GetTargetPosition());
            waveEnemy.SetCollidable(new CollidableSphere(0, waveEnemy));
            waveEnemy.SetDrawable(_empty);
            waveEnemy.AddBehaviour(_behaviour);
            waveEnemy.Invincible = true;
            GameState.Current.RegisterEnemy(waveEnemy);
        }
    }
}
