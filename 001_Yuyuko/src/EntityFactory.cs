/*
 * Base for factories that create an entity under a parent at a position.
 */
namespace Yuyuko
{
    public abstract class EntityFactory
    {
        public abstract Entity CreateEntity(Entity parent, Vector position);
    }
}
