using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Tao.OpenGl;
using System.Xml;
using System.IO;

namespace Yuyuko
{
    /// <summary>
    /// Bitmap font drawn as textured quads; glyph rectangles are in texture pixels and every glyph
    /// in a dynamic font shares one row height.
    /// </summary>
    public class TextureFont
    {
        /// <summary>
        /// Created an Xml Font.
        /// </summary>
        /// <param name="fileName">The Path and Name of the Xml file to load</param>
        public TextureFont(string fileName)
        {
            // Load XML
            XmlNode baseNode = GameContext.Current.IO.GetXmlFile(fileName);

            // Load Texture
            string textureName = baseNode.Attributes["Texture"].Value;
            // Text drawing and size checks fall back to the space glyph, so a loaded font must
            // define ' ' or unknown characters throw.
            _texture = TextureCache.GetTexture(textureName);

            // Load Glyphs
            XmlNodeList glyphNodes = baseNode.SelectNodes("Glyph");
            _glyphData = new Dictionary<char, GlyphData>();
            foreach (XmlNode glyphNode in glyphNodes)
            {
                GlyphData glyphData = new GlyphData();
                glyphData.Width = Convert.ToInt32(glyphNode.Attributes["Width"].Value);
                glyphData.Height = Convert.ToInt32(glyphNode.Attributes["Height"].Value);
                glyphData.X = Convert.ToInt32(glyphNode.Attributes["X"].Value);
                glyphData.Y = Convert.ToInt32(glyphNode.Attributes["Y"].Value);
                char character = Convert.ToChar(glyphNode.Attributes["Character"].Value);
                // A repeated Character attribute throws here, because Dictionary.Add rejects
                // duplicate keys.
                _glyphData.Add(character, glyphData);
                // The row height ends up as the height of the last glyph read, not the tallest
                // one.
                _rowHeight = glyphData.Height;
            }
        }

        /// <summary>
        /// Creates a dynamic font from a system Font
        /// </summary>
        public TextureFont()
            : this(new Font("Arial", 24))
        { }    

        /// <summary>
        /// Creates a dynamic font from a system Font
        /// </summary>
        /// <param name="font">The System.Drawing.Font to create the dynamic font from</param>
        /// <param name="textureSize">The maximum size of the texture that will contain the rendered font</param>
        public TextureFont(Font font, int textureSize)
            : this(font, defaultCharacterList.ToCharArray(), textureSize)
        { }    

        /// <summary>
        /// Creates a dynamic font from a system Font
        /// </summary>
        /// <param name="font">The System.Drawing.Font to create the dynamic font from</param>
        public TextureFont(Font font)
            : this(font, 512)
        { }

        /// <summary>
        /// Creates a dynamic font from a system Font
        /// </summary>
        /// <param name="font">The System.Drawing.Font to create the dynamic font from</param>
        /// <param name="characterList">The list of characters to be rendered</param>
        /// <param name="textureSize">The maximum size of the texture that will contain the rendered font</param>
        public TextureFont(Font font, char[] characterList, int textureSize) : this(font, characterList, textureSize, 4) { }
        
        /// <summary>
        /// Creates a dynamic font from a system Font
        /// </summary>
        /// <param name="font">The System.Drawing.Font to create the dynamic font from</param>
        /// <param name="characterList">The list of characters to be rendered</param>
        public TextureFont(Font font, char[] characterList)
            : this(font, characterList, 512)
        { }

        /// <summary>
        /// Creates a dynamic font from a system Font
        /// </summary>
        /// <param name="font">The System.Drawing.Font to create the dynamic font from</param>
        /// <param name="characterList">The list of characters to be rendered</param>
        /// <param name="textureSize">The maximum size of the texture that will contain the rendered font</param>
        public TextureFont(Font font, char[] characterList, int textureSize, int paddingSize)
        {
            // Only this path keeps the bitmap, so Save works only on fonts built from a system
            // Font.
            _bitmap = CreateFontBitmap(font, characterList, textureSize, paddingSize);
            _texture = new Texture(_bitmap);
        }

