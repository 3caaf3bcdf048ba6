/*
 * Wraps an OpenGL 2D texture. The Bitmap constructor uploads 24- or 32-bit images into a texture
 * whose sides are rounded up to powers of two. It copies each row into the top-left corner of a
 * zeroed buffer and stores in Width and Height the fraction of the texture the image covers, for
 * use as texture coordinates.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Tao.OpenGl;

namespace Yuyuko
{
	public class Texture
	{
		/// <summary>
		/// Id is the GL texture name. TextureWidth and TextureHeight are the allocated size,
		/// OriginalWidth and OriginalHeight are the image size, and Width and Height are the
		/// covered fraction from 0 to 1.
		/// </summary>
		public int Id;
		
		public float Width, Height;
		public int TextureWidth, TextureHeight;
		public int OriginalWidth, OriginalHeight;

		private static int generateId()
		{
            int[] ids = new int[1];
			Gl.glGenTextures(1, ids);
			return ids[0];
		}
        /// <summary>
        /// Wraps a GL texture that already exists; the sizes are taken as they are given, with no
        /// padding, so the image fills the whole texture.
        /// </summary>
        public Texture(int index, int width, int height)
        {  
            Id = index;
            Width = 1f;
            TextureWidth = width;
            OriginalWidth = width;
            Height = 1f;
            TextureHeight = height;
            OriginalHeight = height;
        }   				
		
		internal Texture(Bitmap bitmap) 
		{      
            OriginalWidth = bitmap.Width;
            OriginalHeight = bitmap.Height; 
			Id = generateId();
						
			int pixelFormat;
			int bytesPerPixel;
            int internalFormat;

            // Compressed internal formats are used only when the game setting is on and the driver
            // reports the extension.
            bool textureCompression = GameContext.TextureCompression && Gl.IsExtensionSupported("GL_ARB_texture_compression");

            switch (bitmap.PixelFormat)
			{
				// GDI+ stores pixels in BGR(A) order, so BGR or BGRA is given to GL as the source
				// format, and any other pixel format throws.
				case PixelFormat.Format24bppRgb:
					pixelFormat = Gl.GL_BGR;
					internalFormat = textureCompression ? Gl.GL_COMPRESSED_RGB_ARB : Gl.GL_RGB;
					bytesPerPixel = 3;
					break;
				case PixelFormat.Format32bppArgb:
					pixelFormat = Gl.GL_BGRA;
                    internalFormat = textureCompression ? Gl.GL_COMPRESSED_RGBA_ARB : Gl.GL_RGBA;
					bytesPerPixel = 4;
					break;
                default:
                    throw new Exception(String.Format("Unsupported PixelFormat {0}", bitmap.PixelFormat.ToString()));
			}
						
			// Example: a 300x100 image gives a 512x128 texture, so Width is 300/512 ≈ 0.586 and
			// Height is 100/128 ≈ 0.781.
			TextureWidth = 1;
			while (TextureWidth < bitmap.Width)
				TextureWidth = TextureWidth << 1;
			
			TextureHeight = 1;
			while (TextureHeight < bitmap.Height)
				TextureHeight = TextureHeight << 1;
			
			Width = (float)bitmap.Width / (float)TextureWidth;
			Height = (float)bitmap.Height / (float)TextureHeight;

            int size = TextureWidth * TextureHeight * bytesPerPixel;
            byte[] data = new byte[size];
            
            System.Array.Clear(data, 0, size);

            BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
            for (int i = 0; i < bitmap.Height; ++i)
            {
                // Rows are read Stride bytes apart and written TextureWidth pixels apart, so any
                // row padding is dropped and the right and bottom margins stay zero.
                IntPtr source = new IntPtr(bmpData.Scan0.ToInt64() + bmpData.Stride * i);
                System.Runtime.InteropServices.Marshal.Copy(source, data, i * TextureWidth * bytesPerPixel, bitmap.Width * bytesPerPixel);
            }
            bitmap.UnlockBits(bmpData);
			
			Gl.glBindTexture(Gl.GL_TEXTURE_2D, Id);
            GameContext.LastTexture = Id;

			int param = Gl.GL_LINEAR;
            // When the YYK.TextureFilter counter is set, it replaces linear filtering for both
            // minification and magnification.
            if (GameContext.Current.Counters.ContainsKey("YYK.TextureFilter"))
                param = (int)GameContext.Current.Counters["YYK.TextureFilter"];
			Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, param);
			Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, param);
			Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, Gl.GL_REPEAT);
			Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, Gl.GL_REPEAT);

            // The buffer is pinned so its address stays fixed during the upload and is released
            // right after.
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
            Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, internalFormat, TextureWidth, TextureHeight, 0, pixelFormat, Gl.GL_UNSIGNED_BYTE, handle.AddrOfPinnedObject());
            handle.Free();
        }
	}
}
