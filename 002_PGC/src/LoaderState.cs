/*
 * Loading screen that does one step per Logic call. It first loads each .yyk archive, then lists
 * .png files and caches one texture per frame, and finally starts game generation on a separate
 * thread. That thread writes _status and _genFinished through the callbacks, while Draw shows the
 * current status in upper case, centred over a black rectangle.
 */
using Yuyuko;
using System;

namespace PGC
{
	internal class LoaderState : GameState
	{
		private TextureFont _font = new TextureFont("./data/tiny.xml");
		private TextureFont _font2 = new TextureFont("./data/trebuchet20.xml");
		private string _status;
		private string[] _archiveFileNames;
		private string[] _textureFileNames;
		private int _archivesLoaded;
		private int _texturesLoaded;
		private bool _filesListed;
		private bool _genStarted;
		private IDrawable _bg  = new SimpleRectangle(800, 600, 0, 0, 0, 1);
		private bool _genFinished;

		public LoaderState()
		{
			_archiveFileNames = GameContext.Current.IO.ListFiles("yyk", true);
			// Comparing b with a reverses the usual order, so archives load in descending name
			// order; for example, "b.yyk" loads before "a.yyk".
			Array.Sort(_archiveFileNames, (a, b) => {
				return b.CompareTo(a);
			});
			_status = "Initialising...";
		}

		public override void Draw(float duration, float time)
		{
			base.Draw(duration, time);
			_bg.Draw(Vector.Empty, duration, time);
			System.Drawing.Rectangle textSize = _font.CalculateSize(_status, 12);
			_font.Draw((float)System.Math.Round(GameContext.Current.Screen.Width / 2f - textSize.Width / 2f), (float)System.Math.Round(GameContext.Current.Screen.Height / 2f - textSize.Height / 2f), 12, _status.ToUpper());
		}

		public override void Logic(float duration, float time)
		{
			base.Logic(duration, time);
			if(_archivesLoaded < _archiveFileNames.Length){
				_status = "Loading Archives...";
				GameContext.Current.IO.LoadArchive(_archiveFileNames[_archivesLoaded]);
				_archivesLoaded++;
			}else{
				// The texture list is taken on the frame after the last archive loads, so it
				// reflects the files available once loading is done.
				if(!_filesListed){
					_textureFileNames = GameContext.Current.IO.ListFiles("png", true);
					_filesListed = true;
				}else{
					if(_texturesLoaded < _textureFileNames.Length){
						TextureCache.GetTexture(_textureFileNames[_texturesLoaded]);
						_texturesLoaded++;
						_status = "Loading Textures...";
					}else{
						if(!_genStarted){
							// The flag is set before the thread starts, so later frames never
							// launch a second generation.
							_genStarted = true;
							_status = "Generating Game...";
							System.Threading.Thread setupThread = new System.Threading.Thread(
								new System.Threading.ThreadStart(() => {
									GameGen.Generate(PGC.FileName, new StatusCallback((string status) => {
										_status = status;
									}), new NotifyCallback(() => {
										_genFinished = true;
									}));
								})
							);
							setupThread.Start();
						}else{
							// This state never ends itself; the HandOffState at the end of
							// Generate replaces it.
							if(_genFinished)
								_status = "Launching Game...";
						}
					}
				}
			}
		}
	}
}
