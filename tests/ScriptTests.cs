/*
 * Loads game definitions from XML strings and checks what the scripts describe: a full library,
 * culture-independent numbers, conditional actions, a looping spline plan, a sequence's end and a
 * scripted enemy. Tests that touch the static GameContext.Current or GameState.Current run inside
 * Screen.Isolated and install a fresh context first, so counters and libraries are not carried
 * over between tests. The Library constant holds one of every definition kind and is reused by the
 * enemy test.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using Xunit;
using Yuyuko;
using Yuyuko.Script;

namespace Tests
{
    /// <summary>Game libraries from XML, and the entity scripting they name.</summary>
    public class ScriptTests
    {
        /// <summary>
        /// The grunt has health 3, a -5 x velocity and the drift plan. Its sequence first runs a
        /// 5-second wait ending in kill for one period. It then runs a periodic action that adds 1
        /// plus the bonus counter to ticks every 0.5. Its death event adds 1 to kills, and the
        /// ghost enemy defines only a sprite.
        /// </summary>
        private const string Library = @"<library>
  <resolver type='behaviour' assembly='PGC' class='PGC.PGCBehaviourResolver' />
  <textures><texture name='dot'>./circle.png</texture></textures>
  <movement type='vector' name='drift'><vector><parameter name='x'>10</parameter><parameter name='y'>0</parameter></vector></movement>
  <enemy name='grunt'>
    <sprite type='simple' width='20'>dot</sprite>
    <collide type='sphere'><parameter name='radius'>10</parameter></collide>
    <velocity><parameter name='x'>-5</parameter><parameter name='y'>0</parameter></velocity>
    <health>3</health>
    <behaviours>
      <behaviour type='movement'><parameter name='plan'>drift</parameter></behaviour>
      <behaviour type='damageplayer'><parameter name='damage'>1</parameter></behaviour>
      <behaviour type='sequence'>
        <item period='1'><behaviour type='wait'><parameter name='time'>5</parameter><parameter name='action'><action type='kill' /></parameter></behaviour></item>
        <item period='1'><behaviour type='periodic'><parameter name='period'>0.5</parameter><parameter name='action'><action type='altercounter'><parameter name='counter'>ticks</parameter><parameter name='value'><add><value>1</value><counter>bonus</counter></add></parameter></action></parameter></behaviour></item>
      </behaviour>
    </behaviours>
    <check type='left'><parameter name='x'>-50</parameter></check>
    <event name='death'><action type='altercounter'><parameter name='counter'>kills</parameter><parameter name='value'>1</parameter></action></event>
  </enemy>
  <bullet name='pellet'><sprite>dot</sprite><collide type='sphere'><parameter name='radius'>2</parameter></collide><damage>5</damage></bullet>
  <bonus name='star'><sprite>dot</sprite><collide type='sphere'><parameter name='radius'>3</parameter></collide></bonus>
  <player type='ship'><sprite>dot</sprite><collide type='sphere'><parameter name='radius'>4</parameter></collide></player>
  <effect name='boom' type='expandfade'><parameter name='sprite'><sprite>dot</sprite></parameter><parameter name='period'>0.5</parameter></effect>
  <background name='sky' type='simple'><parameter name='sprite'><!-- a plain dot --><sprite>dot</sprite></parameter></background>
  <sound>./default/die.wav</sound>
  <enemy name='ghost'><sprite>dot</sprite></enemy>
  <stage name='intro' type='default' />
</library>";

        /// <summary>
        /// Parses a fragment and returns its root element, which is the input every Load method
        /// here takes.
        /// </summary>
        private static XmlNode Xml(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        [Fact]
        public void ALibraryLoadsEveryKindOfDefinitionAndItsResolvers()
        {
            Screen.Isolated(() =>
            {
                // The library is assigned onto this context afterwards, and later lookups, such as
                // the effect's root entity, go through it.
                GameContext.Current = new GameContext();
                var library = new LibraryScript(Xml(Library));
                GameContext.Current.Library = library;

                // Single also asserts that exactly one behaviour resolver was registered from the
                // resolver element's assembly and class.
                Assert.IsType<PGC.PGCBehaviourResolver>(library.BehaviourResolvers.Single());
                // The texture was declared as 'dot' and is found under 'DOT', so texture names
                // match regardless of case.
                Assert.Equal("./circle.png", library.Textures["DOT"]);
                Assert.Equal(5, library.Bullets["pellet"].Damage);
                Assert.True(library.Bonuses.ContainsKey("star"));
                Assert.Equal("ship", library.Players["ship"].Type);
                Assert.True(library.MovementPlans.ContainsKey("drift"));
                // Backgrounds and effects are checked by actually building them through their
                // factories, not only by being present.
                Assert.NotNull(library.Backgrounds["sky"].GetBackground());
                Assert.NotNull(library.Effects["boom"].GetFactory().GetEffect(GameContext.Current.Root, Vector.Empty));
                // Two lookups of the same sound path return one shared instance.
                Assert.Same(SoundCache.GetSound("./default/die.wav"), SoundCache.GetSound("./default/die.wav"));
                Assert.True(library.Stages.ContainsKey("intro"));
                // The bare ghost definition, with no collide, health or behaviours, must still
                // yield an entity.
                Assert.NotNull(library.Enemies["ghost"].GetFactory().CreateEntity(GameContext.Current.Root, Vector.Empty));
            });
        }

        [Fact]
        public void ScriptNumbersUseAPointWhateverTheMachinesCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German formatting uses a comma as the decimal separator, so a culture-dependent
            // parse of "0.5" would misread it. The finally block puts the thread's culture back so
            // later tests on this thread are unaffected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(0.5f, GeneratorBase.Load(Xml("<value>0.5</value>")).GetNumber());
                // Attribute values such as a sprite's red channel must parse the same
                // culture-independent way as element values.
                Assert.Equal(0.25f, SpriteScript.Load(Xml("<sprite red='0.25'>dot</sprite>")).Red);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AConditionalActionFiresOnEachRiseOfItsCondition()
        {
            Screen.Isolated(() =>
            {
                GameContext.Current = new GameContext();
                GameContext.Current.Counters.Add("phase", 0);
                GameContext.Current.Counters.Add("rises", 0);
                // The condition is "phase is not 1", and the action adds 1 to rises.
                Behaviour behaviour = ActionScript.Load(Xml(@"<behaviour type='conditionalaction'>
  <parameter name='condition'><notequality><counter>phase</counter><value>1</value></notequality></parameter>
  <parameter name='action'><action type='altercounter'><parameter name='counter'>rises</parameter><parameter name='value'>1</parameter></action></parameter>
</behaviour>")).GetActionFactory().GetBehaviour(GameContext.Current.Root);

                // The phases 2, 3, 1, 2 make the condition true, true, false, true. It fires when
                // first true and again when it turns true after the 1, but not while it stays
                // true, which gives 2.
                foreach (float phase in new[] { 2f, 3f, 1f, 2f })
                {
                    GameContext.Current.Counters["phase"] = phase;
                    behaviour.Logic(0.1f, 0.1f);
                }
                Assert.Equal(2, GameContext.Current.Counters["rises"]);
            });
        }

        [Fact]
        public void ALoopingSplineClosesSmoothlyAndSequencesEndOnTheirLastItem()
        {
            // The plan steers this entity, and its effect is read back through the entity's
            // Velocity.
            var mover = new Entity(new Entity(), Vector.Empty);
            // The looping spline visits the four corners of a 10 by 10 square, with 2 subdivisions
            // per side.
            MovementPlan plan = MovementPlanScript.Load(Xml(@"<movement type='spline' name='square'>
  <parameter name='looping'>true</parameter><parameter name='subdivisions'>2</parameter>
  <vector><parameter name='x'>0</parameter><parameter name='y'>0</parameter></vector>
  <vector><parameter name='x'>10</parameter><parameter name='y'>0</parameter></vector>
  <vector><parameter name='x'>10</parameter><parameter name='y'>10</parameter></vector>
  <vector><parameter name='x'>0</parameter><parameter name='y'>10</parameter></vector>
</movement>")).GetMovementPlanFactory().GetMovementPlan(mover);

            // Halfway along the first side and halfway along the opposite one mirror each other.
            plan.Logic(0.5f, 0);
            // Each velocity is scaled by the time given to its call. Mirrored points on opposite
            // sides sum to (10,10), which is twice the square's centre (5,5).
            Vector first = mover.Velocity * 0.5f;
            plan.Logic(2f, 0);
            Vector third = mover.Velocity * 2f;
            Assert.Equal(10, first.X + third.X, 3);
            Assert.Equal(10, first.Y + third.Y, 3);

            var sequence = new Sequence<int>();
            sequence.Add(1, 0.1f);
            sequence.Add(2, 0.2f);
            // end is summed step by step from the two periods, giving the total length 0.3 as
            // float arithmetic produces it. At that exact end the last item, 2, must be returned
            // rather than nothing.
            float end = 0.1f;
            end += 0.2f;
            Assert.Equal(2, sequence.GetItem(end));
        }

        [Fact]
        public void AnEnemyRunsItsScriptedBehavioursChecksAndEvents()
        {
            Screen.Isolated(() =>
            {
                GameContext.Current = new GameContext();
                GameContext.Current.Library = new LibraryScript(Xml(Library));
                GameContext.Current.Counters.Add("kills", 0);
                GameContext.Current.Counters.Add("ticks", 0);
                // With bonus at 2, each periodic tick adds 1 + 2 = 3 to ticks.
                GameContext.Current.Counters.Add("bonus", 2);
                // A GameState must exist before RegisterEnemy can be called on it.
                GameState.Current = new GameState();

                var enemy = (ScriptableEnemy)GameContext.Current.Library.Enemies["grunt"].GetFactory()
                    .CreateEntity(GameContext.Current.Root, Vector.CreateCartesian(100, 100));
                GameState.Current.RegisterEnemy(enemy);
                Assert.Equal(3, enemy.Health);

                enemy.Logic(0.4f, 0);
                enemy.Logic(0.4f, 0);
                // After 0.8 the first sequence item, of period 1, is still waiting, so no tick has
                // happened yet.
                Assert.Equal(0, GameContext.Current.Counters["ticks"]);
                enemy.Logic(0.4f, 0);
                enemy.Logic(0.4f, 0);
                // X rising above 100 despite the -5 x velocity shows the drift plan, with x 10, is
                // moving the enemy.
                Assert.True(enemy.Position.X > 100);
                float ticks = GameContext.Current.Counters["ticks"];
                // By 1.6 the periodic item is running, and every tick adds 3, so ticks is a
                // positive multiple of 3.
                Assert.True(ticks > 0 && ticks % 3 == 0);

                // Damage equal to the health of 3 deactivates the enemy and fires its death event,
                // which adds 1 to kills.
                enemy.Damage(3);
                Assert.False(enemy.Active);
                Assert.Equal(1, GameContext.Current.Counters["kills"]);

                // A player definition with no type attribute still yields a PlayerEntity.
                var player = PlayerScript.Load(Xml("<player><sprite>dot</sprite><collide type='sphere'><parameter name='radius'>4</parameter></collide></player>"))
                    .GetFactory().CreateEntity(GameContext.Current.Root, Vector.Empty);
                Assert.IsAssignableFrom<PlayerEntity>(player);
            });
        }
    }
}
