/*
 * Builds default scripts on top of AssetGenerator, turning feeder draws into the player, enemies,
 * bullets and the stage. Every builder reads the counters set in SetGameParameters: PGCDirection
 * decides the edge enemies enter from and the way the player fires. PGCDensity switches between a
 * dense mode, with a small player hitbox and quick attacks, and a sparse mode, with slower attacks
 * and enemies that carry a damageplayer behaviour. The two count counters size the enemy and
 * bullet lists. Enemies, bullets and stage events get grades, and higher grades add behaviours;
 * attacks name bullets, and stage events name enemies, by list index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Yuyuko;
using Yuyuko.Script;

namespace PGC
{
    public abstract class BaseGenerator : AssetGenerator
    {
        public override void SetGameParameters(NumberFeeder numbers, TextAnalysis text)
        {
            // The base call creates the new GameContext, so the texture has to be registered after
            // it or it would land in the context being replaced.
            base.SetGameParameters(numbers, text);

            GameContext.Current.Library.Textures.Add("./circle.png", "./circle.png");
        }

        public override StageBackground GetTitleBackground(NumberFeeder numbers,
                                                           TextAnalysis text)
        {
            return new SimpleBackground(new SimpleRectangle(800, 600, 0, 0, 0, 1));
        }

        public override BackgroundScript GetBackground(NumberFeeder numbers,
                                                       TextAnalysis text)
        {
            // "pgc" is the background that the start stage event switches to.
            return new BackgroundScript
            {
                Type = "pgc"
            };
        }

        public override PluginBackgroundResolver GetBackgroundResolver(NumberFeeder numbers,
                                                                       TextAnalysis text)
        {
            return new SimpleBackgroundResolver();
        }

        public override PlayerEntity GetPlayer(NumberFeeder numbers, TextAnalysis text)
        {
            var speed = numbers.GetNumber(200) + 100;

            Vector offset;

            // Direction 0 places the player a fifth of the way across and halfway down the arena;
            // otherwise halfway across and a fifth down.
            if(GameContext.Current.Counters["PGCDirection"] == 0)
            {
                offset = Vector.CreateCartesian(
                    GameContext.Current.Arena.Width / 5,
                    GameContext.Current.Arena.Height / 2);
            }

            else
            {
                offset = Vector.CreateCartesian(
                    GameContext.Current.Arena.Width / 2,
                    GameContext.Current.Arena.Height / 5);
            }

            var entity = new PGCPlayerEntity(
                GameContext.Current.Root,
                offset);

            float radius;

            // Dense games draw a small hitbox with bounds 3 and 8; sparse ones use a fixed 15,
            // against a 30 by 30 sprite.
            if(GameContext.Current.Counters["PGCDensity"] == 1)
            {
                radius = numbers.GetRange(3, 8);
            }

            else
            {
                radius = 15;
            }

            var collide = new CollidableSphere(radius, entity);

            entity.SetCollidable(collide);
            entity.AddBehaviour(new PlayerMoveBehaviour(entity, speed));
            entity.AddCheck(new BounceMoveCheck(entity));

            var fireSpeed = numbers.GetRange(500, 1500);
            ITarget target;

            // The player shoots along +x or +y, the opposite way to the enemy velocities set in
            // GetEnemy.
            if(GameContext.Current.Counters["PGCDirection"] == 0)
            {
                target = new DirectionTarget(Vector.CreateCartesian(1, 0));
            }

            else
            {
                target = new DirectionTarget(Vector.CreateCartesian(0, 1));
            }

            // Grade 0 makes GetBullet add no behaviours to the player's bullet; its drawn damage
            // is then replaced by 10.
            var bullet = GetBullet(numbers, text, 0);

            bullet.Damage = 10;

            entity.AddBehaviour(new PlayerFireBehaviour(entity, .1f,
                                                        new Yuyuko.Actions.FireAction(entity,
                                                                                      fireSpeed,
                                                                                      bullet.GetFactory(),
                                                                                      target,
                                                                                      null)));

            entity.AddBehaviour(new DamageEnemiesBehaviour(entity, 100));

            var sprite = GetPlayerSprite(numbers, text);

            entity.SetDrawable(sprite);

            return entity;
        }

        protected virtual IDrawable GetPlayerSprite(NumberFeeder numbers, TextAnalysis text)
        {
            return new Sprite("./circle.png")
            {
                Width = 30,
                Height = 30
            };
        }

        public override EnemyScript GetBoss(NumberFeeder numbers, TextAnalysis text)
        {
            return null;
        }

        public override List<EnemyScript> GetEnemies(NumberFeeder numbers, TextAnalysis text)
        {
            // Grades are spread evenly so later enemies are stronger: with 5 enemies the interval
            // is 1 and grades run 0, 1, 2, 3, 4; with 10 they run 0, 0, 1, 2, 2, 2, 3, 4, 4, 4,
            // since Math.Round rounds halves to even.
            var count = (int)GameContext.Current.Counters["PGCEnemyCount"];
            var enemies = new List<EnemyScript>();
            var interval = 5f / count;

            for(int c = 0; c < count; c ++)
            {
                var grade = (int)Math.Round(c * interval);
                var enemy = GetEnemy(numbers, text, grade);

                // The index becomes the name, and stage events give that index as their "enemy"
                // parameter.
                enemy.Name = c.ToString();

                enemies.Add(enemy);
            }

            return enemies;
        }

        public override List<BulletScript> GetBullets(NumberFeeder numbers, TextAnalysis text)
        {
            // Built like GetEnemies; attack behaviours pass these indexes as "bullet", so a higher
            // attack grade reaches later, stronger bullets.
            var count = (int)GameContext.Current.Counters["PGCBulletCount"];
            var bullets = new List<BulletScript>();
            var interval = 5f / count;

            for(int c = 0; c < count; c ++)
            {
                var grade = (int)Math.Round(c * interval);
                var bullet = GetBullet(numbers, text, grade);

                bullet.Name = c.ToString();

                bullets.Add(bullet);
            }

            return bullets;
        }

        public override EnemyScript GetEnemy(NumberFeeder numbers, TextAnalysis text, int grade)
        {
            // quality becomes the score for a kill: 10, plus 5 per health point, plus twice the
            // velocity length, then divided by 10 and rounded. Health 20 with a length of 100
            // gives (10 + 100 + 200) / 10 = 31.
            float quality = 10;

            var script = new EnemyScript();

            var health = numbers.GetRange(10, 50);

            script.SetHealth(new GeneratorBase(new SimpleGenerator(health.ToString())));

            quality += health * 5;

            var radius = numbers.GetRange(20, 50);
            var collision = new CollisionScript();

            collision.Type = "sphere";
            collision.SetParameter("radius", radius.ToString());

            script.Collide = collision;

            var check = new CheckScript();
            var velocity = new VectorScript();

            // Direction 0 sends enemies toward negative x with a "left" check at -50; otherwise
            // they move toward negative y with a "below" check at -50.
            if(GameContext.Current.Counters["PGCDirection"] == 0)
            {
                check.Type = "left";
                check.SetParameter("x", "-50");

                int x = numbers.GetRange(60, 200) * -1;

                velocity.SetParameter("x", x.ToString());
                velocity.SetParameter("y", "0");
            }

            else
            {
                check.Type = "below";
                check.SetParameter("y", "-50");

                var y = numbers.GetRange(60, 200) * -1;

                velocity.SetParameter("x", "0");
                velocity.SetParameter("y", y.ToString());
            }

            script.Checks.Add(check);
            script.Velocity = velocity;

            quality += velocity.GetVector().Length * 2;

            // Each step from grade down to 1 adds an attack when a draw from 0 to grade is at most
            // c, so high steps nearly always pass and low ones seldom do; grade 0 enemies never
            // attack. Each attack gets its own grade from a fresh draw and a delay drawn with
            // bounds 0.5 and 1, doubled in sparse games.
            for(var c = grade ; c > 0 ; c --)
            {
                if(numbers.GetRange(0, grade) <= c)
                {
                    var period = numbers.GetRange(5, 10) / 10f;

                    if(GameContext.Current.Counters["PGCDensity"] == 0)
                    {
                        period *= 2;
                    }

                    var action = new ActionScript();

                    action.Type = "delayed";
                    action.SetParameter("delay", period.ToString(CultureInfo.InvariantCulture));
                    action.SetParameter("behaviour", GetEnemyAttackBehaviour(numbers,
                                                                             text,
                                                                             numbers.GetRange(0, grade)));

                    script.Behaviours.Add(action);
                }
            }

            // Sparse games also give each enemy a damageplayer behaviour, with damage drawn with
            // bounds 10 and 300.
            if(GameContext.Current.Counters["PGCDensity"] == 0)
            {
                var kamikaze = new ActionScript();
                kamikaze.Type = "damageplayer";
                kamikaze.SetParameter("damage", numbers.GetRange(10, 300).ToString());

                script.Behaviours.Add(kamikaze);
            }

            // The sprite width is the collision diameter, so the sprite spans the collision
            // sphere.
            script.Sprite = GetEnemySprite(numbers, text, radius * 2, 0);

            quality /= 10;

            var addpoints = new ActionScript();

            addpoints.Type = "altercounter";
            addpoints.SetParameter("counter", "SCORE");
            addpoints.SetParameter("value", ((int)Math.Round(quality)).ToString());

            var actions = new List<ActionScript>();

            actions.Add(addpoints);

            script.Events.Add("death", actions);

            return script;
        }

        public virtual SpriteScript GetEnemySprite(NumberFeeder numbers,
                                                   TextAnalysis text,
                                                   int width, int grade)
        {
            var sprite = new SpriteScript(width, width, 1, 0, 0, 1);

            sprite.SetProperty("type", "simple");
            sprite.Sprite = "./circle.png";

            return sprite;
        }

        public virtual ActionScript GetEnemyAttackBehaviour(NumberFeeder numbers, TextAnalysis text, int grade)
        {
            var action = new ActionScript();
            var maxBullet = (int)GameContext.Current.Counters["PGCBulletCount"] - 1;
            // The bullet index scales with grade: maxBullet times (a draw from 0 to 2 plus grade)
            // over 7. With 8 bullets, a draw of 1 and grade 3, round(7 * 4 / 7) = 4; grade 5 with
            // a draw of 2 reaches the last bullet.
            var bullet = (int)Math.Round(maxBullet *
                                         ((numbers.GetRange(0, 2) + grade) / 7f));

            // The period is drawn in tenths, with bounds 0.2 and 4, and is ten times longer in
            // sparse games.
            var period = numbers.GetRange(2, 40) / 10f;

            if(GameContext.Current.Counters["PGCDensity"] == 0)
            {
                period *= 10;
            }

            float speed = numbers.GetRange(100, 200);
            var sound = numbers.GetRange(1, 4);
            var sfx = string.Format("./default/fire{0}.wav", sound);

            var inner = new ActionScript();
            var target = new TargetScript();

            // 3 or 4 gives a spread and 0 to 2 a periodic aimed shot; any other value returns
            // null.
            switch(numbers.GetNumber(3))
            {
                case 3:
                case 4:
                    action.Type = "firespread";

                    var angle = numbers.GetNumber(60);
                    var count = numbers.GetNumber(10);

                    if(GameContext.Current.Counters["PGCDensity"] == 0)
                    {
                        // In sparse games the spread is cut to a third of the shots.
                        count = (int)Math.Round(count / 3f);
                    }

                    // A spread has at least two shots, one at each edge of its angle.
                    count = Math.Max(count, 2);

                    // interval is the gap between shots, and its total over the spread is capped
                    // at period. A raw 0.6 over 4 shots gives 0.15 each; with a period of 0.4 it
                    // becomes 0.1.
                    var interval = numbers.GetRange(0, 6) / 10f;

                    interval /= count;

                    if(interval * count > period)
                    {
                        interval = period / count;
                    }

                    target.Type = "angle";
                    target.SetParameter("target", "player");
                    // The first shot is offset by minus half the angle from the player direction,
                    // and each later one turns by angle / (count - 1); an angle of 40 with 5 shots
                    // fires at -20, -10, 0, 10 and 20.
                    target.SetParameter("angle", (-1 * angle / 2f).ToString(CultureInfo.InvariantCulture));

                    action.SetParameter("target", target);
                    action.SetParameter("shotcount", count.ToString());
                    action.SetParameter("shotPeriod", interval.ToString(CultureInfo.InvariantCulture));
                    action.SetParameter("anglePeriod", ((float)angle / (count - 1)).ToString(CultureInfo.InvariantCulture));
                    action.SetParameter("speed", speed.ToString());
                    action.SetParameter("spreadPeriod", period.ToString(CultureInfo.InvariantCulture));
                    action.SetParameter("bullet", bullet.ToString());
                    action.SetParameter("sound", sfx);

                    return action;
                case 0:
                case 1:
                case 2:
                    action.Type = "periodic";
                    action.SetParameter("period", period.ToString(CultureInfo.InvariantCulture));

                    // Each period fires one aimed bullet and plays the sound, both through one
                    // aggregate action.
                    inner.Type = "fire";
                    inner.SetParameter("speed", speed.ToString());
                    inner.SetParameter("bullet", bullet.ToString());
                    inner.SetParameter("target", "player");

                    var sounder = new ActionScript();

                    sounder.Type = "sound";
                    sounder.SetParameter("sound", sfx);

                    var fireAndSound = new AggregateActionScript();

                    fireAndSound.Actions.Add(inner);
                    fireAndSound.Actions.Add(sounder);

                    action.SetParameter("action", fireAndSound);

                    return action;
            }

            return null;
        }

        public virtual ActionScript GetEnemyMovementBehaviour(NumberFeeder numbers, TextAnalysis text)
        {
            return null;
        }

        public override BulletScript GetBullet(NumberFeeder numbers, TextAnalysis text,
                                               int grade)
        {
            var script = new BulletScript();

            var damage = numbers.GetRange(1, 20);

            script.Damage = damage;

            var radius = numbers.GetRange(3, 6);
            var collision = new CollisionScript();

            collision.Type = "sphere";
            collision.SetParameter("radius", radius.ToString());

            script.Collide = collision;

            var bounds = new CheckScript();

            bounds.Type = "bounds";
            bounds.SetParameter("tolerance", (radius * 2).ToString());

            script.Checks.Add(bounds);

            var highestGrade = 0;

            // Each step from grade down to 1 adds a behaviour when GetNumber(grade) is below c.
            // Its grade is drawn with bounds grade - 2 and grade + 1, so it can fall below zero,
            // which GetBulletBehaviour sends to its default case. highestGrade starts at 0, so
            // negative draws never reach the sprite.
            for (var c = grade; c > 0; c --)
            {
                if (numbers.GetNumber(grade) < c)
                {
                    var value = numbers.GetRange(grade - 2, grade + 1);

                    if (value > highestGrade)
                    {
                        highestGrade = value;
                    }

                    var action = GetBulletBehaviour(numbers, text,
                                                    value);

                    script.Behaviours.Add(action);
                }
            }

            var sprite = GetBulletSprite(numbers, text, radius * 2, highestGrade);

            script.Sprite = sprite;

            return script;
        }

        public virtual ActionScript GetBulletBehaviour(NumberFeeder numbers, TextAnalysis text,
                                                       int grade)
        {
            ActionScript action = new ActionScript();

            // Grades 4 and 5 wait (bounds 0.5 and 2) and then head for the player at a speed with
            // bounds 100 and 200. Grade 3 homes on the player with a turn angle with bounds 10 and
            // 90. Any other grade, negatives included, gets a damageplayer action with damage 0.
            switch(grade)
            {
                case 4:
                case 5:
                    action.Type = "wait";
                    action.SetParameter("time", (numbers.GetRange(5, 20) / 10f).ToString(CultureInfo.InvariantCulture));

                    var inner = new ActionScript();

                    inner.Type = "setvelocity";
                    inner.SetParameter("direction", "player");
                    inner.SetParameter("speed", numbers.GetRange(100, 200).ToString());

                    action.SetParameter("action", inner);

                    return action;
                case 3:
                    action.Type = "homing";
                    action.SetParameter("target", "player");
                    action.SetParameter("speed", numbers.GetRange(100, 200).ToString());
                    action.SetParameter("turnangle", numbers.GetRange(10, 90).ToString());

                    return action;
                case 0:
                default:
                    action.Type = "damageplayer";
                    action.SetParameter("damage", "0");

                    return action;
            }
        }

        public virtual SpriteScript GetBulletSprite(NumberFeeder numbers, TextAnalysis text, int width, int grade)
        {
            // Each channel is 0.5 plus GetNumber(10) / 20, so a draw of 10 gives 1; grade plays no
            // part here.
            float r = 0.5f + numbers.GetNumber(10) / 20f;
            float g = 0.5f + numbers.GetNumber(10) / 20f;
            float b = 0.5f + numbers.GetNumber(10) / 20f;

            var sprite = new SpriteScript(width, width, r, b, g, 1);

            sprite.SetProperty("type", "simple");
            sprite.Sprite = "./circle.png";

            return sprite;
        }

        public override StageScript GetStage(NumberFeeder numbers, TextAnalysis text)
        {
            var script = new StageScript();

            script.SetProperty("name", "pgc");

            script.Type = "pgc";

            // The remaining feeder supply is split into five bands. The loop ends only once
            // Remaining falls to one band or less, which relies on each GetStageEvent draw
            // shrinking it. The grade rises as supply runs down: with 500 left, interval is 100
            // and grade is 0; at 300 it is 2; at 140 it is 4.
            var interval = (int)Math.Round(numbers.Remaining / 5f);

            script.Events.Add(GetStartStageEvent(numbers, text));

            // The Root holds place 0 and the start event place 1, so the events from place 2 on
            // are numbered by their place, as "previous" looks them up.
            for (var c = 2; numbers.Remaining > interval; ++ c)
            {
                var grade = 5 - (int)Math.Round((float)numbers.Remaining / interval);

                script.Events.Add(GetStageEvent(numbers, text, c, grade));
            }

            return script;
        }

        public virtual StageEventScript GetStartStageEvent(NumberFeeder numbers,
                                                           TextAnalysis text)
        {
            // Index 1 fires at start and switches to the "pgc" background before any wave.
            var script = new StageEventScript(1);
            var condition = new StageConditionScript();

            condition.Type = "timed";
            condition.SetParameter("period", "0");
            condition.SetParameter("since", "start");

            script.Conditions.Add(condition);

            var action = new ActionScript();

            action.Type = "background";
            action.SetParameter("background", "pgc");

            script.Actions.Add(action);

            return script;
        }

        public override StageEventScript GetStageEvent(NumberFeeder numbers,
                                                       TextAnalysis text, int index, int grade)
        {
            var script = new StageEventScript(index);

            var condition = new StageConditionScript();

            condition.Type = "timed";
            script.Conditions.Add(condition);

            // Each event waits a period drawn in tenths, with bounds 0.5 and 4.
            var period = numbers.GetRange(5, 40) / 10f;

            condition.SetParameter("period", period.ToString(CultureInfo.InvariantCulture));
            // Every event here has index 2 or more, so its timing counts from the previous event.
            condition.SetParameter("since", index == 0 ? "start" : "previous");

            var random = numbers.GetNumber(4);
            var action = new ActionScript();
            // The enemy index averages a random pick with a grade-based target of count / 5 *
            // grade. With 10 enemies, grade 3 and a pick of 2, that is (2 + 6) / 2 = 4, so higher
            // grades lean toward later, stronger enemies.
            var enemy = numbers.GetRange(0, (int)(GameContext.Current.Counters["PGCEnemyCount"] - 1));

            var average = (GameContext.Current.Counters["PGCEnemyCount"] / 5) * grade;

            enemy = (int)Math.Round((enemy + average) / 2);

            int x, y;
            VectorScript position;

            // Enemies appear 50 beyond the far edge on the travel axis and at least 50 in from the
            // sides on the other axis.
            if(GameContext.Current.Counters["PGCDirection"] == 0)
            {
                x = GameContext.Current.Arena.Width + 50;
                y = numbers.GetRange(50, GameContext.Current.Arena.Height - 50);
            }

            else
            {
                x = numbers.GetRange(50, GameContext.Current.Arena.Width - 50);
                y = GameContext.Current.Arena.Height + 50;
            }

            switch(random)
            {
                // spawnwave sends a count drawn with bounds 1 and 5 from the position, with a gap
                // drawn with bounds 0.5 and 2. spawn places one enemy, which may speak one of the
                // text's quips when GetNumber(8) is below 2.
                case 3:
                case 4:
                case 5:
                case 6:
                    action.Type = "spawnwave";
                    action.SetParameter("enemy", enemy.ToString());
                    action.SetParameter("count", numbers.GetRange(1, 5).ToString());

                    position = new VectorScript();

                    position.SetParameter("x", x.ToString());
                    position.SetParameter("y", y.ToString());

                    action.SetParameter("position", position);
                    action.SetParameter("gap", (numbers.GetRange(5, 20) / 10f).ToString(CultureInfo.InvariantCulture));

                    break;

                case 0:
                case 1:
                case 2:
                    action.Type = "spawn";
                    action.SetParameter("enemy", enemy.ToString());

                    var quipChance = numbers.GetNumber(8);

                    // Quips.Count is checked so an empty list never reaches the index draw.
                    if (quipChance < 2 && text.Quips.Count > 0)
                    {
                        var speak = new ActionScript();

                        speak.Type = "speech";

                        var quip = numbers.GetRange(0, text.Quips.Count - 1);

                        speak.SetParameter("text", text.Quips[quip]);

                        action.SetParameter("behaviour", speak);
                    }

                    break;
            }

            // Both action types also get x and y directly, after the switch.
            action.SetParameter("x", x.ToString());
            action.SetParameter("y", y.ToString());

            script.Actions.Add(action);

            return script;
        }
    }
}