        /// <summary>
        /// Generates a font texture from a System.Drawing.Font 
        /// </summary>
        /// <param name="font">The System.Drawing.Font to create the dynamic font from</param>
        /// <param name="textureSize">The maximum size of the texture that will contain the rendered font</param>
        public Bitmap CreateFontBitmap(Font font, char[] characterList, int textureSize, int paddingSize)
        {
            // Padding is split around each glyph: with paddingSize 4, 2 pixels go before and 2
            // after; with 5, 2 go before and 3 after.
            int preGlyphPaddingSize = paddingSize / 2;
            int postGlyphPaddingSize = paddingSize - preGlyphPaddingSize;


            _glyphData = new Dictionary<char, GlyphData>();
             
            // Rounds the requested size up to a power of two, for example 500 becomes 512 and 513
            // becomes 1024.
            int actualTextureSize = 1;
            while (actualTextureSize < textureSize)
                actualTextureSize = actualTextureSize << 1;

            Bitmap bitmap = new Bitmap(actualTextureSize, actualTextureSize, PixelFormat.Format32bppArgb);
            Graphics graphics = Graphics.FromImage(bitmap);

            SolidBrush transparentColourBrush = new SolidBrush(Color.FromArgb(0, 255, 255, 255));
            // Starts the whole bitmap as fully transparent white, so only the drawn glyphs show
            // once blending is on.
            graphics.FillRectangle(transparentColourBrush, new Rectangle(0, 0, actualTextureSize, actualTextureSize));
            transparentColourBrush.Dispose();

            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            SizeF fontMsize = graphics.MeasureString("M", font);
            // The height of "M" sets one shared row height for every glyph and every row.
            _rowHeight = (int)Math.Ceiling(fontMsize.Height);

            int x = 0;
            int row = 0;
            for (int i = 0; i < characterList.Length; i++)
            {
                string text = characterList[i].ToString();
                // TextRenderer treats '&' as a mnemonic prefix, so it must be doubled to draw a
                // literal ampersand.
                if (text == "&") // Escape out ampersands, otherwise the wrong character is displayed
                    text = "&&";

                Size size = TextRenderer.MeasureText(graphics, text, font, new Size(1, 1), TextFormatFlags.NoPadding);
                int glyphWidth = size.Width + paddingSize;

                // When the glyph does not fit in the space left on the row, it wraps to the start
                // of the next row.
                if (actualTextureSize - x < glyphWidth)
                {
                    x = 0;
                    row++;
                }

                // Rows are limited by the requested size, not the rounded one; characters whose
                // row would pass it are left out without warning and later draw as the space glyph.
                if ((row + 1) * _rowHeight > textureSize)
                    break;

                Rectangle renderBand = new Rectangle(x + preGlyphPaddingSize, row * _rowHeight, glyphWidth, _rowHeight);

                TextRenderer.DrawText(graphics, text, font, renderBand, Color.White, TextFormatFlags.NoPadding);

                GlyphData glyphData = new GlyphData();
                glyphData.X = x;
                glyphData.Y = row * _rowHeight;
                // The stored width leaves out the trailing padding, so neighbouring glyphs drawn
                // at these widths sit close without bleeding into each other.
                glyphData.Width = glyphWidth - postGlyphPaddingSize;
                glyphData.Height = _rowHeight;
                // A duplicate character in characterList throws here.
                _glyphData.Add(characterList[i], glyphData);
                x += glyphWidth;  
            }
            graphics.Flush();
            graphics.Dispose();

            return bitmap;
        }

        private string FormatText(string text)
        {
            // Removes carriage returns and turns the two-character sequence \n into a real
            // newline, so script text can write line breaks literally.
            text = text.Replace("\r", string.Empty);
            text = text.Replace(@"\n", "\n"); // Convert literal \n to newline
            
            return text;
        }

        /// <summary>
        /// Calculates the size of a block of text when rendered with this TextureFont
        /// </summary>
        /// <param name="text">The text to calculate the size of</param>
        /// <returns>A System.Drawing.Rectangle containing the size of the block of text</returns>
        public Rectangle CalculateSize(string text)
        {
            return CalculateSize(text, _rowHeight);
        }

