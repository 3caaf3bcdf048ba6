/*
 * Backgrounds for a stage, each drawn in full on every Draw call: one drawable stretched over the
 * screen, or a strip of tiles that scrolls vertically or horizontally. The scrolling kinds keep
 * the tiles in order with their total size. Draw turns the accumulated time into a rounded offset
 * into the strip, then draws tiles from that offset until the screen is covered, repeating tiles
 * by index.
 */
using System;
using System.Collections.Generic;

namespace Yuyuko
{
    /// <summary>
    /// Behaviour for the background of the stage, uses the new drawing system.
    /// </summary>
    public abstract class StageBackground
    {
        /// <summary>
        /// Draw the background of the stage.
        /// </summary>
        /// <param name="duration">The time period since the last draw call.</param>
        /// <param name="time">The current time of the stage.</param>
        public virtual void Draw(float duration, float time)
        {
        }
    }

    public class SimpleBackground : StageBackground
    {
        private IDrawable _drawable;

        public SimpleBackground(IDrawable drawable)
        {
            _drawable = drawable;
        }

        public override void Draw(float duration, float time)
        {
            // Anchored at the bottom-left of Vector.Empty and sized to the whole screen, in the
            // drawable's own colour and blending.
            _drawable.Draw(Vector.Empty, duration, time, 
                    DrawAlignment.BottomLeft,
                    GameContext.Current.Screen.Height, 
                    GameContext.Current.Screen.Width, _drawable.Red, 
                    _drawable.Green, _drawable.Blue, _drawable.Alpha, 
                    _drawable.Blending, 0);
        }
    }

    /// <summary>
    /// Simple vertically scrolling background.
    /// </summary>
    public class VerticalScrollingBackground : StageBackground
    {
        protected SimpleRectangle _bg;
        protected List<IDrawable> _tileList;
        /// <summary>
        /// Array copy of the list, rebuilt on each AddTile, which Draw indexes by tile number
        /// modulo the count.
        /// </summary>
        protected IDrawable[] _tileArray;
        protected float _speed;
        /// <summary>
        /// Sum of all tile heights, the length of one pass through the strip.
        /// </summary>
        protected float _height;
        protected bool _wrap;
        protected float _elapsed;

        public SimpleRectangle Background
        {
            get 
            {
                return _bg;
            }
            set
            {
                _bg = value;
            }
        }

        public float Speed
        {
            get
            {
                return _speed;
            }
            set
            {
                _speed = value;
            }
        }


        /// <summary>
        /// Create a new background constructed of tiles.
        /// </summary>
        public VerticalScrollingBackground()
            : this(true)
        {
        }

        public VerticalScrollingBackground(bool wrap)
        {
            _bg = new SimpleRectangle(1f, 1f, 0f, 0f, 0f, 1f);
            _tileList = new List<IDrawable>();
            _tileArray = new IDrawable[0];
            _elapsed = 0f;
            _wrap = wrap;
        }

        public void AddTile(IDrawable tile)
        {
            AddTile(tile, true);
        }

        public void AddTile(IDrawable tile, bool stretch)
        {
            _tileList.Add(tile);
            _tileArray = _tileList.ToArray();
            _height += tile.Height;
        }

        /// <summary>
        /// Elapsed time grows even before any tile is added. With no tiles the height is 0, and
        /// drawing stops before the modulo and the array indexing.
        /// </summary>
        public override void Draw(float duration, float time)
        {
            _elapsed += duration;
            if (_height == 0)
            {
                return;
            }
            float startY;

            // Wrapping repeats the strip endlessly. Without it the offset stops growing once the
            // last screenful of the strip is reached: height 512, screen height 480 and speed
            // times elapsed of 600 give an offset of 32.
            if (_wrap)
            {
                // The product is rounded to a whole number before wrapping, so tiles are placed at
                // whole-unit offsets.
                startY = (float) (Math.Round(_elapsed * Speed) % _height);
            }
            else
            {
                startY = (float)Math.Round(_elapsed * Speed);
                if (startY > (_height - GameContext.Current.Screen.Height))
                {
                    startY = _height - GameContext.Current.Screen.Height;
                }
            }
            // Worked case: two tiles 256 high, screen height 480, offset 300. The first tile lies
            // fully below the screen and is skipped. The second tile is drawn at -44, then the
            // first at 212 and the second at 468, and the loop stops at 724.
            int i = 0;
            // In this case, the startY is the offset INTO the first tile
            // so we can us it to offset the first tile
            for (float offsetY = startY * -1f; offsetY < GameContext.Current.Screen.Height; )
            {
                IDrawable tile = _tileArray[i % _tileArray.Length];
                // startY is what remains of the offset. A tile is drawn once the remaining offset
                // no longer exceeds its height, so tiles entirely below the bottom edge are not
                // drawn.
                if (startY <= tile.Height)
                {
                    tile.Draw(Vector.CreateCartesian(0, offsetY), duration, time, 
                            DrawAlignment.BottomLeft, tile.Height, 
                            tile.Width, tile.Red, tile.Green, tile.Blue, tile.Alpha,
                            tile.Blending, 0);
                }
                // Remove the offset from the offset
                startY -= tile.Height;
                offsetY += tile.Height;
                i++;
            }
        }

    }

