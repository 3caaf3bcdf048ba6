/*
 * Holds game-wide state behind a lazily created Current instance. That state includes static
 * display settings and a shared Random, screen and arena rectangles, live counters and flags, and
 * a persisted copy of counters and flags kept in score.dat. The constructor loads the persisted
 * values and copies them into the live dictionaries. Reset clears the live values and applies the
 * persisted ones again. PersistCounter and PersistFlag copy a live value into the persisted set
 * and rewrite the whole file. Music calls go straight to SDL.NET's MusicPlayer, with periods given
 * in seconds.
 */
using SdlDotNet.Core;
using SdlDotNet.Audio;
using SdlDotNet.Graphics;

using System;
using System.Drawing;
using System.IO;
using System.Xml;

using System.Collections.Generic;

using Yuyuko.Script;
using Yuyuko.IO;

namespace Yuyuko
{
	public class GameContext
	{
		private static Random _random = new Random();
		private static GameContext _current;
		private static object _currentLock = new Object();
		/// <summary>
		/// This field is static but is assigned in every constructor, so the most recently built
		/// GameContext decides what IO returns for all instances.
		/// </summary>
		private static FileAccess _fileAccess;
		private static int _lastTexture;
		private static bool _fullScreen = false;
		private static bool _textureCompression = false;
		private static int _bitDepth;
		
		protected Rectangle _screen;
		protected Rectangle _arena;
		protected Vector _offset;
		protected List<string> _debugList;
		protected Dictionary<string, float> _counters;
		protected Dictionary<string, bool> _flags;
		protected Dictionary<string, float> _persistCounters;
		protected Dictionary<string, bool> _persistFlags;
		protected Entity _root = new Entity();
		
		protected PlayerEntity _player;
		
		protected float _difficulty;
		protected LibraryScript _library;
		
		public GameContext() : this(new Rectangle(0, 0, 800, 600), new Rectangle(0, 0, 800, 600))
		{
		}
		
		public GameContext(Rectangle screen, Rectangle arena)
		{			
			_screen = screen;
			_arena = arena;
			// The arena's position relative to the screen. For example, a screen at (0,0) and an
			// arena at (32,16) give an offset of (32,16).
			_offset = Vector.CreateCartesian(_arena.X - _screen.X, _arena.Y - screen.Y);
			_debugList = new List<string>();
			// All four dictionaries compare keys case-insensitively. "Score" and "score" are
			// therefore one entry, live or persisted.
			_counters = new Dictionary<string, float>(StringComparer.InvariantCultureIgnoreCase);
			_flags = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
			_persistCounters = new Dictionary<string, float>(StringComparer.InvariantCultureIgnoreCase);
			_persistFlags = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
			
			// Loading must come after the persisted dictionaries exist. The update that follows
			// copies the saved values into the live counters and flags.
			LoadPersistentVariables();
			UpdatePersistentVariables();
			
			_fileAccess = new FileAccess("./data/", true);

			
			_player = PlayerEntity.Empty;
			Library = new LibraryScript();
		}		
		
		/// <summary>
		/// After a reset, only persisted counters and flags keep values. Difficulty, Library, Root
		/// and the static settings are left as they are.
		/// </summary>
		public void Reset()
		{
			_player = PlayerEntity.Empty;
			_counters.Clear();
			_flags.Clear();
			UpdatePersistentVariables();
		}
		
		public static bool FullScreen
		{
			get { return _fullScreen; }
			set { _fullScreen = value; }
		}
		
		public static bool TextureCompression
		{
			get { return _textureCompression; }
			set { _textureCompression = value; }
		}
		
		public static int BitDepth
		{
			get { return _bitDepth; }
			set { _bitDepth = value; }
		}
		
		public virtual Entity Root
		{
			get { return _root; }
		}


		public static int LastTexture
		{
			get { return _lastTexture; }
			set { _lastTexture = value; }
		}
		
		public virtual float Difficulty
		{
			get { return _difficulty; }
			set { _difficulty = value; }			
		}
		
		
		public virtual FileAccess IO
		{
			get { return _fileAccess; }
		}

		public virtual Rectangle Screen
		{
			get { return _screen; }
		}
		
		public virtual Rectangle Arena
		{
			get { return _arena; }
		}
		
		public virtual Vector Offset
		{
			get { return _offset; }
		}
		
		public virtual PlayerEntity Player
		{
			get { return _player; }
			set { _player = value; }
		}
		
		public virtual List<string> DebugList
		{
			get { return _debugList; }
		}
		
		public virtual Dictionary<string, float> Counters
		{
			get { return _counters; }			
		}
		
		public virtual Dictionary<string, bool> Flags
		{
			get { return _flags; }			
		}
		
		public virtual LibraryScript Library
		{
			get { return _library; }
			set{ _library = value; }
		}
		
		public void Debug(string text)
		{
			_debugList.Add(text);
		}

		public void PlayMusic(string name)
		{
			PlayMusic(name, 0);
		}
	
		public void PlayMusic(string name, float period)
		{
			Music music = MusicCache.GetMusic(name);
			MusicPlayer.CurrentMusic = music;
			// The period in seconds becomes milliseconds, so 1.5 gives 1500 and the one-argument
			// overload gives 0. A loop count of -1 asks SDL_mixer to loop endlessly.
			MusicPlayer.FadeIn(-1, (int)Math.Round(period*1000));
			MusicPlayer.QueuedMusic = music;
		}

