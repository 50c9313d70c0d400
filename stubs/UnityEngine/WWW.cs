// A plain stand-in for the Unity engine: downloads, textures, sprites and the few value types the scripts use.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	// Fetches its URL for real: over HTTP, or from a file for a file:// URL.
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly string url;
		readonly Task<byte[]> download;
		bool reported;
		Texture2D decoded;

		public WWW(string url)
		{
			this.url = url;
			download = Fetch(url);
		}

		static async Task<byte[]> Fetch(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				return await File.ReadAllBytesAsync("/" + Uri.UnescapeDataString(url.Substring(7)).TrimStart('/'));
			using (HttpResponseMessage response = await client.GetAsync(url))
			{
				if ((int)response.StatusCode >= 400)
					throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
				return await response.Content.ReadAsByteArrayAsync();
			}
		}

		public bool isDone
		{
			get
			{
				if (download.IsCompleted && !reported)
				{
					reported = true;
					Console.WriteLine("[WWW] " + url + ": " + (error ?? bytes.Length + " bytes"));
				}
				return download.IsCompleted;
			}
		}

		public string error
		{
			get
			{
				((IAsyncResult)download).AsyncWaitHandle.WaitOne();
				return download.IsCompletedSuccessfully ? null : download.Exception.InnerException.Message;
			}
		}

		public byte[] bytes
		{
			get { return error == null ? download.Result : new byte[0]; }
		}

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(bytes); }
		}

		// The body as an image; an 8x8 placeholder where it is no image, as Unity gives.
		public Texture2D texture
		{
			get
			{
				if (decoded == null)
				{
					try
					{
						ImageResult image = ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
						decoded = new Texture2D(image.Width, image.Height, image.Data);
					}
					catch (Exception)
					{
						decoded = new Texture2D(8, 8, new byte[8 * 8 * 4]);
					}
				}
				return decoded;
			}
		}

		public void Dispose()
		{
		}
	}

	public class Texture2D : Object
	{
		readonly byte[] pixels;

		public int width { get; }
		public int height { get; }

		internal Texture2D(int width, int height, byte[] pixels)
		{
			this.width = width;
			this.height = height;
			this.pixels = pixels;
		}

		public byte[] EncodeToPNG()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		/// <summary>
		/// The rect and pivot are ignored in this stub; Unity cuts the sprite from that part of the
		/// texture and places its origin at the pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture };
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	/// <summary>
	/// Here it derives from Component only; in Unity RectTransform is a Transform, and every
	/// GameObject has a Transform.
	/// </summary>
	public class RectTransform : Component
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;
	}
}
