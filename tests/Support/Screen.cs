using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using SdlDotNet.Core;
using Tao.Sdl;
using Yuyuko;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Test helper: the game, started by its own PGC.Main in a fresh copy of its run folder, on one
    /// thread that holds the OpenGL window. Test code runs on that thread between two frames.
    /// </summary>
    public static class Screen
    {
        private static readonly BlockingCollection<System.Action> _work = new BlockingCollection<System.Action>();
        private static volatile int _loopsEnded;
        private static volatile int _sdlLeftOpen;

        public static readonly string Folder = CopyRunFolder();

        static Screen()
        {
            Events.Tick += (sender, e) =>
            {
                // One piece of test code a frame, so each sees the events queued by the one before.
                System.Action action;
                if (_work.TryTake(out action))
                    action();
            };
            var thread = new Thread(() =>
            {
                global::PGC.PGC.Main(new string[0]);
                // The loop ends when the game quits; it goes on so later tests still get frames.
                while (true)
                {
                    _sdlLeftOpen = Sdl.SDL_WasInit(Sdl.SDL_INIT_EVERYTHING);
                    _loopsEnded++;
                    // Quitting closed the window: the game sets up a new one, as on F1.
                    RunningGame().GLSetup(800, 600, false);
                    Events.Run();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>How often the game's event loop has ended (quit).</summary>
        public static int LoopsEnded { get { return _loopsEnded; } }

        /// <summary>The SDL parts still initialised when the game's loop last ended.</summary>
        public static int SdlLeftOpen { get { return _sdlLeftOpen; } }

        /// <summary>The game PGC.Main started: the one whose handler gets each Tick.</summary>
        private static Game RunningGame()
        {
            var tick = (Delegate)typeof(Events).GetField("Tick", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return tick.GetInvocationList().Select(handler => handler.Target).OfType<Game>().Single();
        }

        private static string CopyRunFolder()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "002_PGC/run")))
                dir = Path.GetDirectoryName(dir);
            string target = Path.Combine(Path.GetTempPath(), "pgc-tests-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(dir, "002_PGC/run"), target);
            Directory.SetCurrentDirectory(target);
            return target;
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        /// <summary>Runs the function on the game's thread between two frames.</summary>
        public static T Run<T>(Func<T> function)
        {
            T result = default(T);
            Exception error = null;
            var done = new ManualResetEventSlim();
            _work.Add(() =>
            {
                try { result = function(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            if (!done.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("The game's thread gave no frame.");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public static void Run(System.Action action)
        {
            Run(() => { action(); return 0; });
        }

        /// <summary>
        /// Runs engine code between two frames, then gives the game back its context and state.
        /// </summary>
        public static void Isolated(System.Action action)
        {
            Run(() =>
            {
                var context = GameContext.Current;
                var state = GameState.Current;
                try { action(); }
                finally
                {
                    GameContext.Current = context;
                    GameState.Current = state;
                }
            });
        }

        /// <summary>Waits, frame by frame, until the condition holds.</summary>
        public static void WaitFor(Func<bool> condition, double seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!Run(condition))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("Condition not met in time.");
                Thread.Sleep(10);
            }
        }

        /// <summary>Puts a key press or release into SDL's queue, as the keyboard does.</summary>
        public static void Key(int sym, bool down)
        {
            var e = new Sdl.SDL_Event();
            e.type = e.key.type = (byte)(down ? Sdl.SDL_KEYDOWN : Sdl.SDL_KEYUP);
            e.key.keysym.sym = sym;
            Sdl.SDL_PushEvent(out e);
        }

        /// <summary>Presses and releases a key, a frame apart.</summary>
        public static void Press(int sym)
        {
            Run(() => Key(sym, true));
            Run(() => Key(sym, false));
            Run(() => 0);
        }

        [DllImport("libSDL-1.2.so.0")]
        private static extern void SDL_WM_GetCaption(out IntPtr title, out IntPtr icon);

        public static string Caption()
        {
            IntPtr title, icon;
            SDL_WM_GetCaption(out title, out icon);
            return Marshal.PtrToStringAnsi(title);
        }
    }
}
