/*
 * Runs the game. The constructor connects keyboard, control, mouse and quit events to handlers
 * that pass input on to GameState.Current. Run then loads config.xml, opens the OpenGL window,
 * calls the Initialise hook and starts the SDL event loop. Each tick clears the screen, runs Logic
 * and then Draw with a duration scaled by the state's TimeBase, and swaps buffers. If a tick
 * throws, the exception and its inner exceptions are appended to dump.txt, shown in a message box,
 * and the application ends.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;
using System.IO;

using Tao.OpenGl;

using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Input;

namespace Yuyuko
{
    /// <summary>
    /// Class for implementing a game. Inherit from this to implement a specific game (matchup, for programmers :))
    /// Root object is the game loop that runs the game.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// This is the running game time in scaled seconds, advanced by each tick's duration and
        /// passed on as time.
        /// </summary>
        private float lastFrameTime = 0; //Time of previous tick
        private int width = 800;
        private int height = 600;
        public bool Active = true; //game is running
        /// <summary>
        /// The constructor reads Title, so an override runs before the subclass constructor body
        /// and must not depend on fields set there.
        /// </summary>
        public virtual String Title { get { return "Yuyuko"; } } //game name
        private static Dictionary<string, string> _settings;

        /// <summary>
        /// Global Game settings.
        /// </summary>
        public static Dictionary<string, string> Settings
        {
            get { return _settings; }
        }

        public bool CalculateFps=false;

        /// <summary>
        /// Construct a new Game.
        /// </summary>
        public Game()
        {
            // Settings is static, so building a new Game discards any settings an earlier one
            // loaded.
            _settings = new Dictionary<string, string>();
            Events.KeyboardDown += KeyDown;
            Events.KeyboardUp += KeyUp;

            Control.ControlDown += ControlDown;
            Control.ControlUp += ControlUp;
            Control.ControlChange += ControlChange;
            Control.MouseChange += MouseChange;
            Control.HookEvents();

            //Hide Cursor

            Video.WindowCaption = Title;
            Mouse.ShowCursor = false;

            Events.Quit += Quit;

            // The invariant culture makes parsing on this thread, such as int.Parse in LoadConfig,
            // independent of the machine's locale.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Run the game.
        /// </summary>
        public void Run()
        {
            // Config is loaded first because it can set FullScreen and BitDepth, which GLSetup
            // reads next; Initialise then runs once the GL context exists.
            LoadConfig();

            GLSetup(width, height, GameContext.FullScreen);

            Initialise();

            Events.Tick += Tick;
            Events.Run();
        }

        /// <summary>
        /// Load game specified config.
        /// Splits into a control referencing system, builtin settings, and general settings.
        /// </summary>
        public void LoadConfig()
        {
            if (File.Exists("config.xml"))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load("config.xml");

                XmlNode root = doc.DocumentElement;

                // Each control element binds one numeric id to any number of keys and joystick
                // buttons; e.g. key text 32 is cast to the Key value 32 under that id. A missing
                // id throws here, and non-numeric text throws from int.Parse.
                foreach (XmlNode node in root.SelectNodes("./control"))
                {
                    if (node.Attributes["id"] == null)
                        throw new YuyukoException("Control element must have an 'id' attribute");

                    int control = int.Parse(node.Attributes["id"].Value);

                    foreach (XmlNode keynode in node.SelectNodes("./key"))
                    {
                        string key = keynode.InnerText;
                        Control.AddKeyControl(control, (Key)int.Parse(key));
                    }

                    foreach (XmlNode joynode in node.SelectNodes("./joy"))
                    {
                        Control.AddJoystickControl(control, int.Parse(joynode.InnerText));
                    }
                }

                // Each built-in value applies only if it parses. An unparsable value leaves the
                // previous setting, and among repeated elements the last valid one wins.
                foreach (XmlNode builtin in root.SelectNodes("./fullscreen"))
                {
                    bool fullscreen = false;
                    if (Boolean.TryParse(builtin.InnerText, out fullscreen))
                        GameContext.FullScreen = fullscreen;
                }

                foreach (XmlNode builtin in root.SelectNodes("./texturecompression"))
                {
                    bool compression = false;
                    if (Boolean.TryParse(builtin.InnerText, out compression))
                        GameContext.TextureCompression = compression;
                }

                foreach (XmlNode builtin in root.SelectNodes("./bpp"))
                {
                    // TryParse overwrites the 32 either way, but BitDepth changes only when
                    // parsing succeeds.
                    int bpp = 32;
                    if (Int32.TryParse(builtin.InnerText, out bpp))
                        GameContext.BitDepth = bpp;
                }

                // This path selects the same child elements of the root as the "./" paths do.
                // Entries without a name are skipped, and a repeated name throws from
                // Dictionary.Add.
                foreach (XmlNode builtin in root.SelectNodes("setting"))
                {
                    if(builtin.Attributes["name"] != null)
                        _settings.Add(builtin.Attributes["name"].Value, builtin.InnerText);
                }
            }
            else
            {
                throw new YuyukoException("Config file {0} not found.", "config.xml");
            }
        }

        /// <summary>
        /// Override Initialise to setup any aspect of the game before running.
        /// </summary>
        public virtual void Initialise()
        {
        }

        /// <summary>
        /// Setup GL.
        /// </summary>
        public void GLSetup(int width, int height, bool fullscreen)
        {
            //Initialise
            Video.WindowCaption = Title;
            // The mode is rebuilt on every call, as with the F1 toggle, so the GL state set below
            // is applied again each time.
            Video.SetVideoMode(width, height, GameContext.BitDepth, false, true, fullscreen, true);

            // With depth and alpha tests off, drawing order alone decides what covers what.
            Gl.glDisable(Gl.GL_DEPTH_TEST);
            Gl.glDisable(Gl.GL_ALPHA_TEST);

            Gl.glClearColor(0.0f, 0.0f, 0.0f, 1.0f);//Clear background to black

            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();
            // This projection maps x 0..800 and y 0..600 onto the window with the origin at the
            // bottom left.
            Gl.glOrtho(0, 800, 0, 600, -1, 1);

            Gl.glMatrixMode(Gl.GL_MODELVIEW);
        }

        /// <summary>
        /// Timed tick for running the game logic.
        /// </summary>
        private void Tick(object sender, TickEventArgs e)
        {
            try
            {
                Gl.glClear(Gl.GL_COLOR_BUFFER_BIT);

                DrawGLScene(e);

                Video.GLSwapBuffers();
            }
            catch (Exception ex)
            {
                // The file is opened for appending, so dumps from earlier runs are kept.
                using (StreamWriter sw = new StreamWriter("./dump.txt", true))
                {
                    sw.WriteLine(String.Format("\r\n\r\n[{0}] - ***** Exception Occurred *****\r\n\r\n", DateTime.Now));

                    // XML exceptions also carry the script XML that failed, which is written ahead
                    // of the message.
                    if (ex is YuyukoXmlException)
                    {
                        sw.WriteLine("Original XML:\r\n{0}\r\n\r\n", (ex as YuyukoXmlException).Xml);
                    }

                    sw.WriteLine(ex.Message);
                    sw.WriteLine(ex.StackTrace);

                    // The loop walks the chain to its end, so afterwards ex is the innermost
                    // exception, and its message is the one the box shows.
                    while (ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                        sw.WriteLine("\r\n Inner Exception:\r\n");

                        if (ex is YuyukoXmlException)
                        {
                            sw.WriteLine("Original XML:\r\n{0}\r\n\r\n", (ex as YuyukoXmlException).Xml);
                        }

                        sw.WriteLine(ex.Message);
                        sw.WriteLine(ex.StackTrace);
                    }

                    sw.Close();
                }

               MessageBox.Show(String.Format("Exception occured - writing log file and shutting down.\r\n{0}", ex.Message));
               Events.QuitApplication();
            }
        }

        /// <summary>
        /// Key pressed event.
        /// </summary>
        private void KeyDown(object sender, KeyboardEventArgs e)
        {
            switch (e.Key)
            {
                // F1 toggles full screen by rebuilding the video mode at the same size; the key is
                // still passed on to the game state below.
                case Key.F1:
                    if (!Video.Screen.FullScreen)
                        GLSetup(width, height, true);
                    else
                        GLSetup(width, height, false);
                    break;
            }

            GameState.Current.KeyPress(e.Key);
        }

        /// <summary>
        /// Key released event.
        /// </summary>
        private void KeyUp(object sender, KeyboardEventArgs e)
        {
            GameState.Current.KeyRelease(e.Key);
        }

        /// <summary>
        /// Control changed event.
        /// </summary>
        private void ControlChange(int control, bool state, float degree)
        {
            GameState.Current.ControlChange(control, state, degree);
        }

        /// <summary>
        /// Control released event.
        /// </summary>
        private void ControlUp(int control, bool state, float degree)
        {
            GameState.Current.ControlUp(control, state, degree);
        }

        /// <summary>
        /// Control pressed event.
        /// </summary>
        private void ControlDown(int control, bool state, float degree)
        {
            GameState.Current.ControlDown(control, state, degree);
        }

        /// <summary>
        /// Mouse position changed event.
        /// </summary>
        private void MouseChange(Vector position)
        {
            GameState.Current.MouseChange(position);
        }

        /// <summary>
        /// Quit event.
        /// </summary>
        private void Quit(object sender, QuitEventArgs e)
        {
            Events.QuitApplication();
        }

        /// <summary>
        /// Draw event.
        /// </summary>
        /// <param name="time">Time since last frame.</param>
        public virtual void Draw(float duration, float time)
        {
            GameState.Current.Draw(duration, time);
        }

        /// <summary>
        /// Logic timeout.
        /// </summary>
        /// <param name="time">Time since last tick.</param>
        public virtual void Logic(float duration, float time)
        {
            // Joystick state is polled once per logic tick, and only when at least one joystick is
            // attached.
            if (Joysticks.NumberOfJoysticks > 0)
            {
                Control.PollJoystick();
            }

            GameState.Current.Logic(duration,time);
        }

        /// <summary>
        /// Handle rendering of the Game. 
        /// </summary>
        protected void DrawGLScene(TickEventArgs e)
        {
            // Real seconds are scaled by the state's TimeBase; e.g. 0.016 s with TimeBase 0.5
            // gives 0.008, so the game runs at half speed and time grows by 0.008.
            float duration = e.SecondsElapsed * GameState.Current.TimeBase;
            float time = lastFrameTime + duration;

            // Logic runs before Draw, so each frame shows the state after this tick's update; both
            // receive the same duration and time.
            Logic(duration, time);
            Draw(duration, time);

            lastFrameTime = time;
        }
    }
}
