/*
 * Supplies the default look and sound of a generated game, with every choice drawn from the shared
 * NumberFeeder so the same input text gives the same game. SetGameParameters registers the
 * textures, the "explode" effect and the sounds that the later methods refer to by name; GameGen
 * calls it before anything else. Each override takes the base class result first and then
 * decorates it, so the base draws come before this class's draws in the feeder stream. The three
 * Score methods return a fixed 1 whatever the text holds.
 */
using Yuyuko;
using Yuyuko.Script;
using Yuyuko.Drawables;
using System.Collections.Generic;

namespace PGC
{
	public class DefaultGenerator : BaseGenerator
	{
		/// <summary>
		/// Built once in SetGameParameters, and also stored in the effect library under the name
		/// "explode".
		/// </summary>
		private EffectScript _explosionScript;

		/// <summary>
		/// The text is ignored and the score is constant; the same holds for the two methods below.
		/// </summary>
		public override int ScorePlayer(TextAnalysis  text)
		{
			return 1;
		}

		public override int ScoreBackground(TextAnalysis  text)
		{
			return 1;
		}

		public override int ScoreEnemies(TextAnalysis  text)
		{
			return 1;
		}



		public override void SetGameParameters(NumberFeeder  numbers, TextAnalysis  text)
		{
			base.SetGameParameters(numbers, text);

			// Each texture is added with the same string as both arguments, so sprites below name
			// a texture simply by its path.
			GameContext.Current.Library.Textures.Add("./default/p-base-1.png", "./default/p-base-1.png");
			GameContext.Current.Library.Textures.Add("./default/p-base-2.png", "./default/p-base-2.png");
			GameContext.Current.Library.Textures.Add("./default/p-base-3.png", "./default/p-base-3.png");
			GameContext.Current.Library.Textures.Add("./default/p-base-4.png", "./default/p-base-4.png");
			GameContext.Current.Library.Textures.Add("./default/p-c-1.png", "./default/p-c-1.png");
			GameContext.Current.Library.Textures.Add("./default/p-c-2.png", "./default/p-c-2.png");
			GameContext.Current.Library.Textures.Add("./default/p-c-3.png", "./default/p-c-3.png");
			GameContext.Current.Library.Textures.Add("./default/p-e-1.png", "./default/p-e-1.png");
			GameContext.Current.Library.Textures.Add("./default/p-e-2.png", "./default/p-e-2.png");
			GameContext.Current.Library.Textures.Add("./default/p-e-3.png", "./default/p-e-3.png");
			GameContext.Current.Library.Textures.Add("./default/p-w-1.png", "./default/p-w-1.png");
			GameContext.Current.Library.Textures.Add("./default/p-w-2.png", "./default/p-w-2.png");
			GameContext.Current.Library.Textures.Add("./default/p-w-3.png", "./default/p-w-3.png");
			GameContext.Current.Library.Textures.Add("./default/e-base-1.png", "./default/e-base-1.png");
			GameContext.Current.Library.Textures.Add("./default/e-base-2.png", "./default/e-base-2.png");
			GameContext.Current.Library.Textures.Add("./default/e-base-3.png", "./default/e-base-3.png");
			GameContext.Current.Library.Textures.Add("./default/e-a-1.png", "./default/e-a-1.png");
			GameContext.Current.Library.Textures.Add("./default/e-a-2.png", "./default/e-a-2.png");
			GameContext.Current.Library.Textures.Add("./default/e-a-3.png", "./default/e-a-3.png");
			GameContext.Current.Library.Textures.Add("./default/e-a-4.png", "./default/e-a-4.png");
			GameContext.Current.Library.Textures.Add("./default/e-a-5.png", "./default/e-a-5.png");
			GameContext.Current.Library.Textures.Add("./default/e-a-6.png", "./default/e-a-6.png");
			GameContext.Current.Library.Textures.Add("./default/e-a-7.png", "./default/e-a-7.png");
			GameContext.Current.Library.Textures.Add("./default/b-1.png", "./default/b-1.png");
			GameContext.Current.Library.Textures.Add("./default/b-2.png", "./default/b-2.png");
			GameContext.Current.Library.Textures.Add("./default/b-3.png", "./default/b-3.png");
			GameContext.Current.Library.Textures.Add("./default/b-4.png", "./default/b-4.png");
			GameContext.Current.Library.Textures.Add("./default/b-5.png", "./default/b-5.png");

			GameContext.Current.Library.Textures.Add("./default/sky.png", "./default/sky.png");
			GameContext.Current.Library.Textures.Add("./default/bg-c-1.png", "./default/bg-c-1.png");
			GameContext.Current.Library.Textures.Add("./default/bg-c-2.png", "./default/bg-c-2.png");
			GameContext.Current.Library.Textures.Add("./default/bg-r-0.png", "./default/bg-r-0.png");
			GameContext.Current.Library.Textures.Add("./default/bg-r-1.png", "./default/bg-r-1.png");
			GameContext.Current.Library.Textures.Add("./default/bg-r-2.png", "./default/bg-r-2.png");
			GameContext.Current.Library.Textures.Add("./default/bg-r-3.png", "./default/bg-r-3.png");
			GameContext.Current.Library.Textures.Add("./default/bg-m-1.png", "./default/bg-m-1.png");
			GameContext.Current.Library.Textures.Add("./default/bg-m-2.png", "./default/bg-m-2.png");
			GameContext.Current.Library.Textures.Add("./default/bg-m-3.png", "./default/bg-m-3.png");
			GameContext.Current.Library.Textures.Add("./default/bg-m-4.png", "./default/bg-m-4.png");
			GameContext.Current.Library.Textures.Add("./default/bg-m-5.png", "./default/bg-m-5.png");
			GameContext.Current.Library.Textures.Add("./default/bg-m-6.png", "./default/bg-m-6.png");
			GameContext.Current.Library.Textures.Add("./default/bg-m-7.png", "./default/bg-m-7.png");
			GameContext.Current.Library.Textures.Add("./default/bg-m-8.png", "./default/bg-m-8.png");
			GameContext.Current.Library.Textures.Add("./default/bg-m-9.png", "./default/bg-m-9.png");
			GameContext.Current.Library.Textures.Add("./default/bg-m-10.png", "./default/bg-m-10.png");
			GameContext.Current.Library.Textures.Add("./default/stars1.png", "./default/stars1.png");
			GameContext.Current.Library.Textures.Add("./default/stars2.png", "./default/stars2.png");
			GameContext.Current.Library.Textures.Add("./default/earth.png", "./default/earth.png");

			GameContext.Current.Library.Textures.Add("./default/explosion-1.png", "./default/explosion-1.png");
			GameContext.Current.Library.Textures.Add("./default/explosion-2.png", "./default/explosion-2.png");
			GameContext.Current.Library.Textures.Add("./default/explosion-3.png", "./default/explosion-3.png");

			// The explosion cycles three frames, each given 0.1; the three together equal the 0.3
			// period set below.
			_explosionScript = new EffectScript();
			_explosionScript.Type = "expandfade";
			SpriteScript explosionVariants = new SpriteScript();
			explosionVariants.SetProperty("type", "animated");
			SpriteScript[] explosionFrames = new SpriteScript[3];
			// One size is drawn for all three frames, so the explosion keeps its dimensions while
			// animating; the value lies from 50 to 150 inclusive, since GetRange adds 50 to a
			// 0..100 draw.
			int explosionSize = numbers.GetRange(50, 150);
			// i runs from 1 to 3 to match the explosion-1..3 file names, and the frames are stored
			// at indices 0..2.
			for(int i = 1; i < 4; i++)
			{
				SpriteScript image = new SpriteScript(explosionSize, explosionSize, 1f, 1f, 1f, 1f);
				image.SetProperty("type", "simple");
				image.Sprite = string.Format("./default/explosion-{0}.png", i);
				explosionFrames[i - 1] = image;
			}
			explosionVariants.Items.Add(0, new KeyValuePair<float, ScriptElement>(0.1f, explosionFrames[0]));
			explosionVariants.Items.Add(1, new KeyValuePair<float, ScriptElement>(0.1f, explosionFrames[1]));
			explosionVariants.Items.Add(2, new KeyValuePair<float, ScriptElement>(0.1f, explosionFrames[2]));
			_explosionScript.SetParameter("sprite", explosionVariants);
			_explosionScript.SetParameter("period", "0.3");
			GameContext.Current.Library.Effects.Add("explode", _explosionScript);

			// The returned sounds are discarded; these calls only warm the cache before the first
			// shot or death plays.
			SoundCache.GetSound("./default/die.wav");
			SoundCache.GetSound("./default/fire1.wav");
			SoundCache.GetSound("./default/fire2.wav");
			SoundCache.GetSound("./default/fire3.wav");
			SoundCache.GetSound("./default/fire4.wav");
		}