    /// <summary>
    /// Simple horizontally scrolling background.
    /// </summary>
    public class HorizontalScrollingBackground : StageBackground
    {
        protected SimpleRectangle _bg;
        protected List<IDrawable> _tileList;
        protected IDrawable[] _tileArray;
        protected float _speed;
        protected float _width;
        protected bool _wrap;
        protected float _elapsed;

        /// <summary>
        /// Tint applied to every tile in place of the tiles' own colour; all four values default to
        /// 1.
        /// </summary>
        private float _red = 1.0f;
        private float _blue = 1.0f;
        private float _green = 1.0f;
        private float _alpha = 1.0f;

        public float Red
        {
            get { return _red; }
            set { _red = value; }
        }

        public float Green
        {
            get { return _green; }
            set { _green = value; }
        }

        public float Blue
        {
            get { return _blue; }
            set { _blue = value; }
        }

        public float Alpha
        {
            get { return _alpha; }
            set { _alpha = value; }
        }

        public SimpleRectangle Background
        {
            get 
            {
                return _bg;
            }
            set
            {
                _bg = value;
            }
        }

        public float Speed
        {
            get
            {
                return _speed;
            }
            set
            {
                _speed = value;
            }
        }

        /// <summary>
        /// Create a new background constructed of tiles.
        /// </summary>
        public HorizontalScrollingBackground()
            : this(true)
        {
        }

        public HorizontalScrollingBackground(bool wrap)
        {
            _bg = new SimpleRectangle(1f, 1f, 0f, 0f, 0f, 1f);
            _tileList = new List<IDrawable>();
            _tileArray = new IDrawable[0];
            _elapsed = 0f;
            _wrap = wrap;
        }

        public void AddTile(IDrawable tile)
        {
            AddTile(tile, true);
        }

        public void AddTile(IDrawable tile, bool stretch)
        {
            _tileList.Add(tile);
            _tileArray = _tileList.ToArray();
            _width += tile.Width;
        }

        /// <summary>
        /// Same scheme as the vertical background, along x. The offset comes from elapsed time and
        /// Speed, and it wraps modulo the total width or stops at the last screen width. Tiles are
        /// then drawn left to right until the screen width is covered.
        /// </summary>
        public override void Draw(float duration, float time)
        {
            _elapsed += duration;
            if (_width == 0)
            {
                return;
            }
            float startX;

            if (_wrap)
            {
                startX = (float) (Math.Round(_elapsed * Speed) % _width);
            }
            else
            {
                startX = (float)Math.Round(_elapsed * Speed);
                if (startX > (_width - GameContext.Current.Screen.Width))
                {
                    startX = _width - GameContext.Current.Screen.Width;
                }
            }
            int i = 0;
            // In this case, the startX is the offset INTO the first tile
            // so we can us it to offset the first tile
            for (float offsetX = startX * -1f; offsetX < GameContext.Current.Screen.Width;)
            {
                IDrawable tile = _tileArray[i % _tileArray.Length];
                if (startX <= tile.Width)
                {
                    // Tiles sit at the context's vertical Offset, so the strip follows that offset
                    // vertically while scrolling horizontally.
                    tile.Draw(Vector.CreateCartesian(offsetX,
                        GameContext.Current.Offset.Y), duration, time,
                            DrawAlignment.BottomLeft, tile.Height,
                            tile.Width, _red, _green, _blue, _alpha,
                            tile.Blending, 0);
                }
                // Remove the offset from the offset
                startX -= tile.Width;
                offsetX += tile.Width;
                i++;
            }
        }
    }
}
