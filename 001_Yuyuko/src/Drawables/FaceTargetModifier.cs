/*
 * Decorates another drawable so it turns toward a target. Before passing the draw on, it adds the
 * angle of the direction from the drawn point to the target.
 */
namespace Yuyuko.Drawables
{
    /// <summary>
    /// Rotates the inner drawable to face a target
    /// </summary>
    public class FaceTargetModifier : DrawModifier
    {
        private ITarget _target;

        public FaceTargetModifier(ITarget faceTarget, IDrawable inner)
            : base(inner)
        {
            _target = faceTarget;
        }

        public override void Draw(Vector position, float duration, float time, DrawAlignment alignment, float height, float width, float red, float green, float blue, float alpha, DrawBlending blending, float angle)
        {
            // The context offset is taken off the draw position before the target computes its
            // direction from that point.
            Vector directionToFace = _target.GetTargetDirection(position - GameContext.Current.Offset);

            base.Draw(position, duration, time, alignment, height, width, red, green, blue, alpha, blending, angle + directionToFace.Angle);
        }
    }
}
