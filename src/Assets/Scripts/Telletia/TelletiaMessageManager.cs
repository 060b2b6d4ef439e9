/*
 * Gives user-facing texts by key, loaded lazily from a key=value text resource on the first
 * getMessage call. The static instance finds a component in the scene or adds one on a new
 * GameObject; Awake makes the awakened component the shared instance, and OnApplicationQuit clears
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

// Texts shown to the user, read from the key=value lines of Resources/TelletiaMessages.txt.
[AddComponentMenu("Telletia/Message Manager")]
public class TelletiaMessageManager : MonoBehaviour
{
	private const string messagesResource = "TelletiaMessages";

	private Dictionary<string,string> messages;

	private static TelletiaMessageManager s_Instance = null;
	public static TelletiaMessageManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(TelletiaMessageManager)) as TelletiaMessageManager;
			}

			if (s_Instance == null)
			{
				GameObject obj = new GameObject("TelletiaMessageManager");
				s_Instance = obj.AddComponent(typeof(TelletiaMessageManager)) as TelletiaMessageManager;
				Debug.Log ("Could not locate a TelletiaMessageManager object. \n TelletiaMessageManager was Generated Automaticly.");
			}

			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	void Awake()
	{
		s_Instance = this;
	}

	// The message of that key, or the key itself when there is none
	public string getMessage(string key)
	{
		// Loading happens once: if the resource is missing, the dictionary stays empty and every
		// key comes back unchanged.
		if (messages == null)
			loadMessages();

		string message;
		if (messages.TryGetValue(key, out message))
			return message;
		return key;
	}

	private void loadMessages()
	{
		messages = new Dictionary<string,string>();

		TextAsset file = Resources.Load(messagesResource, typeof(TextAsset)) as TextAsset;
		if (file == null)
		{
			Debug.LogWarning("TelletiaMessageManager: no " + messagesResource + " in Resources");
			return;
		}

		foreach (string line in file.text.Split('\n'))
		{
			string l = line.Trim();
			int sep = l.IndexOf('=');
			// sep <= 0 skips lines without '=' and lines with an empty key. Only the first '='
			// splits, so "a = b=c" maps a to "b=c", and a later duplicate key overwrites an
			// earlier one.
			if (l.StartsWith("#") || sep <= 0)
				continue;
			messages[l.Substring(0, sep).Trim()] = l.Substring(sep + 1).Trim();
		}
	}
}
