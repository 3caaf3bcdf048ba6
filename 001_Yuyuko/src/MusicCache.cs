/*
 * Loads each music file once through the current context's IO and keeps it in a static dictionary
 * keyed by file name, shared by all callers.
 */
using SdlDotNet.Audio;

namespace Yuyuko
{
    public class MusicCache
    {
        static private MusicDictionary _music;
        static private object _musicLock;

        static MusicCache()
        {
            _music = new MusicDictionary();
            _musicLock = new object();
        }

        static public Music GetMusic(string fileName)
        {
            lock (_musicLock)
            {
                // The check and the add happen under one lock, so two threads asking for a new
                // file load it only once.
                if (!_music.ContainsKey(fileName))
                {
                    _music.Add(fileName, GameContext.Current.IO.GetMusic(fileName));
                }

                // Read under the lock too, so no read meets another thread's Add.
                return _music[fileName];
            }
        }
    }
}
