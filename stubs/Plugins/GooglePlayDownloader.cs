// Stand-in for the outside plug-in GooglePlayDownloader (Google's OBB downloader), not the real one:
// the expansion folder and the store's folder are host settings; FetchOBB copies the OBB files as the store would deliver them.
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	// Host settings: the device's expansion (OBB) folder, and the folder the store delivers from
	public static string expansionFilePath;
	public static string storePath;

	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	// null when the external storage (the expansion folder) is not there
	public static string GetExpansionFilePath()
	{
		if (string.IsNullOrEmpty(expansionFilePath) || !Directory.Exists(expansionFilePath))
			return null;
		return expansionFilePath;
	}

	public static string GetMainOBBPath(string expansionPath)
	{
		return FindOBB(expansionPath, "main");
	}

	public static string GetPatchOBBPath(string expansionPath)
	{
		return FindOBB(expansionPath, "patch");
	}

	// Copies the store's OBB files into the expansion folder
	public static void FetchOBB()
	{
		if (string.IsNullOrEmpty(storePath) || string.IsNullOrEmpty(expansionFilePath) || !Directory.Exists(storePath))
		{
			Debug.LogError("GooglePlayDownloader: nothing to fetch from " + storePath);
			return;
		}

		Directory.CreateDirectory(expansionFilePath);
		foreach (string file in Directory.GetFiles(storePath, "*.obb"))
		{
			File.Copy(file, Path.Combine(expansionFilePath, Path.GetFileName(file)), true);
			Debug.Log("GooglePlayDownloader: fetched " + Path.GetFileName(file));
		}
	}

	// <kind>.<version>.<package>.obb in that folder, or null
	private static string FindOBB(string expansionPath, string kind)
	{
		if (string.IsNullOrEmpty(expansionPath) || !Directory.Exists(expansionPath))
			return null;

		string[] files = Directory.GetFiles(expansionPath, kind + ".*.obb");
		if (files.Length == 0)
			return null;
		Array.Sort(files, StringComparer.Ordinal);
		return files[0];
	}
}