		/// <summary>
		/// Events["death"] is indexed directly, so the base script must already hold a list under
		/// that key. The effect action is added before the sound action.
		/// </summary>
		public override EnemyScript GetEnemy(NumberFeeder  numbers, TextAnalysis  text, int grade)
		{
			EnemyScript script = base.GetEnemy(numbers, text, grade);

			ActionScript effectAction = new ActionScript();
			effectAction.Type = "effect";
			effectAction.SetParameter("effect", "explode");
			script.Events["death"].Add(effectAction);

			ActionScript soundAction = new ActionScript();
			soundAction.Type = "sound";
			soundAction.SetParameter("sound", "./default/die.wav");
			script.Events["death"].Add(soundAction);

			return script;
		}

		/// <summary>
		/// Appends a music action to the base start-of-stage event so the battle track begins with
		/// the stage.
		/// </summary>
		public override StageEventScript GetStartStageEvent(NumberFeeder numbers, TextAnalysis text)
		{
			StageEventScript e = base.GetStartStageEvent(numbers, text);

			ActionScript playMusicAction = new ActionScript();
			playMusicAction.Type = "playmusic";
			playMusicAction.SetParameter("music", "./default/battle.ogg");
			e.Actions.Add(playMusicAction);

			return e;
		}


		public override PlayerEntity GetPlayer(NumberFeeder numbers, TextAnalysis text)
		{
			PlayerEntity player = base.GetPlayer(numbers, text);

			// The base part is drawn from 1..4 and is always present; the weapon, engine and
			// cockpit values are drawn from 0..3, and 0 leaves that part out. All four draws
			// happen whatever their values, so later draws stay aligned. For example, base 2,
			// weapon 0, engine 3 and cockpit 1 give p-e-3, p-c-1 and p-base-2 with no weapon.
			// Parts are added in the order engine, cockpit, base, weapon.
			int baseVersion = numbers.GetRange(1, 4);
			int weaponVersion = numbers.GetRange(0, 3);
			int engineVersion = numbers.GetRange(0, 3);
			int cockpitVersion = numbers.GetRange(0, 3);

			CompositeDrawable model = new CompositeDrawable();
			if(engineVersion > 0)
				model.AddPart(new Sprite(string.Format("./default/p-e-{0}.png", engineVersion)));
			if(cockpitVersion > 0)
				model.AddPart(new Sprite(string.Format("./default/p-c-{0}.png", cockpitVersion)));
			model.AddPart(new Sprite(string.Format("./default/p-base-{0}.png", baseVersion)));
			if(weaponVersion > 0)
				model.AddPart(new Sprite(string.Format("./default/p-w-{0}.png", weaponVersion)));
			player.SetDrawable(model);
			return player;
		}

