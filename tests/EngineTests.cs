/*
 * Engine checks run against the live window through Screen. They cover counters and flags
 * persisted into a fresh GameContext after Reset, and sound and music caches that return one
 * object per path. A texture font is saved as XML plus PNG, then measured, wrapped and drawn.
 * Nested game states pass time, keys and controls to their parent. Keys and mouse buttons must
 * reach controls; the input test asserts in a later Screen.Run than the one that queued the
 * events.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using SdlDotNet.Audio;
using Tao.OpenGl;
using Tao.Sdl;
using Xunit;
using Yuyuko;
using Yuyuko.IO;

namespace Tests
{
    /// <summary>Persistence, sound and music, texture fonts, game states and input.</summary>
    public class EngineTests
    {
        [Fact]
        public void PersistedCountersAndFlagsComeBackInTheNextContext()
        {
            Screen.Isolated(() =>
            {
                var context = new GameContext();
                context.Counters.Add("Lives", 3);
                context.Flags.Add("SeenEnding", true);
                context.PersistCounter("Lives");
                context.PersistFlag("SeenEnding");
                // Persisting a name that is not a counter must not create it: the next context has
                // no NotACounter after Reset.
                context.PersistCounter("NotACounter");

                var next = new GameContext();
                next.Counters.Add("Temporary", 1);
                // Reset drops the Temporary counter and restores the persisted values. Reading
                // "lives" in lower case shows that counter names are matched without regard to
                // case.
                next.Reset();
                Assert.Equal(3, next.Counters["lives"]);
                Assert.True(next.Flags["SeenEnding"]);
                Assert.False(next.Counters.ContainsKey("Temporary"));
                Assert.False(next.Counters.ContainsKey("NotACounter"));
            });
        }

        [Fact]
        public void SoundsAndMusicAreCachedPlayedAndStored()
        {
            Screen.Isolated(() =>
            {
                Sound fire = SoundCache.GetSound("./default/fire1.wav");
                Assert.Same(fire, SoundCache.GetSound("./default/fire1.wav"));
                Assert.Null(SoundCache.GetSound(""));
                SoundCache.PlaySound(fire);
                // Mix_Playing(-1) gives the number of channels playing, so a non-zero result means
                // the sound started.
                Assert.NotEqual(0, SdlMixer.Mix_Playing(-1));

                var assets = new AssetFile();
                assets.PutSound(fire, "fire1.wav", "sfx");
                Assert.Equal(fire.Array(), assets.GetSound("sfx/fire1.wav").Array());

                Assert.Same(MusicCache.GetMusic("./default/battle.ogg"), MusicCache.GetMusic("./default/battle.ogg"));
                GameContext.Current.PlayMusic("./default/battle.ogg");
                Assert.Equal(1, SdlMixer.Mix_PlayingMusic());
                GameContext.Current.MusicVolume = 40;
                Assert.Equal(40, GameContext.Current.MusicVolume);
                GameContext.Current.StopMusic();
                Assert.Equal(0, SdlMixer.Mix_PlayingMusic());
                // 128 is SDL_mixer's maximum volume. Setting it back leaves the shared context at
                // full volume after this test.
                GameContext.Current.MusicVolume = 128;
            });
        }

        [Fact]
        public void ATextureFontIsMadeSavedLoadedMeasuredWrappedAndDrawn()
        {
            Screen.Isolated(() =>
            {
                new TextureFont(new Font("DejaVu Sans", 16)).Save("./data/test16.xml");
                Assert.True(File.Exists("./data/test16.xml.png"));
                var font = new TextureFont("./data/test16.xml");

                Rectangle one = font.CalculateSize("WW", 20);
                // The C# "\\n" is a backslash followed by n, and the font takes it as a line
                // break. The width stays that of "WW", and two lines at size 20 give height 40.
                Rectangle two = font.CalculateSize("WW\\nW", 20);
                Assert.Equal(one.Width, two.Width);
                Assert.Equal(40, two.Height);
                // A limit just over the width of "WW W" makes "WW WW" break before the second
                // word, keeping the space at the start of the new line. A wide limit leaves the
                // text whole, and a single word longer than the limit is not split.
                int width = font.CalculateSize("WW W", 20).Width + 1;
                Assert.Equal("WW\n WW", font.WrapLines("WW WW", 20, width));
                Assert.Equal("WW WW", font.WrapLines("WW WW", 20, 1000));
                Assert.Equal("WWWWWW", font.WrapLines("WWWWWW", 20, one.Width));

                Gl.glClear(Gl.GL_COLOR_BUFFER_BIT);
                font.Draw(10, 10, 20, "WWW");
                var pixels = new byte[60 * 20 * 4];
                Gl.glReadPixels(10, 10, 60, 20, Gl.GL_RGBA, Gl.GL_UNSIGNED_BYTE, pixels);
                Assert.Contains(pixels, b => b > 128);
            });
        }

        private class Counting : GameState
        {
            public int Downs;

            public override void ControlDown(int control, bool state, float degree)
            {
                Downs++;
            }
        }

        [Fact]
        public void StatesNestHandOffAndEnd()
        {
            // Ending the root state ends the game loop, so the count of ended loops must rise by
            // one afterwards.
            int ended = Screen.LoopsEnded;
            Screen.Isolated(() =>
            {
                var root = new Counting();
                GameState.Current = root;
                var nested = new NestedGameState();
                root.StartNestedState(nested);
                Assert.Same(nested, GameState.Current);
                Assert.Same(root, nested.Parent);

                // Logic on the nested state also advances its parent, so root's Time becomes 0.5.
                nested.Logic(0.5f, 0.5f);
                Assert.Equal(0.5f, root.Time);
                int keys = 0;
                KeyEventHandler onKey = key => keys++;
                nested.OnKeyPress += onKey;
                nested.KeyPress((SdlDotNet.Input.Key)97);
                Assert.Equal(1, keys);
                // The nested state keeps the first ControlDown. Only after PassInput is set does
                // the second one reach root, leaving Downs at 1.
                nested.ControlDown(0, true, 1);
                nested.PassInput = true;
                nested.ControlDown(0, true, 1);
                Assert.Equal(1, root.Downs);

                var sibling = new NestedGameState();
                // HandOffState puts a sibling in the nested state's place under the same root.
                // Ending the sibling returns control to root and clears root's Child.
                nested.HandOffState(sibling);
                Assert.Same(sibling, GameState.Current);
                Assert.Same(sibling, root.Child);
                sibling.EndState();
                Assert.Same(root, GameState.Current);
                Assert.Null(root.Child);
                root.EndState();
            });
            Screen.WaitFor(() => Screen.LoopsEnded == ended + 1);
        }

        [Fact]
        public void KeysAndMouseButtonsMapToControls()
        {
            IGameState saved = Screen.Run(() => GameState.Current);
            var counting = new Counting();
            Screen.Run(() =>
            {
                GameState.Current = counting;
                Control.AddKeyControl(7, (SdlDotNet.Input.Key)113);
                // Key 113 is bound to control 7 just above. The key press and the pushed
                // right-button event should each raise one ControlDown on the counting state
                // (Downs 2). The right button also sets Controls.BulletZ.
                Screen.Key(113, true);
                var click = new Sdl.SDL_Event();
                click.type = click.button.type = Sdl.SDL_MOUSEBUTTONDOWN;
                click.button.button = Sdl.SDL_BUTTON_RIGHT;
                Sdl.SDL_PushEvent(out click);
            });
            Screen.Run(() =>
            {
                Assert.True(Control.GetControlState(7));
                Assert.Equal(1, Control.GetControlDegree(7));
                Assert.True(Control.GetControlState(Controls.BulletZ));
                Assert.Equal(2, counting.Downs);
                Screen.Key(113, false);
            });
            Screen.Run(() =>
            {
                Assert.False(Control.GetControlState(7));
                GameState.Current = saved;
            });
        }
    }
}
