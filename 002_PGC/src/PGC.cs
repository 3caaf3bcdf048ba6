using System;

using Yuyuko;

using SdlDotNet.Core;
using Tao.OpenGl;

using System.Drawing;
using System.IO;

namespace PGC
{
	public class PGC : Game
	{
		/// <summary>
		/// Static so the menu and loader can read or swap the story file without holding the game
		/// instance; the constructor overwrites this default.
		/// </summary>
		private static string _filename = "./source/The Raven.txt";
		private static string _hash = string.Empty;
		
		public PGC(string file)
		{
			_filename = file;
		}
		
		public static string FileName
		{
			set { _filename = value; }
			get { return _filename; }
		}
		
		public static string FileHash
		{
			set { _hash = value; }
			get { return _hash; }
		}
		
		public override string Title
		{
			get
			{
				// Keeps only the part after the last '/', so a path using only backslashes is
				// shown whole.
				string file = FileName.Substring(FileName.LastIndexOf('/')+1);
				return String.Format("Compendium - {0}", file);
			}
		}
		
		[STAThread]
		public static void Main(string[] args)
		{
			TextureCache.NewTextureContext("game");
			
			// The working directory is captured and restored so relative asset paths such as
			// "./source" and "./default" still resolve from the start folder.
			string path = Directory.GetCurrentDirectory();
			
			string file = "./source/The Raven.txt";
			// A missing or unreadable argument falls back silently to the bundled default story.
			if(args.Length > 0 && File.Exists(args[0]))
				file = args[0];
			
			Directory.SetCurrentDirectory(path);
			
			PGC session = new PGC(file);
			session.Run();
		}
	
		/* The Initialise() method is called before the game starts.  This method 
		 * should initialise the GameContext - setting the screen and arena
		 * resolutions/locations, as well as setting the game difficulty and any 
		 * default counters that will be used - and the GameState.  Libraries
		 * should be loaded here, as well as any preliminary setup you might need. */
		public override void Initialise()
		{
			// Create a new game context
			// Specify 800x600 game screen and 550x550 arena size (at coordinates 25,25)
			GameContext.Current = new GameContext(new Rectangle(0,0,800,600), new Rectangle(25,25,550,550))
			{
				Difficulty = 0.5f	// Set a default difficulty
			};
			
			// Set the filtering mode (nearest-neighbour)
			GameContext.Current.Counters.Add("YYK.TextureFilter", Gl.GL_NEAREST);
			
			// Set the current state
			GameState.Current = new LoaderState();
		}
		
	}
}