		public override SpriteScript GetEnemySprite(NumberFeeder  numbers, TextAnalysis  text, int width, int grade){
			SpriteScript composite = new SpriteScript();
			composite.SetProperty("type", "composite");

			// baseColour picks which channel gets the main value (0.40..0.70), and the other two
			// channels get the alt value (0.3..0.6). For example, baseColour 2 with main 0.55 and
			// alt 0.4 gives a tint of 0.4, 0.55, 0.4.
			int baseColour = numbers.GetRange(1, 3);
			float mainHue = numbers.GetRange( 40, 70) / 100.0f;
			float altHue = numbers.GetRange(3, 6) / 10.0f;
			composite.Red = (baseColour == 1)? mainHue : altHue;
			composite.Green = (baseColour == 2)? mainHue : altHue;
			composite.Blue = (baseColour == 3)? mainHue : altHue;

			int bodyVersion = numbers.GetRange(1, 3);
			SpriteScript body = new SpriteScript();
			body.SetProperty("type", "simple");
			body.Sprite = string.Format("./default/e-base-{0}.png", bodyVersion);
			composite.Items.Add(0, new KeyValuePair<float, ScriptElement>(1f, body));

			// Grade 0 or lower allows one adornment slot, grades 1 and 2 allow two, and grade 3 or
			// higher allows three.
			int maxJewels = (grade < 1)? 1 : ((grade < 3)? 2: 3);
			for(int i = 0; i < maxJewels; i++){
				// A draw of 0 leaves the slot empty and skips the two colour draws below, which
				// shifts every later value. Draws from 1 to 7 pick e-a-1..7.
				int v = numbers.GetRange(0, 7);
				if(v > 0){
					SpriteScript adorn = new SpriteScript();
					adorn.SetProperty("type", "simple");
					adorn.Sprite = string.Format("./default/e-a-{0}.png", v);
					// Adornments keep the body's channel choice but redraw the main value
					// (0.40..0.60) and the alt value (0.5..1.0).
					mainHue = numbers.GetRange(40, 60) / 100.0f;
					altHue = numbers.GetRange(5, 10) / 10.0f;
					adorn.Red = ((baseColour == 1)? mainHue : altHue);
					adorn.Green = ((baseColour == 2)? mainHue : altHue);
					adorn.Blue = ((baseColour == 3)? mainHue : altHue);
					// Each adornment goes in under its own slot's key, after the body's 0.
					composite.Items.Add(i + 1, new KeyValuePair<float, ScriptElement>(1f, adorn));
				}
			}
			return composite;
		}

