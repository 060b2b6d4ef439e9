// Stand-in for Unity (not the real engine): textures, text assets, webcams and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;

// The plug-ins (JPGEncoder, in Telletia) and the tests read pixels through the internal helpers.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Telletia")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Telletia.Tests")]

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

	// Pixels are kept as in Unity: row 0 is the bottom row.
	public class Texture2D : Texture
	{
		internal int w, h;
		internal TextureFormat format;
		internal Color32[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width;
			h = height;
			this.format = format;
			pixels = new Color32[w * h];
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }

		public void SetPixel(int x, int y, Color color)
		{
			pixels[y * w + x] = Fit(new Color32(B(color.r), B(color.g), B(color.b), B(color.a)));
		}

		public void SetPixels32(Color32[] colors)
		{
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = Fit(colors[i]);
		}

		public void Apply() { }

		static byte B(float v) { return (byte)(Mathf.Clamp01(v) * 255f); }

		Color32 Fit(Color32 c)
		{
			if (format == TextureFormat.RGB24)
				c.a = 255;
			return c;
		}

		internal Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

		// Decodes a PNG or JPEG into this texture (size from the image); false when it is not one.
		internal bool LoadImage(byte[] data)
		{
			ImageResult img;
			try {
				img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception) {
				return false;
			}
			w = img.Width;
			h = img.Height;
			pixels = new Color32[w * h];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++) {
					int s = ((h - 1 - y) * w + x) * 4;
					pixels[y * w + x] = Fit(new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]));
				}
			return true;
		}

		// An image file as a texture named by its file name; null when it is no image.
		internal static Texture2D FromFile(string path)
		{
			Texture2D t = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			t.name = Path.GetFileNameWithoutExtension(path);
			return t.LoadImage(File.ReadAllBytes(path)) ? t : null;
		}
	}

	public class TextAsset : Object
	{
		// Host: the asset's text.
		public string text { get; set; }
	}

	public struct WebCamDevice
	{
		public string name;
		public bool isFrontFacing;
	}

	public class WebCamTexture : Texture
	{
		class Frame
		{
			public int w, h;
			public Color32[] pixels;
		}

		static Dictionary<string, Frame> frames = new Dictionary<string, Frame>();
		static List<WebCamTexture> live = new List<WebCamTexture>();
		Frame current;

		// Host: the cameras of the device.
		public static WebCamDevice[] devices { get; set; } = new WebCamDevice[0];

		// Host: the next picture of a camera (bottom row first); playing textures take it next frame.
		public static void SetFrame(string deviceName, int width, int height, Color32[] pixels)
		{
			frames[deviceName] = new Frame { w = width, h = height, pixels = (Color32[])pixels.Clone() };
		}

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			this.deviceName = deviceName;
			live.Add(this);
		}

		public string deviceName { get; set; }
		public bool isPlaying { get; private set; }
		public bool didUpdateThisFrame { get; private set; }
		// 16x16 until the first picture, as in Unity.
		public override int width { get { return current != null ? current.w : 16; } }
		public override int height { get { return current != null ? current.h : 16; } }

		public void Play() { isPlaying = true; }

		public void Stop()
		{
			isPlaying = false;
			didUpdateThisFrame = false;
		}

		public Color32[] GetPixels32()
		{
			return current != null ? (Color32[])current.pixels.Clone() : new Color32[width * height];
		}

		internal static void Tick()
		{
			live.RemoveAll(t => t.destroyed);
			foreach (WebCamTexture t in live) {
				t.didUpdateThisFrame = false;
				Frame f;
				if (t.isPlaying && t.deviceName != null && frames.TryGetValue(t.deviceName, out f) && f != t.current) {
					t.current = f;
					t.didUpdateThisFrame = true;
				}
			}
		}

		internal static void ResetState()
		{
			frames.Clear();
			live.Clear();
			devices = new WebCamDevice[0];
		}
	}

	// Loads files under the host's root, then under the built-in Resources folder beside the program.
	public static class Resources
	{
		// Host: the project's Resources folder.
		public static string root;
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		static IEnumerable<string> Roots()
		{
			if (!string.IsNullOrEmpty(root))
				yield return root;
			yield return Path.Combine(AppContext.BaseDirectory, "Resources");
		}

		static Object LoadFile(string file)
		{
			Object o;
			if (cache.TryGetValue(file, out o) && o)
				return o;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
				o = Texture2D.FromFile(file);
			else if (ext == ".txt")
				o = new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
			else
				return null;
			cache[file] = o;
			return o;
		}

		static IEnumerable<string> Sorted(IEnumerable<string> files)
		{
			return files.OrderBy(f => f, StringComparer.OrdinalIgnoreCase);
		}

		// path is relative to a Resources folder, without extension.
		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (string r in Roots()) {
				string full = Path.Combine(r, path);
				string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
				if (!Directory.Exists(dir))
					continue;
				foreach (string f in Sorted(Directory.GetFiles(dir))) {
					if (!string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase))
						continue;
					Object o = LoadFile(f);
					if (o != null && systemTypeInstance.IsInstanceOfType(o))
						return o;
				}
			}
			return null;
		}

		// Every asset in the folder and its subfolders.
		public static Object[] LoadAll(string path)
		{
			List<Object> all = new List<Object>();
			foreach (string r in Roots()) {
				string dir = Path.Combine(r, path);
				if (!Directory.Exists(dir))
					continue;
				foreach (string f in Sorted(Directory.GetFiles(dir, "*", SearchOption.AllDirectories))) {
					Object o = LoadFile(f);
					if (o != null)
						all.Add(o);
				}
			}
			return all.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			cache.Clear();
			return new AsyncOperation(0);
		}

		internal static void ResetState()
		{
			root = null;
			cache.Clear();
		}
	}
}