        /// <summary>
        /// Calculates the size of a block of text when rendered with this TextureFont
        /// </summary>
        /// <param name="text">The text to calculate the size of</param>
        /// <param name="textHeight">The height of the text</param>
        /// <returns>A System.Drawing.Rectangle containing the size of the block of text</returns>
        public Rectangle CalculateSize(string text, int textHeight)
        {
            // Widths are scaled by the ratio of the requested height to the row height, for
            // example 12 / 24 = 0.5.
            float scale = (float)textHeight / _rowHeight;
            float height = 0, maxWidth = 0, width = 0;

            text = FormatText(text);

            foreach (string line in text.Split(new char[] { '\n' }))
            {
                foreach (char c in line.ToCharArray())
                {
                    GlyphData glyphData;

                    if (_glyphData.ContainsKey(c))
                        glyphData = _glyphData[c];
                    else
                        glyphData = _glyphData[defaultCharacter];

                    width += glyphData.Width * scale;

                }
                if (maxWidth < width)
                    maxWidth = width;

                // One scaled row per line.
                height += _rowHeight * scale;
                width = 0;
            }

            // Both sizes are rounded up to whole pixels.
            return new Rectangle(0, 0, (int)Math.Ceiling(maxWidth), (int)Math.Ceiling(height));
        }

        /// <summary>
        /// Inserts line breaks into a string so that it wraps at a particular width.        
        /// </summary>
        /// <param name="text">The text to wrap.</param>
        /// <param name="textHeight">The height of the text.</param>
        /// <param name="width">The maximum width of the text in pixels.</param>
        /// <returns>The original string with '\n' added where wrapping should occur</returns>
        public string WrapLines(string text, float textHeight, int width)
        {
            // The width limit is in scaled pixels, the same units as the glyph widths after
            // scaling.
            float scale = textHeight / _rowHeight;

            List<string> wrappedLines = new List<string>();

            text = FormatText(text);

            foreach (string line in text.Split(new char[] { '\n' }))
            {
                List<char> wrappedLine = new List<char>();

                List<char> bufferedWordSegments = new List<char>();

                float lineXPosition = 0;
                float wordXPosition = 0;
                foreach (char character in line.ToCharArray())
                {
                    // A space flushes the word before it is measured, so the space starts the next
                    // word and a line never ends with a trailing space.
                    if (Array.Exists<char>(wrappingCharacters, delegate(char x) { return x == character; }))
                    {                     
                        lineXPosition += wordXPosition;
                        wordXPosition = 0;

                        wrappedLine.AddRange(bufferedWordSegments);
                        bufferedWordSegments.Clear();
                    }

                    GlyphData glyphData;
                    if (_glyphData.ContainsKey(character))
                        glyphData = _glyphData[character];
                    else
                        glyphData = _glyphData[defaultCharacter];

                    // When the next glyph would pass the limit, a break goes in before the words
                    // buffered so far, once per line. A single word longer than the limit is not
                    // split.
                    if (lineXPosition > 0 && lineXPosition + wordXPosition + glyphData.Width * scale > width)
                    {
                        lineXPosition = 0;
                        wrappedLine.Add('\n');
                    }

                    wordXPosition += glyphData.Width * scale;
                    bufferedWordSegments.Add(character);

                    // Some characheters we should also wrap after
                    if (Array.Exists<char>(lateWrappingCharacters, delegate(char x) { return x == character; }))
                    {
                        lineXPosition += wordXPosition;
                        wordXPosition = 0;

                        wrappedLine.AddRange(bufferedWordSegments);
                        bufferedWordSegments.Clear();
                    }
                }

                wrappedLine.AddRange(bufferedWordSegments);
                wrappedLines.Add(new string(wrappedLine.ToArray()));
            }

            // Every input line keeps its own break; new breaks are only added inside lines.
            return string.Join("\n", wrappedLines.ToArray());        
        }

        /// <summary>
        /// Renders a string to the world at a particular point.
        /// </summary>
        /// <param name="x">The X coordinate of the bottom-left corner of the text.</param>
        /// <param name="y">The Y coordinate of the bottom-left corner of the text.</param>
        /// <param name="text">The string of text to render.</param>
        public void Draw(float x, float y, string text)
        {
            Draw(x, y, _rowHeight, text, int.MaxValue);
        }

