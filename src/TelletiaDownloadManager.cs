using System.Collections;
using UnityEngine;

// A download started by TelletiaDownloadManager: isFinish turns true when www is done.
public class TelletiaDownLoadItem
{
	public bool isFinish;
	public WWW www;
}

[AddComponentMenu("Telletia/Download Manager")]
public class TelletiaDownloadManager : MonoBehaviour
{
	/// <summary>
	/// The coroutine runs to its first yield at once, so item.www is already set when this returns.
	/// isFinish also turns true when the download fails.
	/// </summary>
	public TelletiaDownLoadItem download(string url)
	{
		TelletiaDownLoadItem item = new TelletiaDownLoadItem();
		StartCoroutine(downloadCoroutine(url, item));
		return item;
	}

	private IEnumerator downloadCoroutine(string url, TelletiaDownLoadItem item)
	{
		item.www = new WWW(url);
		yield return item.www;
		item.isFinish = true;
	}
}
