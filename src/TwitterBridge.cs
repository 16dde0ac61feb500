/*
 * Wraps the SPTwitter plugin to share a fixed text to Twitter, optionally with an image. Awake
 * subscribes logging handlers to the plugin's init, authentication and posting callbacks. The
 * public methods start init, authentication, logout or a post, and the three post variants send
 * ImageToShare only when it is set. PostScreenshot instead captures the current screen and posts
 * it with the text.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Control/interface class to Twitter server calls.
/// </summary>
public class TwitterBridge : MonoBehaviour
{
	// text to share
	public Texture2D ImageToShare= null;
	/// <summary>
	/// Set to the latest instance to run Awake.
	/// </summary>
	public static TwitterBridge Instance;
	public string TextToShare = "I just beat the Eye in #eyewillsurvive!";
	public bool LogToAnalytics = true;

	void Awake()
	{
		Instance= this;
		
		SPTwitter.instance.OnTwitterInitedAction += OnTwitterInitedAction;
		SPTwitter.instance.OnAuthCompleteAction += OnAuthCompleteAction;
		SPTwitter.instance.OnPostingCompleteAction += OnPostingCompleteAction;
		SPTwitter.instance.addEventListener( TWEvents.ON_INIT, OnInit );
	}

	void OnInit()
	{
		Debug.LogError("Twitter inited");
	}
	
	void OnTwitterInitedAction (TWResult result)
	{
		Debug.Log("Twitter inited successfully? " + (result.IsSucceeded ? "YES" : "NO"));
	}

	void OnAuthCompleteAction (TWResult result)
	{
		Debug.Log("Twitter User authenticated successfully? " + (result.IsSucceeded ? "YES" : "NO"));
	}
	
	void OnPostingCompleteAction (TWResult result)
	{

		if (result.IsSucceeded) {
						Debug.Log ("Posting to twitter succeeded");
				} else {
						Debug.Log ("Posting to twitter failed");
				}
	}

	public void PostScreenshot()
	{
		StartCoroutine(PostScreenshotCoroutine());
	}
	
	private IEnumerator PostScreenshotCoroutine()
	{
		// Waiting for the end of the frame lets rendering finish, so ReadPixels captures the
		// completed frame.
		yield return new WaitForEndOfFrame();
		
		var width = Screen.width;
		var height = Screen.height;
		// RGB24 without mipmaps; Apply uploads the read pixels before the texture is handed to
		// Post.
		var tex = new Texture2D( width, height, TextureFormat.RGB24, false );
		
		// Read screen contents into the texture
		tex.ReadPixels( new Rect(0, 0, width, height), 0, 0 );
		tex.Apply();
		
		SPTwitter.instance.Post( TextToShare, tex );
		
		// Cleanup
		Destroy( tex );
	}

	public void Logout()
	{
		SPTwitter.instance.LogOut();
	}

	public void Init()
	{
		Debug.Log("Twitter: Will try to init");
		SPTwitter.instance.Init();
	}

	public void InitConsumerKeySecret()
	{
		Debug.Log("Twitter: Will try to init custom");
		SPTwitter.instance.Init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
	}

	public void Authenticate()
	{
		Debug.Log("Twitter: Will try to authenticate");
		SPTwitter.instance.AuthenticateUser();
	}

	public void Post()
	{
		Debug.Log("Twitter: Will try to post");
		// The analytics event is logged before posting, whatever the post's outcome.
		if( LogToAnalytics )
			AnalyticsBridge.Instance.NewEvent("Sharing:MainMenu:Twitter");

		if(ImageToShare==null){
			SPTwitter.instance.Post(TextToShare);
		}
		else{
			SPTwitter.instance.Post(TextToShare,ImageToShare);
		}
	}

	public void PostWithAuthCheck()
	{
		Debug.Log("Twitter: Will try to post with auth chec");
		if( LogToAnalytics )
			AnalyticsBridge.Instance.NewEvent("Sharing:MainMenu:Twitter");

		if(ImageToShare==null){
			SPTwitter.instance.PostWithAuthCheck(TextToShare);
		}
		else{
			SPTwitter.instance.PostWithAuthCheck(TextToShare,ImageToShare);
		}
	}

	/// <summary>
	/// Shares through SPShareUtility instead of the SPTwitter instance, while logging the same
	/// analytics event.
	/// </summary>
	public void UtiltyShareTwitterMenu()
	{
		if( LogToAnalytics )
			AnalyticsBridge.Instance.NewEvent("Sharing:MainMenu:Twitter");
		
		if(ImageToShare==null){
			SPShareUtility.TwitterShare(TextToShare);
		}
		else{
			SPShareUtility.TwitterShare(TextToShare,ImageToShare);
		}
	}

}
