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
            Assert.Equal(new[] { first, second }, shared.Ran);
        }
    }
}