		public override SpriteScript GetBulletSprite(NumberFeeder  numbers, TextAnalysis  text, int width, int grade){
			// Grades below 3 get a square, untinted sprite b-1..3 at 64 × width/40 per side; for
			// example, width 20 gives 32 by 32.
			if(grade < 3){
				float scale = width / 40f;
				SpriteScript image = new SpriteScript(64 * scale, 64 * scale, 1f, 1f, 1f, 1f);
				image.SetProperty("type", "simple");
				int version = numbers.GetRange(1, 3);
				image.Sprite = string.Format("./default/b-{0}.png", version);
				return image;
			}else{
				// Grade 3 and above gets a directional sprite b-4 or b-5 at 128 by 32 scaled by
				// width/18, tinted with three independent channel values from 0.6 to 1.0. Width 18
				// gives exactly 128 by 32.
				float scale = width / 18f;
				float redHue = numbers.GetRange(60, 100) / 100f;
				float greenHue = numbers.GetRange(60, 100) / 100f;
				float blueHue = numbers.GetRange(60, 100) / 100f;
				SpriteScript image = new SpriteScript(128 * scale, 32 * scale, redHue, greenHue, blueHue, 1f);
				image.SetProperty("type", "simple");
				image.Directional = true;
				int version = numbers.GetRange(4, 5);
				image.Sprite = string.Format("./default/b-{0}.png", version);
				return image;
			}
		}


		/// <summary>
		/// The resolver keeps this generator's feeder, so each background it makes later keeps
		/// drawing from the same stream.
		/// </summary>
		public override PluginBackgroundResolver GetBackgroundResolver(NumberFeeder  numbers, TextAnalysis  text){
			return new TestBackgroundResolver(numbers, text);
		}


		public override StageBackground GetTitleBackground(NumberFeeder  numbers, TextAnalysis  text){
			// One draw from 1 to 100; only 50 puts the scrolling stage background behind the
			// title, and every other value gives the star and earth title screen.
			if(numbers.GetRange(1, 100) != 50){
				return new TestTitleBackground(numbers, text);
			}else{
				return new TestBackground(numbers, text);
			}
		}
	}
}
