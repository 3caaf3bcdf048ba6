/*
 * Checks two behaviour rules. A check that removes itself from its entity during the entity's
 * logic pass must not break that pass and must not run again. A generic factory must hand each
 * entity a separate behaviour object, and each of those behaviours must still call the one shared
 * base with its own entity as parent.
 */
using System.Collections.Generic;
using Xunit;
using Yuyuko;
using Yuyuko.Behaviours;

namespace Tests
{
    public class BehaviourTests
    {
        private class CountingBase : BehaviourBase
        {
            public readonly List<Entity> Ran = new List<Entity>();

            public override void Logic(Entity parent, float duration, float time)
            {
                Ran.Add(parent);
            }
        }

        private class OneShotCheck : Check
        {
            public int Runs;

            public OneShotCheck(Entity parent) : base(parent) { }

            public override void Logic(float duration, float time)
            {
                Runs++;
                Parent.RemoveCheck(this);
            }
        }

        [Fact]
        public void AChecksLogicMayRemoveChecksFromItsEntity()
        {
            var entity = new Entity(new Entity(), Vector.Empty);
            var first = new OneShotCheck(entity);
            var second = new OneShotCheck(entity);
            entity.AddCheck(first);
            entity.AddCheck(second);

            // The second pass shows the removals held: a check still attached would have counted
            // 2.
            entity.Logic(0.1f, 0.1f);
            entity.Logic(0.1f, 0.1f);
            Assert.Equal(new[] { 1, 1 }, new[] { first.Runs, second.Runs });
        }

        [Fact]
        public void GenericFactoryGivesEachEntityItsOwnBehaviourRunningTheSharedBase()
        {
            var shared = new CountingBase();
            var factory = new GenericBehaviourFactory(shared);
            Entity first = new Entity(), second = new Entity();

            Behaviour a = factory.GetBehaviourInstance(first);
            Behaviour b = factory.GetBehaviourInstance(second);
            a.Logic(0.1f, 0.1f);
            b.Logic(0.1f, 0.1f);

            Assert.NotSame(a, b);
            // The order in Ran shows that each behaviour passed its own entity, first and then
            // second, to the shared base.
            Assert.Equal(new[] { first, second }, shared.Ran);
        }
    }
}