        /// <summary>
        /// Renders a string to the world at a particular point.
        /// </summary>
        /// <param name="x">The X coordinate of the bottom-left corner of the text.</param>
        /// <param name="y">The Y coordinate of the bottom-left corner of the text.</param>
        /// <param name="text">The string of text to render.</param>
        /// <param name="width">The maximum width of the text in pixels.</param>
        public void Draw(float x, float y, string text, int width)
        {
            Draw(x, y, _rowHeight, text, width);
        }

        /// <summary>
        /// Renders a string to the world at a particular point.
        /// </summary>
        /// <param name="x">The X coordinate of the bottom-left corner of the text.</param>
        /// <param name="y">The Y coordinate of the bottom-left corner of the text.</param>
        /// <param name="textHeight">The height of the text.</param>
        /// <param name="text">The string of text to render.</param>
        public void Draw(float x, float y, float textHeight, string text)
        {
            Draw(x, y, textHeight, text, int.MaxValue);
        }

        /// <summary>
        /// Renders a string to the world at a particular point.
        /// </summary>
        /// <param name="x">The X coordinate of the bottom-left corner of the text.</param>
        /// <param name="y">The Y coordinate of the bottom-left corner of the text.</param>
        /// <param name="textHeight">The height of the text.</param>
        /// <param name="text">The string of text to render.</param>
        /// <param name="width">The maximum width of the text in pixels.</param>
        public void Draw(float x, float y, float textHeight, string text, int width)
        {
            // The text is wrapped first, so each line from the split is drawn as one row.
            text = WrapLines(text, textHeight, width);

            float xPosition = x;
            float scale = textHeight / _rowHeight;

            Gl.glEnable(Gl.GL_TEXTURE_2D);

            Gl.glEnable(Gl.GL_BLEND);
            Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);

            Gl.glColor4f(_red, _green, _blue, _alpha);

            // Skips binding again when this texture is already bound; this relies on every bind in
            // the program updating LastTexture.
            if (GameContext.LastTexture != _texture.Id)
            {            
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, _texture.Id);
                GameContext.LastTexture = _texture.Id;
            }

            Gl.glBegin(Gl.GL_QUADS);

            foreach (string l in text.Split(new char[] { '\n' }))
            {
                // Trim removes the spaces that wrapping moves to the start of a line. Leading
                // spaces in the source text are removed as well.
                string line = l.Trim();
                foreach (char c in line.ToCharArray())
                {
                    GlyphData glyphData;

                    if (_glyphData.ContainsKey(c))
                        glyphData = _glyphData[c];
                    else
                        glyphData = _glyphData[defaultCharacter];

                    float tx = (float)glyphData.X / (float)_texture.TextureWidth;
                    float tx2 = (float)(glyphData.X + glyphData.Width) / (float)_texture.TextureWidth;
                    // ty is the glyph's bottom edge in bitmap rows; it is paired with the lower
                    // vertex so the glyph does not appear upside down.
                    float ty = (float)(glyphData.Y + glyphData.Height) / (float)_texture.TextureHeight;
                    float ty2 = (float)glyphData.Y / (float)_texture.TextureHeight;
                
                    // Top left
                    Gl.glTexCoord2f(tx, ty2);
                    Gl.glVertex3f(xPosition, y + glyphData.Height * scale, 0);

                    // Bottom left
                    Gl.glTexCoord2f(tx, ty);
                    Gl.glVertex3f(xPosition, y, 0);

                    // Bottom right
                    Gl.glTexCoord2f(tx2, ty);
                    Gl.glVertex3f(xPosition + glyphData.Width * scale, y, 0);

                    // Top right
                    Gl.glTexCoord2f(tx2, ty2);
                    Gl.glVertex3f(xPosition + glyphData.Width * scale, y + glyphData.Height * scale, 0);
                    xPosition += glyphData.Width * scale;
                }
                // Each new line moves down by textHeight, so y is the baseline of the first line.
                y -= textHeight;
                xPosition = x;
            }

