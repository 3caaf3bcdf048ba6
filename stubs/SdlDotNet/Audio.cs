// A replacement for SdlDotNet (not served by any registry here): sounds and music through SDL_mixer, on Tao.Sdl.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Tao.Sdl;

namespace SdlDotNet.Audio
{
    internal static class AudioDevice
    {
        private static bool _open;

        /// <summary>
        /// Opens SDL's audio and the mixer, if they are not open, before a sound or music is
        /// loaded or played.
        /// </summary>
        internal static void Open()
        {
            if (_open)
                return;
            if (Sdl.SDL_InitSubSystem(Sdl.SDL_INIT_AUDIO) != 0
                || SdlMixer.Mix_OpenAudio(SdlMixer.MIX_DEFAULT_FREQUENCY, unchecked((short)Sdl.AUDIO_S16SYS), SdlMixer.MIX_DEFAULT_CHANNELS, 1024) != 0)
                throw new InvalidOperationException("Could not open audio: " + Sdl.SDL_GetError());
            _open = true;
        }

        /// <summary>
        /// Closes the mixer, so the next sound or music opens it again.
        /// </summary>
        internal static void Close()
        {
            if (_open)
                SdlMixer.Mix_CloseAudio();
            _open = false;
        }

        /// <summary>
        /// Gives SDL a view of the bytes, pinned for as long as the process runs, since SDL keeps
        /// the pointer.
        /// </summary>
        internal static IntPtr ReadFrom(byte[] data)
        {
            Open();
            GCHandle pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            return Sdl.SDL_RWFromMem(pin.AddrOfPinnedObject(), data.Length);
        }

        internal static IntPtr Check(IntPtr handle, string what)
        {
            if (handle == IntPtr.Zero)
                throw new InvalidOperationException(string.Format("Could not load {0}: {1}", what, Sdl.SDL_GetError()));
            return handle;
        }
    }

    public class Sound
    {
        private readonly byte[] _data;
        private readonly IntPtr _chunk;

        public Sound(string file) : this(File.ReadAllBytes(file))
        {
        }

        public Sound(byte[] data)
        {
            _data = data;
            _chunk = AudioDevice.Check(SdlMixer.Mix_LoadWAV_RW(AudioDevice.ReadFrom(data), 1), "sound");
        }

        public void Play()
        {
            AudioDevice.Open();
            SdlMixer.Mix_PlayChannel(-1, _chunk, 0);
        }

        /// <summary>
        /// The bytes the sound was loaded from.
        /// </summary>
        public byte[] Array()
        {
            return _data;
        }
    }

    public class Music
    {
        internal readonly IntPtr Handle;

        public Music(string file) : this(File.ReadAllBytes(file))
        {
        }

        public Music(byte[] data)
        {
            Handle = AudioDevice.Check(SdlMixer.Mix_LoadMUS_RW(AudioDevice.ReadFrom(data)), "music");
        }
    }

    public class SoundDictionary : Dictionary<string, Sound>
    {
    }

    public class MusicDictionary : Dictionary<string, Music>
    {
    }

    public static class Mixer
    {
        /// <summary>
        /// A channel that plays nothing, or -1 when every channel is busy.
        /// </summary>
        public static int FindAvailableChannel()
        {
            AudioDevice.Open();
            return SdlMixer.Mix_GroupAvailable(-1);
        }
    }

    public static class MusicPlayer
    {
        private static Music _current;
        private static Music _queued;

        public static Music CurrentMusic { set { _current = value; } }

        /// <summary>
        /// Played once the current music has stopped by itself.
        /// </summary>
        public static Music QueuedMusic { set { _queued = value; } }

        /// <summary>
        /// Plays the current music, fading in over the milliseconds given; -1 loops for ever.
        /// </summary>
        public static void FadeIn(int loops, int milliseconds)
        {
            AudioDevice.Open();
            SdlMixer.Mix_FadeInMusic(_current.Handle, loops, milliseconds);
        }

        public static void Fadeout(int milliseconds)
        {
            _queued = null;
            AudioDevice.Open();
            SdlMixer.Mix_FadeOutMusic(milliseconds);
        }

        public static int Volume
        {
            get { AudioDevice.Open(); return SdlMixer.Mix_VolumeMusic(-1); }
            set { AudioDevice.Open(); SdlMixer.Mix_VolumeMusic(value); }
        }

        /// <summary>
        /// Called once a frame by the event loop: starts the queued music when nothing plays.
        /// </summary>
        internal static void Update()
        {
            if (_queued != null && _current != null && SdlMixer.Mix_PlayingMusic() == 0)
            {
                _current = _queued;
                _queued = null;
                AudioDevice.Open();
                SdlMixer.Mix_PlayMusic(_current.Handle, 1);
            }
        }
    }
}
