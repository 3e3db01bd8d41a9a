/*
 * Opens touUrl or ppUrl in a single UniWebView that is added to this object on first use and
 * reused later; Hide does nothing before then.
 */
using UnityEngine;

public class UniWebViewSettings : MonoBehaviour {
	[SerializeField] private string touUrl;
	[SerializeField] private string ppUrl;

	private UniWebView webView;

	public void LoadTOU()
	{
		Load(touUrl);
	}

	public void LoadPP()
	{
		Load(ppUrl);
	}

	public void Hide()
	{
		if (webView != null)
		{
			webView.Hide();
		}
	}

	private void Load(string url)
	{
		if (webView == null)
		{
			webView = gameObject.AddComponent<UniWebView>();
		}
		webView.Load(url);
		webView.Show();
	}
}