            Gl.glEnd();
        }

        /// <summary>
        /// Saves the rendered font texture to an Xml file.
        /// </summary>
        /// <param name="fileName">The filename to save the Xml file as.</param>
        public void Save(string fileName)
        {
            // Save XML file
            XmlDocument doc = new XmlDocument();
            // The output has the layout the XML constructor reads: Glyph children and a Texture
            // attribute. RowHeight is written but that constructor does not read it.
            XmlElement el = doc.CreateElement("TextureFont");
            doc.AppendChild(el);

            foreach (KeyValuePair<char, GlyphData> glyph in _glyphData)
            {
                GlyphData data = glyph.Value;

                XmlElement glyphEl = doc.CreateElement("Glyph");

                XmlAttribute characterAtt = doc.CreateAttribute("Character");
                characterAtt.Value = glyph.Key.ToString();
                glyphEl.Attributes.Append(characterAtt);

                XmlAttribute xAtt = doc.CreateAttribute("X");
                xAtt.Value = data.X.ToString();
                glyphEl.Attributes.Append(xAtt);

                XmlAttribute yAtt = doc.CreateAttribute("Y");
                yAtt.Value = data.Y.ToString();
                glyphEl.Attributes.Append(yAtt);

                XmlAttribute widthAtt = doc.CreateAttribute("Width");
                widthAtt.Value = data.Width.ToString();
                glyphEl.Attributes.Append(widthAtt);

                XmlAttribute heightAtt = doc.CreateAttribute("Height");
                heightAtt.Value = data.Height.ToString();
                glyphEl.Attributes.Append(heightAtt);

                el.AppendChild(glyphEl);
            }

            // The image goes next to the XML as fileName + ".png", but only its bare file name is
            // stored, so it is looked up by name when loaded.
            string textureName = String.Format("{0}.png", fileName);
            _bitmap.Save(textureName);

            FileInfo fileInfo = new FileInfo(textureName);
            XmlAttribute textureAtt = doc.CreateAttribute("Texture");
            textureAtt.Value = fileInfo.Name;
            el.Attributes.Append(textureAtt);

            XmlAttribute rowHeightAtt = doc.CreateAttribute("RowHeight");
            rowHeightAtt.Value = _rowHeight.ToString();
            el.Attributes.Append(rowHeightAtt);

            doc.Save(fileName);
        }

        #region Properties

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

        public Color Colour
        {
            // Each channel is in the range 0 to 1; values outside that range produce invalid ARGB
            // components and make FromArgb throw.
            get { return Color.FromArgb((int)(_alpha * 255f), (int)(_red * 255f), (int)(_green * 255f), (int)(_blue * 255f)); }
            set
            {
                _red = value.R / 255f;
                _green = value.G / 255f;
                _blue = value.B / 255f;
                _alpha = value.A / 255f;
            }
        }

        #endregion

        #region Fields

        protected Dictionary<char, GlyphData> _glyphData;
        protected int _rowHeight;

        private float _red = 1;
        private float _green = 1;
        private float _blue = 1;
        private float _alpha = 1;

        protected Texture _texture;
        protected Bitmap _bitmap;

        private const string defaultCharacterList = @" 0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz.,!?:;&""'()~#£¥$%*+-/<=>@[\]^_`{|}éèäáüßçàâãåæêëìíîïñòóôõöøùúûÀÁÂÃÄÅÆÇÈÉÊËÌÍÎÏÑÒÓÔÕÖØÙÚÛÜÝÞýÿĀāĂă¡¢¤¦§©«»¬" + "\u00AD" + @"®¯°±º¹²³´♠♣♥♦♪♫☺ΑΒΓΔΕΖΗΘΙΚΛΜΝΞΟΠΡΣΤΥΦΧΨΩΪΫάέήίΰαβγδεζηθικλμνξοπρςστυφχψωϊϋόύώЁЂЃЄЅІЇЈЉЊЋЌЎЏАБВГДЕЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯабвгдежзийклмнопрстуфхцчшщъыьэюяёђѓєѕіїј";
        private const char defaultCharacter = ' ';
        /// <summary>
        /// A space wraps before it is placed, so leftover spaces do not end up at the end of a
        /// line.
        /// </summary>
        private static char[] wrappingCharacters = new char[] { ' ' }; // A list of characters to be wrapped across lines (' ' will prevent left over spaces being placed at the end of the line)
        /// <summary>
        /// These characters stay on the current line and the break comes after them.
        /// </summary>
        private static char[] lateWrappingCharacters = new char[] { ',', '.', '-' }; // A list of characters to be wrapped across lines, but only after the next glyph is added

        #endregion
    }
}
