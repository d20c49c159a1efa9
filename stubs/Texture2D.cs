// A stand-in for the game engine (not the engine itself): a texture holds its pixels in memory,
// rows from the bottom up as in the engine; encoding and decoding go through SkiaSharp.
using System;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	public abstract class Texture : Object
	{
		public abstract int width { get; }
		public abstract int height { get; }
	}

	public class Texture2D : Texture
	{
		private int widthValue;
		private int heightValue;
		private Color[] pixels;

		public Texture2D(int aWidth, int aHeight) : this(aWidth, aHeight, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int aWidth, int aHeight, TextureFormat aFormat, bool aMipChain)
		{
			name = "";
			Resize(aWidth, aHeight);
		}

		public override int width
		{
			get { return widthValue; }
		}

		public override int height
		{
			get { return heightValue; }
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		/// <summary>
		/// The pixels of a mip level: width >> level by height >> level (at least 1), each the
		/// average of the block of full-size pixels it covers.
		/// </summary>
		public Color[] GetPixels(int aMipLevel)
		{
			int mipWidth = Math.Max(1, widthValue >> aMipLevel), mipHeight = Math.Max(1, heightValue >> aMipLevel);
			int blockWidth = Math.Max(1, widthValue / mipWidth), blockHeight = Math.Max(1, heightValue / mipHeight);
			Color[] mip = new Color[mipWidth * mipHeight];

			for (int y = 0; y < mipHeight; y++)
			{
				for (int x = 0; x < mipWidth; x++)
				{
					float r = 0f, g = 0f, b = 0f, a = 0f;

					for (int by = 0; by < blockHeight; by++)
					{
						for (int bx = 0; bx < blockWidth; bx++)
						{
							Color each = pixels[(y * blockHeight + by) * widthValue + x * blockWidth + bx];
							r += each.r; g += each.g; b += each.b; a += each.a;
						}
					}

					float count = blockWidth * blockHeight;
					mip[y * mipWidth + x] = new Color(r / count, g / count, b / count, a / count);
				}
			}

			return mip;
		}

		public void SetPixels(Color[] someColors)
		{
			if (someColors.Length != pixels.Length)
			{
				throw new ArgumentException("Texture2D.SetPixels(). " + someColors.Length + " colours for " + pixels.Length + " pixels.");
			}

			pixels = (Color[])someColors.Clone();
		}

		/// <summary>
		/// Copies a block of the screen into the texture. The stand-in's screen is never drawn to, so
		/// the block reads black.
		/// </summary>
		public void ReadPixels(Rect aSource, int aDestX, int aDestY)
		{
			int blockWidth = Math.Min((int)aSource.width, widthValue - aDestX), blockHeight = Math.Min((int)aSource.height, heightValue - aDestY);

			for (int y = 0; y < blockHeight; y++)
			{
				for (int x = 0; x < blockWidth; x++)
				{
					pixels[(aDestY + y) * widthValue + aDestX + x] = Color.black;
				}
			}
		}

		/// <summary>
		/// Nothing is uploaded: there is no graphics card.
		/// </summary>
		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			return Encode(SKEncodedImageFormat.Png, 100);
		}

		public byte[] EncodeToJPG(int aQuality)
		{
			return Encode(SKEncodedImageFormat.Jpeg, aQuality);
		}

		/// <summary>
		/// Decodes a PNG or JPEG into the texture, which takes the image's size.
		/// </summary>
		public bool LoadImage(byte[] someData)
		{
			using (SKCodec codec = SKCodec.Create(new SKMemoryStream(someData)))
			{
				if (codec == null)
				{
					return false;
				}

				SKImageInfo info = codec.Info.WithColorType(SKColorType.Rgba8888).WithAlphaType(SKAlphaType.Unpremul);

				using (SKBitmap bitmap = SKBitmap.Decode(codec, info))
				{
					if (bitmap == null)
					{
						return false;
					}

					Resize(bitmap.Width, bitmap.Height);
					byte[] bytes = bitmap.Bytes;

					for (int y = 0; y < heightValue; y++)
					{
						int row = (heightValue - 1 - y) * bitmap.RowBytes;

						for (int x = 0; x < widthValue; x++)
						{
							int i = row + x * 4;
							pixels[y * widthValue + x] = new Color(bytes[i] / 255f, bytes[i + 1] / 255f, bytes[i + 2] / 255f, bytes[i + 3] / 255f);
						}
					}
				}
			}

			return true;
		}

		private void Resize(int aWidth, int aHeight)
		{
			widthValue = aWidth;
			heightValue = aHeight;
			pixels = new Color[aWidth * aHeight];
		}

		private byte[] Encode(SKEncodedImageFormat aFormat, int aQuality)
		{
			using (SKBitmap bitmap = new SKBitmap(widthValue, heightValue, SKColorType.Rgba8888, SKAlphaType.Unpremul))
			{
				byte[] bytes = new byte[bitmap.RowBytes * heightValue];

				for (int y = 0; y < heightValue; y++)
				{
					int row = (heightValue - 1 - y) * bitmap.RowBytes;

					for (int x = 0; x < widthValue; x++)
					{
						Color each = pixels[y * widthValue + x];
						int i = row + x * 4;
						bytes[i] = ToByte(each.r);
						bytes[i + 1] = ToByte(each.g);
						bytes[i + 2] = ToByte(each.b);
						bytes[i + 3] = ToByte(each.a);
					}
				}

				Marshal.Copy(bytes, 0, bitmap.GetPixels(), bytes.Length);

				using (SKData data = bitmap.Encode(aFormat, aQuality))
				{
					return data.ToArray();
				}
			}
		}

		private static byte ToByte(float aValue)
		{
			return (byte)Math.Round(Math.Clamp(aValue, 0f, 1f) * 255f);
		}
	}
}
