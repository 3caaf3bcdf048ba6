/*
 * Shows a speech bubble once: on its first Logic call it registers a SpeechEffect for its entity
 * that waits 1 and then shows for 3, and later calls do nothing.
 */
using Yuyuko;

namespace PGC
{
	public class SpeechBehaviour : Behaviour
	{
		private bool _done;
		private string _text;

		public SpeechBehaviour(Entity parent, string text) : base(parent)
		{
			_text = text; 
		}

		public override void Logic(float duration, float time)
		{
			if(!_done){
				GameState.Current.RegisterEffect(new SpeechEffect(Parent, _text, 1, 3));
				_done = true;
			}
		}
	}
}
