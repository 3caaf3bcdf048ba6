/*
 * Replaces the context's player with a new entity created under the context root at the stored
 * position. Because of the as cast, a result that is not a PlayerEntity sets Player to null.
 */
namespace Yuyuko.Actions
{
    public class SetPlayerAction : Action
    {
        private PlayerFactory _playerFactory;
        private Vector _position;

        public SetPlayerAction(Entity parent, PlayerFactory playerFactory, Vector position) : base(parent)
        {
            _playerFactory = playerFactory;
            _position = position;
        }

        public override void Logic(float duration)
        {
            GameContext.Current.Player = _playerFactory.CreateEntity(GameContext.Current.Root, _position) as PlayerEntity;
        }
    }
}
