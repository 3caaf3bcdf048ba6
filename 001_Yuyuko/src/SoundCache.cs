using SdlDotNet.Audio;

namespace Yuyuko
{
    /// <summary>
    /// Class for caching sounds (so that multiple calls to the same file don't
    /// actually result in multiple copies of the file).
    /// </summary>
    public class SoundCache
    {
        private static SoundDictionary _sounds;
        private static object _soundsLock;

        static SoundCache()
        {
            _sounds = new SoundDictionary();
            _soundsLock = new object();
        }

        /// <summary>
        /// Get a sound at the specified relative filename.
        /// </summary>
        /// <param name="fileName">The relative file to load.</param>
        /// <returns>The sound that has been loaded.</returns>
        public static Sound GetSound(string fileName)
        {
            // Null or empty names return null rather than a cached sound.
            if (fileName == null || fileName == string.Empty)
            {
                return null;
            }
            // Loading happens under the lock so two threads asking for the same file cannot both
            // add it, which would throw on the duplicate key.
            lock (_soundsLock)
            {
                if (!_sounds.ContainsKey(fileName))
                {
                    Sound sound = GameContext.Current.IO.GetSound(fileName);
                    _sounds.Add(fileName, sound);
                }
                return _sounds[fileName];
            }
        }

        public static void PlaySound(Sound sound)
        {
            // The sound is only played when the mixer reports a free channel; otherwise the
            // request is dropped silently.
            int channel = Mixer.FindAvailableChannel();
            if (channel > -1)
            {
                sound.Play();
            }
        }
    }
}
