/*
 * Runs one stage of play: each frame it updates every entity group, then tests collisions, and
 * draws the groups in a fixed back-to-front order. Both constructors set the stage before handing
 * this state to the current player. Collisions are tested only after every entity has been updated
 * this frame, and each colliding pair is told about the other in both directions.
 */
namespace Yuyuko
{
    public class GameStageState : GameState
    {
        public GameStageState(string name)
        {
            // Stage names are looked up in the library's case-insensitive dictionary; an unknown
            // name throws from the indexer.
            GameStage = GameContext.Current.Library.Stages[name].GetStageFactory().GetStage();

            // GameStage is already set when the player is given the new state.
            GameContext.Current.Player.NewState(this);
        }

        public GameStageState(Stage stage)
        {
            GameStage = stage;

            GameContext.Current.Player.NewState(this);
        }

        public override void Draw(float duration, float time)
        {
            base.Draw(duration, time);
            Background.Draw(duration, time);
            // Draw effects first, so that sprites appear above them
            foreach (Entity effect in EffectList)
            {
                effect.Draw(duration, time);
            }

            // Then the enemies themselves
            foreach (Entity enemy in EnemyList)
            {
                enemy.Draw(duration, time);
            }

            // Player shots are drawn above enemies but below the player.
            foreach (Entity shot in ShotList)
            {
                shot.Draw(duration, time);
            }

            GameContext.Current.Player.Draw(duration, time);

            // Then their bits and pieces.
            foreach (Entity bonus in BonusList)
            {
                bonus.Draw(duration, time);
            }

            // Enemy bullets should appear above bonuses and the player.
            foreach (Entity bullet in BulletList)
            {
                bullet.Draw(duration, time);
            }

            // Draw effect overlays last, so they appear above bullets and the like.
            foreach (Entity effect in EffectList)
            {
                (effect as Effect).DrawOverlay(duration, time);
            }
        }

        public override void Logic(float duration, float time)
        {
            GameStage.CheckItems(duration, time);

            foreach (Entity enemy in EnemyList)
            {
                enemy.Logic(duration, time);
            }
            foreach (Entity effect in EffectList)
            {
                effect.Logic(duration, time);
            }
            // The player is updated only while active; enemy and effect logic runs before it and
            // bullet logic after.
            if (GameContext.Current.Player.Active)
            {
                GameContext.Current.Player.Logic(duration, time);
            }
            foreach (Entity bullet in BulletList)
            {
                bullet.Logic(duration, time);
            }
            foreach (Entity bonus in BonusList)
            {
                bonus.Logic(duration, time);
            }
            
            foreach (Entity shot in ShotList)
            {
                shot.Logic(duration, time);
            }

            Entity player = GameContext.Current.Player;

            // Bonus and bullet checks need the player to be collidable; entities in those lists
            // that are not collidable are skipped.
            if (player is ICollidable)
            {
                foreach (Entity bonus in GameState.Current.BonusList)
                {
                    if (bonus is ICollidable && (bonus as ICollidable).InnerCollidable.Collide((player as ICollidable).InnerCollidable))
                    {
                        // Both sides are notified with the frame's duration, the bonus first and
                        // then the player.
                        bonus.Collide(player, duration);
                        player.Collide(bonus, duration);
                    }
                }
            }

            if (player is ICollidable)
            {
                foreach (Entity bullet in GameState.Current.BulletList)
                {
                    if (bullet is ICollidable && (bullet as ICollidable).InnerCollidable.Collide((player as ICollidable).InnerCollidable))
                    {
                        bullet.Collide(player, duration);
                        player.Collide(bullet, duration);
                    }
                }
            }

            // Each collidable shot is tested against every collidable enemy, so one shot can hit
            // several enemies in the same frame.
            foreach (Entity shot in GameState.Current.ShotList)
            {
                if (shot is ICollidable)
                {
                    foreach (Entity enemy in GameState.Current.EnemyList)
                    {
                        if (enemy is ICollidable && (shot as ICollidable).InnerCollidable.Collide((enemy as ICollidable).InnerCollidable))
                        {
                            enemy.Collide(shot, duration);
                            shot.Collide(enemy, duration);
                        }
                    }
                }
            }

            // Base logic runs last, after all updates and collisions.
            base.Logic(duration, time);
        }
    }
}