		public void StopMusic()
		{
			StopMusic(0);
		}

		
		public void StopMusic(float period)
		{
			// Same seconds-to-milliseconds rounding as PlayMusic; a period of 0 requests a
			// zero-length fade.
			MusicPlayer.Fadeout((int)Math.Round(period*1000));
		}
		
		public int MusicVolume
		{
			get { return MusicPlayer.Volume; }
			set { MusicPlayer.Volume = value; }
		}
		
		#region Static functions
		public static float GetRandomFloat()
		{
			return (float)_random.NextDouble();
		}
		
		/// <summary>
		/// Returns a value in the range 0 up to, but not including, maxValue. A negative maxValue
		/// gives a non-positive result.
		/// </summary>
		public static float GetRandomFloat(float maxValue)
		{
			return GetRandomFloat() * maxValue;
		}
		
		public static int GetRandomInt()
		{
			return _random.Next();
		}
		
		/// <summary>
		/// Returns 0 through maxValue - 1. Random.Next throws ArgumentOutOfRangeException when
		/// maxValue is negative.
		/// </summary>
		public static int GetRandomInt(int maxValue)
		{
			return _random.Next(maxValue);
		}
		#endregion Static functions
		
		#region Static properties
		/// <summary>
		/// On first read, the lock is taken and checked again so that only one default 800x600
		/// context is created. The setter replaces the instance directly without taking the lock.
		/// </summary>
		public static GameContext Current
		{
			get
			{
				if (_current ==  null)
				{
					lock(_currentLock)
					{
						if (_current ==  null)
						{
							_current = new GameContext();
						}
					}
				}
				
				return _current;
			}

			set { _current = value; }
		}
		
		#endregion Static properties
		
		#region Persistence methods
		/// <summary>
		/// When score.dat is absent, the persisted dictionaries are left untouched. Otherwise they
		/// are cleared and refilled. A duplicate name (ignoring case), a missing name attribute or
		/// text that float.Parse or bool.Parse rejects will throw.
		/// </summary>
		public void LoadPersistentVariables()
		{
			AssetFile assets = new AssetFile();

			if (System.IO.File.Exists(@"./score.dat"))
			{
				assets.Load(@"./score.dat");
				XmlNode persist = assets.GetXml(@"persist/score.xml");
			
				_persistCounters.Clear();
				_persistFlags.Clear();
			
				foreach(XmlNode counter in persist.SelectNodes("counter"))
				{
					_persistCounters.Add(counter.Attributes["name"].Value, float.Parse(counter.InnerText));
				}
			
				foreach(XmlNode flag in persist.SelectNodes("flag"))
				{
					_persistFlags.Add(flag.Attributes["name"].Value, bool.Parse(flag.InnerText));
				}				
			}
		}
		
		/// <summary>
		/// Builds a persist document holding a counter element or flag element for each persisted
		/// entry, with its name attribute and text value. The whole of score.dat is then
		/// overwritten on every call.
		/// </summary>
		public void SavePersistentVariables()
		{
			AssetFile assets = new AssetFile();
			
			XmlDocument persist = new XmlDocument();
			persist.AppendChild(persist.CreateElement("persist"));
			XmlNode node = persist.DocumentElement;
			XmlNode newnode;
			
			foreach(KeyValuePair<string, float> counter in _persistCounters)
			{
				newnode = persist.CreateElement("counter");
				newnode.Attributes.Append(persist.CreateAttribute("name"));
				newnode.Attributes["name"].Value = counter.Key;
				// ToString here and float.Parse in the loader both use the current culture, so the
				// values read back correctly under that same culture.
				newnode.InnerText = counter.Value.ToString();
				node.AppendChild(newnode);
			}
			
			foreach(KeyValuePair<string, bool> flag in _persistFlags)
			{
				newnode = persist.CreateElement("flag");
				newnode.Attributes.Append(persist.CreateAttribute("name"));
				newnode.Attributes["name"].Value = flag.Key;
				newnode.InnerText = flag.Value.ToString();
				node.AppendChild(newnode);
			}
			
			assets.PutXml(node, @"score.xml", "persist");
			assets.Save(@"./score.dat");			
		}
		
		/// <summary>
		/// Copies each persisted value over the live one, adding any key that is missing. Live
		/// entries with no persisted value are kept.
		/// </summary>
		public void UpdatePersistentVariables()
		{
			foreach(KeyValuePair<string, float> counter in _persistCounters)
			{
				if (_counters.ContainsKey(counter.Key))
				{
					_counters[counter.Key] = counter.Value;
				}
				else
				{
					_counters.Add(counter.Key, counter.Value);
				}
			}
			
			foreach(KeyValuePair<string, bool> flag in _persistFlags)
			{
				if (_flags.ContainsKey(flag.Key))
				{
					_flags[flag.Key] = flag.Value;
				}
				else
				{
					_flags.Add(flag.Key, flag.Value);
				}
			}			
		}
		
		
		/// <summary>
		/// Does nothing when no live counter has this name. Otherwise it copies the value and saves
		/// at once, so every call costs a full file write.
		/// </summary>
		public void PersistCounter(string name)
		{
			if (!_counters.ContainsKey(name))
				return;
			
			if (_persistCounters.ContainsKey(name))
				_persistCounters[name] = _counters[name];
			else
				_persistCounters.Add(name, _counters[name]);
			
			SavePersistentVariables();
		}
		
		public void PersistFlag(string name)
		{
			if (!_flags.ContainsKey(name))
				return;
			
			if (_persistFlags.ContainsKey(name))
				_persistFlags[name] = _flags[name];
			else
				_persistFlags.Add(name, _flags[name]);
			
			SavePersistentVariables();
		}
		#endregion Persistence methods
	}
}
