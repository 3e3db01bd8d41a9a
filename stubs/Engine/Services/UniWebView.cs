// Stand-in for the UniWebView in-app web view (a component): it only records and prints the page asked for and
// whether it is shown; no page is fetched or drawn.
using System;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public string CurrentUrl;
    public bool Visible;

    public void Load(string url)
    {
        CurrentUrl = url;
        Console.Error.WriteLine("[UniWebView] load " + url);
    }

    public void Show()
    {
        Visible = true;
        Console.Error.WriteLine("[UniWebView] show " + CurrentUrl);
    }

    public void Hide()
    {
        Visible = false;
        Console.Error.WriteLine("[UniWebView] hide " + CurrentUrl);
    }
}
