/*
 * Script value sources tied to the running game: the current difficulty, and how many entities in
 * the game state's lists carry a given tag. Each call reads the game state afresh.
 */
using System;

namespace Yuyuko.Script
{
    public class DifficultyGenerator : IGenerator
    {
        public float GetNumber()
        {
            return GameContext.Current.Difficulty;
        }

        public string GetString()
        {
            return GetNumber().ToString();
        }

        public bool GetBool()
        {
            // Always true, whatever the difficulty.
            return true;
        }

    }

    public class TagCountGenerator : IGenerator
    {
        private string _tag;

        public TagCountGenerator(string tag)
        {
            // Stored trimmed and lower-cased. Entity tags are lower-cased when compared, so
            // matching ignores case.
            _tag = (tag == null) ? null : tag.Trim().ToLower();
        }

        /// <summary>
        /// Counts across the enemy, bullet and bonus lists of GameState.Current; entities without a
        /// tag are skipped.
        /// </summary>
        public float GetNumber()
        {
            int count = 0;
            foreach (Entity entity in GameState.Current.EnemyList)
            {
                if (entity.Tag != null && entity.Tag.ToLower() == _tag)
                {
                    count++;
                }
            }
            foreach (Entity entity in GameState.Current.BulletList)
            {
                if (entity.Tag != null && entity.Tag.ToLower() == _tag)
                {
                    count++;
                }
            }
            foreach (Entity entity in GameState.Current.BonusList)
            {
                if (entity.Tag != null && entity.Tag.ToLower() == _tag)
                {
                    count++;
                }
            }
            return count;
        }

        public string GetString()
        {
            return GetNumber().ToString();
        }

        public bool GetBool()
        {
            // True when at least one tagged entity exists.
            return (GetNumber() != 0f);
        }
    }
}
