/*
 * Shares TextToShare, plus ImageToShare when one is set, to Facebook: it uses WP8SocialManager on
 * Windows Phone 8 and SPShareUtility on every other platform. If LogToAnalytics is on, an
 * analytics event is logged first.
 */
using UnityEngine;


public class FacebookBridge : MonoBehaviour 
{
	public Texture2D ImageToShare;
	public string TextToShare = "I just beat the Eye in #eyewillsurvive!";
	public bool LogToAnalytics = true;
	void Start()
	{

	}
	void SetInit()
	{
		Debug.Log("Facebook initialized");
	}
	
	void OnHideUnity(bool isGameShown)
	{
		if(!isGameShown)
		{
			Debug.LogError("Facebook caused Unity Hide");

			Time.timeScale =0;
		}
		else
		{
			Debug.LogError("Facebook caused Unity Show");
			Time.timeScale = 1;
		}
	}
	public void UtiltyShareFacebookMenu()
	{
		if(LogToAnalytics)
		    AnalyticsBridge.Instance.NewEvent("Sharing:MainMenu:Facebook");

        if (Application.platform == RuntimePlatform.WP8Player)
        {
            // A null image picks the text-only overload on both paths.
            if (ImageToShare == null)
                WP8SocialManager.instance.FacebookPost(TextToShare);
            else
                WP8SocialManager.instance.FacebookPost(TextToShare, ImageToShare);
        }
        else
        {
            if (ImageToShare == null)
                SPShareUtility.FacebookShare(TextToShare);
            else
                SPShareUtility.FacebookShare(TextToShare, ImageToShare);
        }
	}

}
