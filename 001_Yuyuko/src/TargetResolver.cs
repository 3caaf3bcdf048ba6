/*
 * Turns a script element into a target: vector elements become position or direction targets,
 * target elements are built by their type, recursing into nested target parameters, and anything
 * else is read as a string naming the player, the entity itself, its parent or a tag.
 */
using System.Collections.Generic;
using System.Text;

namespace Yuyuko
{
    class TargetResolver
    {
        /// <summary>
        /// Vector and target elements return before Value is read as a string.
        /// </summary>
        public static ITarget ResolveTarget(Yuyuko.Script.ScriptElement target, Entity parent)
        {
            if (target is Script.VectorScript)
            {
                return ResolveVectorTarget(target);
            }
            if (target is Script.TargetScript)
            {
                return ResolveTargetScript(target as Script.TargetScript, parent);
            }

            string targetName = target.Value.GetString();

            // Keywords ignore case; any other string, including a misspelt keyword, becomes a tag
            // target.
            if (targetName.ToLower() == "player")
            {
                return new PlayerTarget();
            }

            if (targetName.ToLower() == "self")
            {
                return new EntityTarget(parent);
            }

            if (targetName.ToLower() == "parent")
            {
                return new ParentTarget(parent);
            }

            return new TagTarget(targetName);
        }

        private static ITarget ResolveVectorTarget(Yuyuko.Script.ScriptElement target)
        {
            // With a type property, "direction" gives a direction target and every other value a
            // position target built on the script; without one, the position is built from the
            // vector read now.
            if (target.Properties.ContainsKey("type"))
            {
                switch (target.Properties["type"].ToLower())
                {
                    case "position":
                        return new PositionTarget(target as Script.VectorScript);
                    case "direction":
                        return new DirectionTarget(target as Script.VectorScript);
                    default:
                        return new PositionTarget(target as Script.VectorScript);
                }
            }

            return new PositionTarget((target as Script.VectorScript).GetVector());
        }

        private static ITarget ResolveTargetScript(Script.TargetScript target, Entity parent)
        {
            // Type names are case-sensitive; an unknown type targets the game context's root
            // entity.
            switch (target.Type)
            {
                case "offset":
                    return ResolveOffsetTarget(target, parent);
                case "angle":
                    return ResolveAngleTarget(target, parent);
                case "velocity":
                    return ResolveVelocityTarget(target, parent);
                case "sequence":
                    return ResolveSequenceTarget(target, parent);
                default:
                    return new EntityTarget(GameContext.Current.Root);
            }
        }

        private static ITarget ResolveOffsetTarget(Script.TargetScript target, Entity parent)
        {
            // Offset, angle and velocity targets each wrap a base target resolved recursively, so
            // they can nest, for example an offset from an angled player target.
            ITarget baseTarget = ResolveTarget(target.GetParameter("target"), parent);
            Script.VectorScript offset = target.GetParameter("offset") as Script.VectorScript;

            return new OffsetTarget(baseTarget, offset);
        }

        private static ITarget ResolveAngleTarget(Script.TargetScript target, Entity parent)
        {
            ITarget baseTarget = ResolveTarget(target.GetParameter("target"), parent);
            Script.IGenerator angle = target.GetParameter("angle").Value;

            return new AngleTarget(baseTarget, angle);
        }

        private static ITarget ResolveVelocityTarget(Script.TargetScript target, Entity parent)
        {
            ITarget baseTarget = ResolveTarget(target.GetParameter("target"), parent);

            return new VelocityTarget(baseTarget);
        }
 
        private static ITarget ResolveSequenceTarget(Script.TargetScript script, Entity parent) 
        {
            SequenceTarget target = new SequenceTarget();
            
            // An empty sequence throws at once rather than producing a target with no items.
            if (script.Items.Count == 0)
            {
                throw new YuyukoException("Target Sequence must have at least one item defined");
            }

            foreach (KeyValuePair<float, Script.ScriptElement> item in script.Items.Values)
            {
                ITarget innerTarget = TargetResolver.ResolveTarget(item.Value, parent);
                // Each item's key is passed along with its resolved target.
                target.AddItem(innerTarget, item.Key);
            }

            return target;
        }
    }
}
