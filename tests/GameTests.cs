/*
 * Drives the running game from the test thread. Screen.Run executes a delegate inside the game and
 * returns its value, Screen.Press and Screen.Key feed key events into SDL's queue, and
 * Screen.WaitFor polls until a condition holds. Generate points the PGC loader at a story and
 * waits for the menu, and StartGame then fires into the shooting state. WinForms windows the game
 * opens are found through Application.OpenForms and operated with Invoke on their own thread.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;
using PGC;
using SdlDotNet.Graphics;
using Tao.Sdl;
using Xunit;
using Yuyuko;

namespace Tests
{
    /// <summary>
    /// The game's jobs, played through its own loop with keys put into SDL's queue.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// These are SDL 1.2 key numbers: the arrows are 273 to 276, fire is z (122) and escape is
        /// 27. F1 is taken from the Key enum.
        /// </summary>
        private const int Up = 273, Down = 274, Right = 275, Left = 276, Fire = 122, Escape = 27, F1 = (int)SdlDotNet.Input.Key.F1;

        /// <summary>Makes a game from the story through the loader, and waits for its menu.</summary>
        private static void Generate(string story = "./source/The Raven.txt")
        {
            Screen.Run(() =>
            {
                global::PGC.PGC.FileName = story;
                GameState.Current = new LoaderState();
            });
            Screen.WaitFor(() => GameState.Current is MenuState);
        }

        private static void StartGame()
        {
            Generate();
            Screen.Press(Fire);
            Assert.True(Screen.Run(() => GameState.Current is ShootingState));
        }

        /// <summary>A spawned enemy; a wave's spawner is one too, but cannot be hurt.</summary>
        private static ScriptableEnemy Enemy()
        {
            return GameState.Current.EnemyList.OfType<ScriptableEnemy>().FirstOrDefault(e => !e.Invincible && e.Active);
        }

        private static float Counter(string name)
        {
            // Counters are read inside Screen.Run, not directly on the test thread.
            return Screen.Run(() => GameContext.Current.Counters[name]);
        }

        [Fact]
        public void StartsInItsWindowAndGeneratesTheStoryIntoAGame()
        {
            // Before any Generate, the game is already at the menu with The Raven.txt in its
            // caption and a bit depth of 32.
            Screen.WaitFor(() => GameState.Current is MenuState);
            Assert.Equal("Compendium - The Raven.txt", Screen.Caption());
            Assert.Equal(32, GameContext.BitDepth);

            Generate();
            Screen.Run(() =>
            {
                var library = GameContext.Current.Library;
                Assert.InRange(library.Enemies.Count, 5, 15);
                Assert.InRange(library.Bullets.Count, 5, 15);
                Assert.True(library.Stages["pgc"].Events.Count > 2);
                // Each event stands at its own index, where "previous" (index - 1) looks for it.
                Stage stage = library.Stages["pgc"].GetStageFactory().GetStage();
                for (int i = 1; i < stage._allEvents.Count; i++)
                    Assert.Equal(i, stage._allEvents[i].Index);
                Assert.IsType<PGCPlayerEntity>(GameContext.Current.Player);
                Assert.Equal(0, GameContext.Current.Counters["SCORE"]);
            });

            // A story whose name has no dot, generated where decimals are written with a comma (the
            // worker thread takes the culture of the thread that starts it).
            string plain = Path.Combine(Screen.Folder, "Lighthouse");
            File.Copy("./source/The Raven.txt", plain, true);
            Screen.Run(() => Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE"));
            try
            {
                Generate(plain);
            }
            finally
            {
                // The finally puts the game thread back on the invariant culture even if
                // generation fails, so later tests parse numbers written with a dot.
                Screen.Run(() => Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture);
            }
            Screen.Run(() =>
            {
                // Every event after the first must have its period written without a decimal
                // comma.
                foreach (var evt in GameContext.Current.Library.Stages["pgc"].Events.Skip(1))
                    Assert.DoesNotContain(",", evt.Conditions[0].GetStringParam("period"));
            });
        }

        [Fact]
        public void EverySpreadAttackHasTwoShotsOrMore()
        {
            Screen.Isolated(() =>
            {
                // The test sets up its own context with PGCBulletCount 5 and PGCDensity 0 instead
                // of generating a game from the menu.
                GameContext.Current = new GameContext();
                GameContext.Current.Counters.Add("PGCBulletCount", 5);
                GameContext.Current.Counters.Add("PGCDensity", 0);
                var generator = new DefaultGenerator();
                string story = File.ReadAllText("./source/The Raven.txt");
                int spreads = 0;
                // The attack drawn from each place in the story, as the generator reaches it.
                for (int start = 0; start < 1300; start++)
                {
                    var attack = generator.GetEnemyAttackBehaviour(new NumberFeeder(story.Substring(start)), new TextAnalysis(""), 2);
                    if (attack == null || attack.Type != "firespread")
                        continue;
                    spreads++;
                    // Each spread must have two or more shots and a finite angle period. At least
                    // one spread must turn up among the 1300 starting points.
                    Assert.True(attack.GetNumberParam("shotcount") >= 2);
                    float anglePeriod = attack.GetNumberParam("anglePeriod");
                    Assert.False(float.IsInfinity(anglePeriod) || float.IsNaN(anglePeriod));
                }
                Assert.True(spreads > 0);
            });
        }

        [Fact]
        public void MenuArrowsCycleTheItemsAndFireStartsTheGame()
        {
            Generate();
            Screen.Press(Left);   // START GAME -> LEAVE
            Screen.Press(Up);     // -> CHOOSE A NEW STORY
            Screen.Press(Down);   // -> LEAVE
            Screen.Press(Right);  // -> START GAME
            Screen.Press(Fire);
            Screen.Run(() =>
            {
                Assert.IsType<ShootingState>(GameState.Current);
                // The game runs as a child of the menu, which stays as its Parent.
                Assert.IsType<MenuState>(GameState.Current.Parent);
            });
        }

        [Fact]
        public void PlayRunsTheStageMovesAndFiresAndScoresAKill()
        {
            StartGame();
            // Waits until an active enemy that can be hurt exists.
            Screen.WaitFor(() => Enemy() != null);
            Screen.Run(() =>
            {
                Assert.IsType<TestBackground>(GameState.Current.Background);
                Assert.Equal(1, SdlMixer.Mix_PlayingMusic());
            });

            float x = Screen.Run(() => GameContext.Current.Player.Position.X);
            // Right and fire are held together until a shot exists and the player has moved right,
            // then both are released.
            Screen.Run(() => { Screen.Key(Right, true); Screen.Key(Fire, true); });
            Screen.WaitFor(() => GameState.Current.ShotList.Any() && GameContext.Current.Player.Position.X > x);
            Screen.Run(() => { Screen.Key(Right, false); Screen.Key(Fire, false); });

            int effects = Screen.Run(() => GameState.Current.EffectList.Count());
            Screen.Run(() => Enemy().Damage(1000));
            // Two empty runs let the game go on a little further before the score and the effect
            // count are read.
            Screen.Run(() => 0);
            Screen.Run(() => 0);
            Assert.NotEqual(0, Counter("SCORE"));
            Assert.True(Screen.Run(() => GameState.Current.EffectList.Count()) > effects);
            // No dump.txt means no frame threw during play.
            Assert.False(File.Exists("dump.txt"));
        }

        [Fact]
        public void ChoosingANewStoryOpensTheFileDialogAndLoadsTheChosenText()
        {
            Generate();
            string story = Path.Combine(Screen.Folder, "Lighthouse.txt");
            File.Copy("./source/The Raven.txt", story, true);
            // Down moves to the item that opens the story dialog. Fire is pressed here and
            // released only after the dialog has been answered.
            Screen.Press(Down);
            Screen.Run(() => Screen.Key(Fire, true));

            Form dialog = null;
            // Polls up to 500 times, 20 ms apart (about ten seconds), for the first open form.
            for (int i = 0; i < 500 && dialog == null; i++, Thread.Sleep(20))
                dialog = Application.OpenForms.Cast<Form>().FirstOrDefault();
            Assert.NotNull(dialog);
            dialog.Invoke(new MethodInvoker(() =>
            {
                // The editable combo box takes the typed path. Invoke runs this on the thread that
                // owns the dialog.
                ComboBox name = Descendants(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                name.Text = story;
                dialog.AcceptButton.PerformClick();
            }));

            // Being back at the menu with PGC's FileName set to the chosen path shows the new
            // story was loaded.
            Screen.WaitFor(() => GameState.Current is MenuState && global::PGC.PGC.FileName == story);
            Screen.Run(() => Screen.Key(Fire, false));
            Assert.Empty(Application.OpenForms);
        }

        /// <summary>
        /// Walks every nested child control depth first, each before its own children.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandchild in Descendants(child))
                    yield return grandchild;
            }
        }

        [Fact]
        public void QuipsShowAsSpeechBubbles()
        {
            Generate();
            Screen.Run(() =>
            {
                // The story's quips must include the one checked. One run of a speech behaviour on
                // the player must leave exactly one more effect once CleanUp has run.
                var quips = new TextAnalysis(File.ReadAllText("./source/The Raven.txt")).Quips;
                Assert.Contains("Promise me that!", quips);
                var script = new Yuyuko.Script.ActionScript { Type = "speech" };
                Behaviour speech = new PGCBehaviourResolver().ResolveBehaviour(script, GameContext.Current.Player);
                int before = GameState.Current.EffectList.Count();
                speech.Logic(0.1f, 0.1f);
                GameState.Current.CleanUp();
                Assert.Equal(before + 1, GameState.Current.EffectList.Count());
            });
        }

        [Fact]
        public void DeathReturnsToTheMenuAfterTwoSecondsKeepingTheBestScore()
        {
            StartGame();
            // Puts the score 42 above the stored best, so the best must change.
            float best = Counter("HIGHSCORE") + 42;
            var clock = Stopwatch.StartNew();
            Screen.Run(() =>
            {
                GameContext.Current.Counters["SCORE"] = best;
                // One point of damage moves the game straight into DeathState.
                GameContext.Current.Player.Damage(1);
                Assert.IsType<DeathState>(GameState.Current);
            });
            Screen.WaitFor(() => GameState.Current is MenuState);
            // The return to the menu must take about two seconds. The range leaves 0.1 s of slack
            // below and up to 10 s for a slow run.
            Assert.InRange(clock.Elapsed.TotalSeconds, 1.9, 10);
            Assert.Equal(0, Counter("SCORE"));
            Assert.True(File.Exists("score.dat"));

            Generate();
            // After regenerating, the high score must equal the score reached before death.
            Assert.Equal(best, Counter("HIGHSCORE"));
        }

        [Fact]
        public void EscapeEndsTheRunAndReturnsToTheMenu()
        {
            StartGame();
            Screen.Press(Escape);
            // An empty run gives the game a frame to finish the switch before the check.
            Screen.Run(() => 0);
            Assert.True(Screen.Run(() => GameState.Current is MenuState));
        }

        [Fact]
        public void LeaveQuitsTheProgram()
        {
            Generate();
            int ended = Screen.LoopsEnded;
            Screen.Press(Up);
            Screen.Press(Fire);
            // Choosing LEAVE ends the loop once, and Screen.SdlLeftOpen must then be 0.
            Assert.Equal(ended + 1, Screen.LoopsEnded);
            Assert.Equal(0, Screen.SdlLeftOpen);
        }

        /// <summary>
        /// Throws on its first frame only, so the failure happens once.
        /// </summary>
        private class FailingState : GameState
        {
            private bool _failed;

            public override void Logic(float duration, float time)
            {
                if (!_failed)
                {
                    _failed = true;
                    throw new InvalidOperationException("frame failed");
                }
            }
        }

        [Fact]
        public void AnExceptionInAFrameIsWrittenToDumpAndEndsTheProgram()
        {
            // Waits for the game to be up before the failing state is put in.
            Screen.WaitFor(() => true);
            int ended = Screen.LoopsEnded;
            Screen.Run(() => { GameState.Current = new FailingState(); });

            Form box = null;
            for (int i = 0; i < 500 && box == null; i++, Thread.Sleep(20))
                box = Application.OpenForms.Cast<Form>().FirstOrDefault();
            Assert.NotNull(box);
            // Accepting the error box lets the program go on to end. dump.txt must then hold the
            // exception's message, and it is deleted so the play test's check for no dump still
            // holds.
            box.Invoke(new MethodInvoker(() => box.AcceptButton.PerformClick()));

            Screen.WaitFor(() => Screen.LoopsEnded == ended + 1);
            Assert.Contains("frame failed", File.ReadAllText("dump.txt"));
            File.Delete("dump.txt");
        }

        [Fact]
        public void F1TogglesFullscreen()
        {
            Screen.WaitFor(() => true);
            // Each F1 press flips the window's full-screen flag, so two presses bring it back.
            bool before = Screen.Run(() => Video.Screen.FullScreen);
            Screen.Press(F1);
            Assert.NotEqual(before, Screen.Run(() => Video.Screen.FullScreen));
            Screen.Press(F1);
            Assert.Equal(before, Screen.Run(() => Video.Screen.FullScreen));
        }
    }
}
