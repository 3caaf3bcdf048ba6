/*
 * Fires repeating volleys of bullets. Each cycle of spreadPeriod seconds fires shotCount bullets
 * timePeriod apart; the first is aimed from the parent toward the target, and each later one is
 * turned by a further anglePeriod. Logic spends the tick's duration across the cycle and wraps
 * into the next cycle at its end, so one long tick can fire several shots or volleys. Each bullet
 * starts at the source position, which is the parent by default, and is then advanced by the time
 * since it fell due.
 */
using SdlDotNet.Audio;
using SdlDotNet.Core;

namespace Yuyuko.Behaviours
{
    /// <summary>
    /// Spreading volley pattern.
    /// </summary>
    public class FireSpreadBehaviour : Behaviour
    {
        private float _timePeriod;
        private int _shotCount;
        private float _anglePeriod;
        private ITarget _target;
        private float _spreadPeriod;
        private float _time;
        private float _currentFireAngle;
        private int _currentShotsFired;
        private float _speed;
        private Sound _sound;
        private Sound _spreadSound;
        private string _tag;
        private ITarget _source;

        private BulletFactory _bulletFactory;

        public FireSpreadBehaviour(Entity parent, float timePeriod, int shotCount, float anglePeriod, ITarget target, float spreadPeriod, float speed, BulletFactory bulletFactory, string sound, string spreadSound, string tag)
            : this(parent, timePeriod, shotCount, anglePeriod, target, spreadPeriod, speed, bulletFactory, new EntityTarget(parent), sound, spreadSound, tag)
        {
        }

        public FireSpreadBehaviour(Entity parent, float timePeriod, int shotCount, float anglePeriod, ITarget target, float spreadPeriod, float speed, BulletFactory bulletFactory, ITarget source, string sound, string spreadSound, string tag)
            : base(parent)
        {
            _timePeriod = timePeriod;
            _shotCount = shotCount;
            _anglePeriod = anglePeriod;
            _target = target;
            _spreadPeriod = spreadPeriod;
            _time = 0;
            _currentShotsFired = 0;
            _speed = speed;
            _bulletFactory = bulletFactory;
            _source = source;
            _sound = SoundCache.GetSound(sound);
            _spreadSound = SoundCache.GetSound(spreadSound);
            _tag = tag;
        }

        /// <summary>
        /// Logic tick. Calculate if bullets need to be spawned.
        /// </summary>
        /// <param name="time"></param>
        public override void Logic(float duration, float time)
        {
            // This flag is local to the call, so the main sound plays once per tick that fires,
            // however many shots that tick fires.
            bool firstShot = false;
            while (duration > 0)
            {
                // The aim is taken only while no shot of the volley has fired, which fixes the
                // starting direction for the whole volley.
                if (_currentShotsFired == 0)
                    _currentFireAngle = _target.GetTargetDirection(Parent.Position).Angle;

                // This is the due time of the next shot within the cycle; e.g. with timePeriod 0.1
                // and two shots already fired, it is 0.2.
                float fireTime = _currentShotsFired * _timePeriod;

                while (_currentShotsFired < _shotCount && duration > 0f)
                {
                    if (fireTime < _time + duration)
                    {
                        // t is how late the shot is at the tick's end; e.g. _time 0.15, duration
                        // 0.1 and fireTime 0.2 give t 0.05. The bullet is later moved on by t, as
                        // if it had spawned on time.
                        float t = (_time + duration) - fireTime;
                        Vector sourcePos = _source.GetTargetPosition();
                        Entity bullet = _bulletFactory.CreateEntity(Parent, sourcePos);
                        bullet.Velocity = Vector.CreatePolar(_speed, _currentFireAngle);
                        bullet.Tag = _tag;
                        GameState.Current.RegisterBullet(bullet);

                        _currentFireAngle += _anglePeriod;
                        _currentShotsFired++;
                        fireTime += _timePeriod;

                        // Time is consumed one shot gap at a time while more than one gap remains.
                        // Otherwise the rest of the tick is used up, which ends the inner loop.
                        if (duration > _timePeriod)
                        {
                            duration -= _timePeriod;
                            _time += _timePeriod;
                        }
                        else
                        {
                            _time += duration;
                            duration = 0;
                        }


                        if (!firstShot && _sound != null)
                        {
                            SoundCache.PlaySound(_sound);
                            firstShot = true;
                        }

                        // The spread sound marks the first shot of each volley.
                        if (_currentShotsFired == 1 && _spreadSound != null)
                        {
                            SoundCache.PlaySound(_spreadSound);
                        }

                        //Simulate for remaining time
                        bullet.Logic(t, time);
                    }
                    else
                    {
                        // No further shot falls within this tick, so all of the remaining time
                        // passes.
                        _time += duration;
                        duration = 0;
                    }
                }

                // When the cycle's end is passed, the overflow becomes the remaining duration and
                // a new volley begins; e.g. spreadPeriod 1 with _time 0.9 and 0.3 left carries 0.2
                // into the next cycle.
                if (_time + duration > _spreadPeriod)
                {
                    duration += (_time - _spreadPeriod);
                    _time = 0;
                    _currentShotsFired = 0;
                }
                else
                {
                    _time += duration;
                    duration = 0;
                }
            }
        }

        /// <summary>
        /// Revert back to original behaviour.
        /// </summary>
        public override void Reset()
        {
            _time = 0;
            _currentShotsFired = 0;
        }
    }
}
