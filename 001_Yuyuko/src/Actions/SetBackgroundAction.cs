using Yuyuko.Script;

namespace Yuyuko.Actions
{
    /// <summary>
    /// Class <c>SetBackgroundAction</c> overrides the default action so that it can set the current
    /// background from action scripts.
    /// </summary>
    internal class SetBackgroundAction : Action
    {
        private BackgroundFactory _background;

        /// <summary>
        /// Creates an instance of a SetBackgroundAction object.
        /// </summary>
        /// <param name="parent">The owner of this action</param>
        /// <param name="background">The background it sets</param>
        public SetBackgroundAction(Entity parent, BackgroundFactory background)
            :base (parent)
        {
            this._background = background;
        }

        public override void Logic(float duration)
        {
            // A new background is built from the factory every time this action runs.
            GameState.Current.RegisterBackground(_background.GetBackground());
        }
    }

    internal class EndStageAction : Action
    {
        public EndStageAction (Entity parent) : base (parent)
        { }
        
        public override void Logic(float duration)
        {
            GameState.Current.EndState();
        }
    }
}
