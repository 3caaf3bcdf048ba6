/*
 * Turns a parsed movement script into a movement plan for a given entity. The factory keeps the
 * script and resolves a fresh plan on each call. The resolver picks a fixed-vector, straight-path
 * or spline plan from the script's type, matched without regard to case, and any other type
 * throws.
 */
using System;
using System.Collections.Generic;
using Yuyuko.Script;

namespace Yuyuko
{
    public class MovementPlanFactory
    {
        private MovementPlanScript _script;

        public MovementPlanFactory(MovementPlanScript script)
        {
            _script = script;
        }

        public MovementPlan GetMovementPlan(Entity parent)
        {
            return PlanResolver.ResolvePlan(_script, parent);
        }
    }

    class PlanResolver
    {
        public static MovementPlan ResolvePlan(MovementPlanScript script, Entity parent)
        {
            switch (script.Type.ToLower())
            {
                case "vector":
                    return ResolveVector(script, parent);
                case "path":
                    return ResolvePath(script, parent);
                case "spline":
                    return ResolveSpline(script, parent);
            }
            throw new Exception("Unknown movement type " + script.Type);
        }

        private static MovementPlan ResolveVector(MovementPlanScript script, Entity parent)
        {
            // Only the first vector is used, and a script with none fails here.
            return new SimpleMovementPlan(parent, script.Vectors[0].GetVector());
        }

        /// <summary>
        /// With a positive speed, each node's time is its distance from the previous node divided
        /// by the speed, with the first leg measured from the origin. Otherwise each vector's own
        /// time parameter is used. For example, speed 50 with nodes (0,100) then (100,100) gives
        /// times 2 and 2.
        /// </summary>
        private static MovementPlan ResolvePath(MovementPlanScript script, Entity parent)
        {
            bool loop = script.GetBoolParam("looping", false);
            PathMovementPlan path = new PathMovementPlan(parent, loop);
            Vector current = Vector.Empty;
            float speed = script.GetNumberParam("speed", -1);
            foreach (VectorScript vector in script.Vectors)
            {
                Vector v = vector.GetVector();
                if (speed > 0)
                {
                    float distance = (v - current).Length;
                    float time = distance / speed;
                    path.AddNode(v, time);
                }
                else
                {
                    path.AddNode(v, vector.GetNumberParam("time"));
                }
                current = v;
            }
            // Go back to the origin if looping and speed is specific
            if (loop && speed > 0)
            {
                float distance = (Vector.Empty - current).Length;
                float time = distance / speed;
                path.AddNode(Vector.Empty, time);
            }
            return path;
        }

        private static MovementPlan ResolveSpline(MovementPlanScript script, Entity parent)
        {
            bool loop = script.GetBoolParam("looping", false);
            PathMovementPlan path = new PathMovementPlan(parent, loop);
            List<SequenceItem<Vector>> vectors = new List<SequenceItem<Vector>>();
            float speed = script.GetNumberParam("speed", -1);
            // Each spline segment is cut into this many points, 40 by default, so each step of the
            // curve parameter is 1/40 = 0.025.
            int subdivisions = Convert.ToInt32(script.GetNumberParam("subdivisions", 40));
            float each = 1f / subdivisions;
            
            // Load the vectors we're interested in
            foreach (VectorScript vector in script.Vectors)
            {
                float time = vector.GetNumberParam("time", 1f);
                vectors.Add(new SequenceItem<Vector>(vector.GetVector(), time));
            }
            // An open path has one segment per pair of neighbouring points; a loop adds the
            // segment from the last point back to the first.
            for (int i = 0; i < (loop ? vectors.Count : vectors.Count-1); i++)
            {
                // At the ends the neighbour point is repeated so the curve still starts and ends
                // on the given points; a loop takes the last point before the first.
                Vector p0 = (i > 0) ? vectors[i - 1].Data : (loop ? vectors[vectors.Count - 1].Data : vectors[0].Data);
                Vector p1 = vectors[i].Data;
                Vector p2 = vectors[(i + 1) % vectors.Count].Data;
                Vector p3 = (loop) ? vectors[(i + 2) % vectors.Count].Data :
                    ((i < vectors.Count - 2) ? vectors[i + 2].Data : vectors[i + 1].Data);
                // Now calculate the cubic
                Vector current = p1;
                // The parameter starts at one step rather than 0 because the curve at 0 is p1, the
                // point the previous segment ended on; at 1 the formula yields p2.
                for (float j = each; j <= 1f; j += each)
                {
                    // This is the Catmull-Rom spline with tension = 0.5
                    // Representation in the form F = p + tv + t^2a + t^3b
                    Vector p = (p1 * 2 + (p2 - p0) * j + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * j * j +
                        (p1 * 3 + p3 - p0 - p2 * 3) * j * j * j) * 0.5f;
                    if (speed > 0)
                    {
                        float distance = (p - current).Length;
                        float time = distance / speed;
                        path.AddNode(p, time);
                    }
                    else
                    {
                        // Without a speed, a segment spreads the duration of its starting vector
                        // over its points. Time 2 with 40 subdivisions gives each point 0.05.
                        path.AddNode(p, each * vectors[i].Duration);
                    }
                    current = p;
                }
            }
            return path;
        }
    }
}
