/*
 * Runs three linked stage scripts through GameStageState frame by frame. It checks timed, logic
 * and tag conditions, labels, a nested stage and stage replacement. The stages are registered in
 * the context library under their names, and every counter and flag the scripts use is added
 * before the state is created from the starting stage's name. The frame loop records the nested
 * state and stops once the final stage sets done.
 */
using System.Xml;
using Xunit;
using Yuyuko;
using Yuyuko.Script;

namespace Tests
{
    /// <summary>Stage scripts from XML, run by GameStageState.</summary>
    public class StageTests
    {
        /// <summary>
        /// The loaded script's Name becomes its key in the library.
        /// </summary>
        private static StageScript Stage(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return StageScript.Load(doc.DocumentElement);
        }

        /// <summary>
        /// Events chain as follows. At 0.5 from start, step becomes 1. At 0.5 after that previous
        /// event, ifelse takes label yes because step is above 0, which sets went. went nests stage
        /// inner. Once no foe-tagged entity remains and inner is nonzero, the stage is replaced by
        /// last. The tagged first event and the event timed from it check that "since" can name a
        /// tag.
        /// </summary>
        private const string Main = @"<stage name='main' type='default'>
  <event>
    <condition type='timed'><parameter name='period'>0.5</parameter><parameter name='since'>start</parameter></condition>
    <action type='assigncounter'><parameter name='counter'>step</parameter><parameter name='value'>1</parameter></action>
  </event>
  <event>
    <condition type='timed'><parameter name='period'>0.5</parameter><parameter name='since'>previous</parameter></condition>
    <action type='ifelse'>
      <parameter name='condition'><greater><counter>step</counter><value>0</value></greater></parameter>
      <parameter name='true'>yes</parameter><parameter name='false'>no</parameter>
    </action>
  </event>
  <event>
    <condition type='logic'><parameter name='condition'><flag>went</flag></parameter></condition>
    <action type='neststage'><parameter name='stage'>inner</parameter></action>
  </event>
  <event>
    <condition type='notag'><parameter name='tag'>foe</parameter></condition>
    <condition type='logic'><parameter name='condition'><counter>inner</counter></parameter></condition>
    <action type='newstage'><parameter name='stage'>last</parameter></action>
  </event>
  <event>
    <parameter name='tag'>first</parameter>
    <condition type='timed'><parameter name='period'>0.5</parameter><parameter name='since'>start</parameter></condition>
    <action type='altercounter'><parameter name='counter'>firsts</parameter><parameter name='value'>1</parameter></action>
  </event>
  <event>
    <condition type='timed'><parameter name='period'>0.5</parameter><parameter name='since'>first</parameter></condition>
    <action type='altercounter'><parameter name='counter'>seconds</parameter><parameter name='value'>1</parameter></action>
  </event>
  <label name='yes'><event><action type='assignflag'><parameter name='flag'>went</parameter><parameter name='value'>true</parameter></action></event></label>
  <label name='no'><event><action type='assignflag'><parameter name='flag'>wrong</parameter><parameter name='value'>true</parameter></action></event></label>
</stage>";

        /// <summary>
        /// After 0.5 this stage sets inner to 1 and ends itself in the same event, so the stage
        /// that nested it carries on.
        /// </summary>
        private const string Inner = @"<stage name='inner' type='default'>
  <event>
    <condition type='timed'><parameter name='period'>0.5</parameter><parameter name='since'>start</parameter></condition>
    <action type='assigncounter'><parameter name='counter'>inner</parameter><parameter name='value'>1</parameter></action>
    <action type='endstage' />
  </event>
</stage>";

        /// <summary>
        /// A period of 0 fires on the first frame, and goto runs label end, which sets done.
        /// </summary>
        private const string Last = @"<stage name='last' type='default'>
  <event>
    <condition type='timed'><parameter name='period'>0</parameter><parameter name='since'>start</parameter></condition>
    <action type='goto'><parameter name='label'>end</parameter></action>
  </event>
  <label name='end'><event><action type='assignflag'><parameter name='flag'>done</parameter><parameter name='value'>true</parameter></action></event></label>
</stage>";

        [Fact]
        public void AStageRunsItsTimedLogicAndTagConditionsLabelsAndStageChanges()
        {
            Screen.Isolated(() =>
            {
                GameContext.Current = new GameContext();
                var context = GameContext.Current;
                foreach (string xml in new[] { Main, Inner, Last })
                {
                    StageScript script = Stage(xml);
                    context.Library.Stages.Add(script.Name, script);
                }
                context.Counters.Add("step", 0);
                context.Counters.Add("inner", 0);
                context.Counters.Add("firsts", 0);
                context.Counters.Add("seconds", 0);
                context.Flags.Add("went", false);
                context.Flags.Add("wrong", false);
                context.Flags.Add("done", false);

                GameState.Current = new GameStageState("main");
                // 0.4 is short of the 0.5 period, so step is still 0 after this first frame.
                GameState.Current.Logic(0.4f, 0.4f);
                Assert.Equal(0, context.Counters["step"]);

                // nested keeps the state seen while inner is current, which shows a separate state
                // ran the nested stage.
                IGameState nested = null;
                // Frames are 0.2 each, and the cap of 40 ends the loop if done is never set
                // instead of looping forever.
                for (int frame = 0; frame < 40 && !context.Flags["done"]; frame++)
                {
                    GameState.Current.Logic(0.2f, 0);
                    if (GameState.Current.GameStage.Name == "inner")
                        nested = GameState.Current;
                }

                Assert.Equal(1, context.Counters["step"]);
                // An event timed from a tagged one follows it once, and does not set it off again.
                Assert.Equal(new[] { 1f, 1f }, new[] { context.Counters["firsts"], context.Counters["seconds"] });
                Assert.True(context.Flags["went"]);
                Assert.False(context.Flags["wrong"]);
                Assert.NotNull(nested);
                // The nested stage ran its event once before ending.
                Assert.Equal(1, context.Counters["inner"]);
                Assert.True(context.Flags["done"]);
                Assert.Equal("last", GameState.Current.GameStage.Name);
                // After the replacement by last, the current state has no parent, so no nested
                // state was left in the chain.
                Assert.Null(GameState.Current.Parent);
            });
        }
    }
}
