/*
 * Opens the given address with Application.OpenURL.
 */
using UnityEngine;

public class Link
{
    public void OpenLinkJSPlugin(string url)
    {
        Application.OpenURL(url);
    }
}
