// Stand-in for the outside plug-in JPGEncoder (a JPEG encoder for Unity textures), not the real one:
// it encodes with the NuGet package StbImageWriteSharp.
using System;
using System.IO;
using System.Threading;
using StbImageWriteSharp;
using UnityEngine;

public class JPGEncoder
{
	private volatile bool done;
	private byte[] bytes;

	public bool isDone { get { return done; } }

	// Reads the texture's pixels now and encodes them on a thread; quality from 1 to 100.
	public JPGEncoder(Texture2D texture, float quality)
	{
		int width = texture.width;
		int height = texture.height;
		Color32[] pixels = texture.GetPixels32();
		int q = Math.Max(1, Math.Min(100, (int)quality));

		Thread thread = new Thread(() => Encode(pixels, width, height, q));
		thread.IsBackground = true;
		thread.Start();
	}

	private void Encode(Color32[] pixels, int width, int height, int quality)
	{
		// RGB rows from the top (the texture keeps the bottom row first)
		byte[] rgb = new byte[width * height * 3];
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				Color32 c = pixels[(height - 1 - y) * width + x];
				int i = (y * width + x) * 3;
				rgb[i] = c.r;
				rgb[i + 1] = c.g;
				rgb[i + 2] = c.b;
			}
		}

		using (MemoryStream stream = new MemoryStream())
		{
			new ImageWriter().WriteJpg(rgb, width, height, ColorComponents.RedGreenBlue, stream, quality);
			bytes = stream.ToArray();
		}
		done = true;
	}

	// The JPEG file's bytes, or null before the encoding is done
	public byte[] GetBytes()
	{
		if (!done)
		{
			Debug.LogError("JPGEncoder not complete, cannot get bytes!");
			return null;
		}
		return bytes;
	}
}
