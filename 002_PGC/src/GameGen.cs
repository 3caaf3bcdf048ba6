/*
 * Builds a whole game from one text file. The file's text feeds both a NumberFeeder and a
 * TextAnalysis, and DefaultGenerator turns them into a player, backgrounds, enemies, bullets and a
 * stage, all registered in the shared library. Every generator call draws from the same feeder, so
 * the order of these calls decides which numbers each step receives. status reports progress,
 * notify fires once every asset is registered, and the final step hands off to a menu titled with
 * the file's name without its extension.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Yuyuko;
using Yuyuko.Script;

namespace PGC
{
	public class GameGen
	{
		public static void Generate(string fileName, StatusCallback status, NotifyCallback notify)
		{
			status("Reading Input File...");
			StreamReader r = new StreamReader(fileName);
			string input = r.ReadToEnd();
			r.Close();
			status("Analysing Input File...");
			NumberFeeder numbers = new NumberFeeder(input);
			TextAnalysis text = new TextAnalysis(input);
			status("Creating Game Parameters...");
			AssetGenerator gen = new DefaultGenerator();
			gen.SetGameParameters(numbers, text);
			status("Creating Player...");
			GameContext.Current.Player = gen.GetPlayer(numbers, text);
			GameContext.Current.Library.Backgrounds.Add("pgc", gen.GetBackground(numbers, text).GetFactory());
			GameContext.Current.Library.BackgroundResolvers.Add(gen.GetBackgroundResolver(numbers, text));
			GameContext.Current.Library.BehaviourResolvers.Add(new PGCBehaviourResolver());
			status("Creating Enemies...");
			List<EnemyScript> enemies = gen.GetEnemies(numbers, text);
			foreach(EnemyScript script in enemies){
				GameContext.Current.Library.Enemies.Add(script.Name, script);
			}
			status("Creating Bullets...");
			List<BulletScript> bullets = gen.GetBullets(numbers, text);
			foreach(BulletScript script in bullets){
				GameContext.Current.Library.Bullets.Add(script.Name, script);
			}
			status("Creating Stage...");
			StageScript stage = gen.GetStage(numbers, text);
			GameContext.Current.Library.Stages.Add(stage.Name, stage);
			notify();
			string name = Path.GetFileNameWithoutExtension(fileName);
			GameState.Current.HandOffState(new MenuState(gen.GetTitleBackground(numbers, text), name));
		}
	}
}
