/*
 * Declares what a generator must build from a NumberFeeder and a TextAnalysis: enemies, bullets,
 * the player, backgrounds, the stage and its events. SetGameParameters creates GameContext.Current
 * and fills the counters that the builders read, so it has to run before them. Every builder draws
 * from the same feeder, so the order of calls shapes the values each one receives.
 */
using System.Collections.Generic;
using System.Drawing;
using Yuyuko;
using Yuyuko.Script;

namespace PGC
{
    public abstract class AssetGenerator
    {
        public abstract List<EnemyScript> GetEnemies(NumberFeeder numbers, TextAnalysis text);

        /// <summary>
        /// grade is a strength level; BaseGenerator raises it along its enemy and bullet lists and
        /// as a stage goes on.
        /// </summary>
        public abstract EnemyScript GetEnemy(NumberFeeder numbers,
                                             TextAnalysis text, int grade);

        public abstract BulletScript GetBullet(NumberFeeder numbers,
                                               TextAnalysis text, int grade);

        public abstract List<BulletScript> GetBullets(NumberFeeder numbers, TextAnalysis text);

        public abstract PlayerEntity GetPlayer(NumberFeeder numbers, TextAnalysis text);

        public abstract BackgroundScript GetBackground(NumberFeeder numbers, TextAnalysis text);

        public abstract PluginBackgroundResolver GetBackgroundResolver(NumberFeeder numbers,
                                                                       TextAnalysis text);

        public abstract EnemyScript GetBoss(NumberFeeder numbers,
                                            TextAnalysis text);

        public abstract StageScript GetStage(NumberFeeder numbers,
                                             TextAnalysis text);

        public abstract StageEventScript GetStageEvent(NumberFeeder numbers,
                                                       TextAnalysis text, int index, int grade);

        public abstract StageBackground GetTitleBackground(NumberFeeder numbers, TextAnalysis text);

        public virtual void SetGameParameters(NumberFeeder numbers, TextAnalysis text)
        {
            // Two yes/no choices, each true when GetNumber(1) returns 0: the first picks the arena
            // size ranges, the second is stored as PGCDensity.
            var landscape = numbers.GetNumber(1) == 0;
            var density = numbers.GetNumber(1) == 0;

            var window = new Rectangle(0, 0, 800, 600);
            int areaX, areaY;

            if(landscape)
            {
                areaX = numbers.GetRange(150, 580);
                areaY = numbers.GetRange(400, 580);
            }
            else
            {
                areaX = numbers.GetRange(600, 780);
                areaY = numbers.GetRange(150, 580);
            }

            // The arena is centred in the fixed 800 by 600 window; areaX 500 and areaY 450 give x
            // = 150 and y = 75.
            var x = (800 - areaX) / 2;
            var y = (600 - areaY) / 2;

            var area = new Rectangle(x, y, areaX, areaY);

            // Replaces the current context, so every counter below belongs to this new one.
            GameContext.Current = new GameContext(window, area);
            GameContext.Current.Difficulty = 0.5f;

            // Sizes of the enemy and bullet lists, kept as counters for the later builders.
            var enemyCount = numbers.GetRange(5, 15);
            var bulletCount = numbers.GetRange(5, 15);

            GameContext.Current.Counters.Add("PGCDirection", 0);
            GameContext.Current.Counters.Add("PGCDensity", density ? 1 : 0);
            GameContext.Current.Counters.Add("PGCElements", 0);
            GameContext.Current.Counters.Add("PGCEnemyCount", enemyCount);
            GameContext.Current.Counters.Add("PGCBulletCount", bulletCount);
            GameContext.Current.Counters.Add("SCORE", 0);
            GameContext.Current.Counters.Add("HIGHSCORE", 0);

            // The high score is keyed by the text's Hash, so each input text keeps its own record;
            // an existing entry is copied into HIGHSCORE, otherwise it is registered at 0.
            var key = string.Format("HighScore{0}", text.Hash);

            if (GameContext.Current.Counters.ContainsKey(key))
            {
                GameContext.Current.Counters["HIGHSCORE"] = GameContext.Current.Counters[key];
            }

            else
            {
                GameContext.Current.Counters.Add(key, 0);
            }

            PGC.FileHash = text.Hash;
        }

        public virtual int ScorePlayer(TextAnalysis text)
        {
            return 0;
        }

        public virtual int ScoreEnemies(TextAnalysis text)
        {
            return 0;
        }

        public virtual int ScoreBackground(TextAnalysis text)
        {
            return 0;
        }
    }
}
