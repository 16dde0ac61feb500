/*
 * Opens a purchase web page in the browser, using either an address set in the inspector or one
 * downloaded as text from ResourceUrl. Start chooses the source. When loading from the resource,
 * the Load coroutine fetches the text and accepts it only if it is an absolute http or https
 * address. Otherwise DefaultUrl and LoadedUrl both take FixedStoreUrl. GoToBuyPage opens LoadedUrl
 * once a download has succeeded, and DefaultUrl until then.
 */
using System;
using System.Collections;
using UnityEngine;

public class BuyPageLinking : MonoBehaviour
{
    /// <summary>
    /// Set only by a successful download in Load, so the fixed-address path still opens DefaultUrl.
    /// </summary>
    private bool isLoaded = false;
    void Start()
    {
        if (IsLoadingUrlFromResource)
            StartCoroutine(Load());
        else
            DefaultUrl = LoadedUrl = FixedStoreUrl;
    }

    public bool IsLoadingUrlFromResource = false;
    public string ResourceUrl = @"http://content.example/wp-content/uploads/2015/05/Pages.txt";
    public string DefaultUrl = @"http://homepage.example/";
    public string LoadedUrl = @"http://homepage.example/";

    public string FixedStoreUrl = string.Empty;
    public void GoToBuyPage()
    {
        if(isLoaded)
        {
            Application.OpenURL(LoadedUrl);
        }
        else
        {
            Application.OpenURL(DefaultUrl);
        }
    }

    IEnumerator Load()
    {
        WWW loadUrl = new WWW(ResourceUrl);
        yield return loadUrl;

        // A non-empty error means the request failed, and LoadedUrl keeps its previous value.
        if(!string.IsNullOrEmpty(loadUrl.error))
        {
            Debug.LogError(loadUrl.error);
        }
        else
        {
            Debug.LogError(@"Loaded text: """ + loadUrl.text + @"""");
            if (IsWebUrl(loadUrl.text))
            {
                LoadedUrl = loadUrl.text.Trim();
                isLoaded = true;
            }
            else
            {
                Debug.LogError("Loaded text is not a web address");
            }
        }
    }

    private static bool IsWebUrl(string url)
    {
        if (string.IsNullOrEmpty(url))
            return false;

        Uri uri;
        // Surrounding whitespace is ignored, and other schemes such as ftp are rejected.
        return Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
}
