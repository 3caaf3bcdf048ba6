/*
 * Turns a CheckScript into a Check bound to one entity. Seven built-in type strings map to
 * removal, bounce and timeout checks, and each reads one number parameter from the script. Any
 * other type is offered to the library's plugin check resolvers in order, and the first non-null
 * answer is used. If no resolver answers, an exception naming the type is thrown.
 */
using System;
using Tao.OpenGl;
using Yuyuko.Script;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Yuyuko
{
    public class CheckFactory
    {
        CheckScript _script;

        public CheckFactory(CheckScript script)
        {
            _script = script;
        }

        public Check GetCheck(Entity parent)
        {
            // Find the safe well-known cases.
            switch (_script.Type)
            {
                case "bounce":
                    return ResolveBounce(parent);
                case "bounds":
                    return ResolveBounds(parent);
                case "left":
                    return ResolveLeft(parent);
                case "right":
                    return ResolveRight(parent);
                case "above":
                    return ResolveAbove(parent);
                case "below":
                    return ResolveBelow(parent);
                case "timeout":
                    return ResolveTimeout(parent);
            }

            // Next, we ask the plugins if they know what to do with this script
            foreach (PluginCheckResolver resolver in GameContext.Current.Library.CheckResolvers)
            {
                Check ret = resolver.ResolveCheck(_script, parent);
                if (ret != null)
                    return ret;
            }

            // If we haven't found anything, then we've failed.
            throw new Exception(string.Format("Check type {0} not found", _script.Type));
        }

        /// <summary>
        /// Each Resolve method reads one named number parameter and passes it, with the parent, to
        /// the check's constructor.
        /// </summary>
        Check ResolveBounce(Entity parent)
        {
            float radius = _script.GetNumberParam("radius");

            return new BounceMoveCheck(parent, radius);
        }

        Check ResolveBounds(Entity parent)
        {
            float tolerance = _script.GetNumberParam("tolerance");

            return new BoundsRemovalCheck(parent, tolerance);
        }

        Check ResolveLeft(Entity parent)
        {
            // The left and right checks both read parameter "x", while above and below read "y".
            float x = _script.GetNumberParam("x");

            return new LeftRemovalCheck(parent, x);
        }

        Check ResolveRight(Entity parent)
        {
            float x = _script.GetNumberParam("x");

            return new RightRemovalCheck(parent, x);
        }

        Check ResolveAbove(Entity parent)
        {
            float y = _script.GetNumberParam("y");

            return new AboveRemovalCheck(parent, y);
        }

        Check ResolveBelow(Entity parent)
        {
            float y = _script.GetNumberParam("y");

            return new BelowRemovalCheck(parent, y);
        }

        Check ResolveTimeout(Entity parent)
        {
            // The name "timeout" serves as both the type string and its parameter.
            float timeout = _script.GetNumberParam("timeout");

            return new TimeoutCheck(parent, timeout);
        }
    }
}
