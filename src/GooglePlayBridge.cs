/*
 * Connects to Google Play Games when the game moves from the splash screen to the menu, after
 * SignInDelay seconds, and logs each connection state and result. On reaching the connected state
 * it stores the player ID in UserID and then raises OnConnected(true), so listeners can build
 * per-player keys from UserID.
 */
using Advance.StateMachine;
using UnityEngine;

public class GooglePlayBridge : MonoBehaviour
{
    public static GooglePlayBridge Instance;

    public string UserID;

    /// <summary>
    /// Reads the plugin's connection state directly, not a field of this class.
    /// </summary>
    public bool IsConnected
    {
        get { return GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED; }
    }

    private bool _connected = false;

    public float SignInDelay = 1f;

    public SafeEvent<bool> OnConnected = new SafeEvent<bool>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        //register for connection events
        GooglePlayConnection.ActionConnectionStateChanged += ActionConnectionStateChanged;
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

        GameLogic.Instance.OnStateChanged.AddListener(OnStateChanged);
    }


    private void OnStateChanged(AbstractState oldState, AbstractState newState)
    {
        if (oldState is SplashScreenGameState && newState is MenuGameState)
        {
            // Invoke calls SignIn by its name, so renaming that method stops sign-in without a
            // compile error.
            Invoke("SignIn", SignInDelay);
        }
    }

    public void SignIn()
    {
        GooglePlayConnection.instance.connect();
    }

    void ActionConnectionStateChanged(GPConnectionState state)
    {
        switch (state)
        {
            case GPConnectionState.STATE_CONNECTING:
                Debug.Log("Connecting to GooglePlay.");
                break;
            case GPConnectionState.STATE_CONNECTED:
                Debug.Log("Connected to GooglePlay.");
                // UserID has to be set before OnConnected fires, because listeners read it while
                // they handle the event.
                UserID = GooglePlayManager.instance.player.playerId;
                OnConnected.Invoke(true);
                _connected = true;
                break;
            case GPConnectionState.STATE_DISCONNECTED:
                Debug.Log("Disconnected from GooglePlay");
                break;
        }
    }

    void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        Debug.Log("GPC Result: " + result.code);
    }
}
