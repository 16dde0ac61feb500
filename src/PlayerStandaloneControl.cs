using UnityEngine;

/// <summary>
/// Player standalone control is a control for getting input, and passing it to PlayerActor.
/// </summary>
public class PlayerStandaloneControl : MonoBehaviour
{

    // Fields

    #region FIELDS

    /// <summary>
    /// 0 - No input, -1 - Left input , 1 - Right input.
    /// </summary>
    private int _lastInputAction;

    /// <summary>
    /// Static instance of this component (Singleton).
    /// </summary>
    public static PlayerStandaloneControl Instance;

    public float ForwardRadialVelocity = 1.0f;
    public float BackRadialVelocity = 1.0f;
    public float AngularVelocity = 1.0f;
    public float AngularVelocityIncreaseMobile = 1.0f;

    public SafeEvent<GameplayTrackingAction> OnInputAction = new SafeEvent<GameplayTrackingAction>();

    #endregion

    // Unity methods

    #region UNITY METHODS

    /// <summary>
    /// Initializes static Instance variable, and resets the last input action.
    /// </summary>
    private void Awake()
    {
        // The most recently awakened component becomes Instance; an earlier one is overwritten.
        Instance = this;

        _lastInputAction = 0;
    }

    #endregion

    // Other methods

    #region OTHER METHODS

    public void AngularVelocityInput(bool isLeft)
    {
        // -1 for left and 1 for right, matching the values stored in _lastInputAction.
        int direction = isLeft ? -1 : 1;

        PlayerActor.Instance.AngularVelocityInputStandalone = this.AngularVelocity * direction;
        
        // Tracking fires only on a change of direction, so holding a key for many frames reports
        // one event.
        if(_lastInputAction != direction)
        {
            OnInputAction.Invoke(isLeft ? GameplayTrackingAction.InputLeft : GameplayTrackingAction.InputRight);

            _lastInputAction = direction;
        }
    }

    public void StopAngularVelocityInput()
    {
        PlayerActor.Instance.AngularVelocityInputStandalone = 0.0f;

        // Stop is reported only after a left or right was reported, never twice in a row.
        if (_lastInputAction != 0)
        {
            OnInputAction.Invoke(GameplayTrackingAction.Stop);
        }

        _lastInputAction = 0;
    }

    /// <summary>
    /// Detects input, and then passes it to PlayerActor.
    /// </summary>
    private void Update()
    {
        // PLAY INPUT (Keyboard and Mouse) BEGIN

        if (GameLogic.Instance == null ||
            GameLogic.Instance.CurrentState is PlayingGameState)
        {
            // Pushing the stick or arrow key up gives a positive "Vertical" axis, so the sign is
            // flipped: a positive value here means back toward the centre and is scaled by
            // ForwardRadialVelocity, a negative one by BackRadialVelocity.
            float inputVY = -Input.GetAxis("Vertical");
            if (inputVY > 0.0f)
	            inputVY *= ForwardRadialVelocity;
            else
                inputVY *= BackRadialVelocity;
            
            // The value is written every frame, so it drops to zero once the axis returns to rest.
            PlayerActor.Instance.RadialVelocityInputStandalone = inputVY;
            
            float inputH = Input.GetAxisRaw("Horizontal");
            if (Mathf.Abs(inputH) > 0.0001f)
	            AngularVelocityInput(inputH < 0.0f);
	        else 
            {
                // While the mouse is held, the mouse block below drives steering, so releasing the
                // keyboard must not cancel a mouse turn.
                if(!Input.GetMouseButton(0))
                    StopAngularVelocityInput();
            }

            // Input to open Pause Menu
            if (Input.GetKeyDown(KeyCode.P) && GameLogic.Instance != null)
            {
                GameLogic.Instance.TogglePause();
            }
        }

        // PLAY INPUT (Keyboard and Mouse) END

        PlayingGameState gameState = null;
        // gameState stays null without GameLogic; it is only used below behind a GameLogic null
        // check.
        if (GameLogic.Instance != null)
            gameState = GameLogic.Instance.GetGameState<PlayingGameState>();
        
        if (GameLogic.Instance == null ||
            GameLogic.Instance.CurrentState is PlayingGameState)
        {
            bool isProcessedInput = false;
            
            //NOTE: Sometimes we want to avoid input left or right when action is done to pause spot (pause button)
            //      So we use this.IsPositionOverPauseButton.
            if (Input.GetMouseButtonDown(0) &&
                GameLogic.Instance != null &&
                !GameLogic.Instance.IsInTutorial &&
                GameLogic.Instance.IsPausable &&
                gameState.IsPositionOverPauseButton(Input.mousePosition) &&
                GameLogic.Instance.GetGameState<PausedGameState>().IsReady())
            {
                // Analytics detail is reported before pausing, while the game is still in the
                // playing state.
                GameLogic.Instance.OnPausedDetails.Invoke(gameState.IsPauseFromButton(Input.mousePosition));
                
                GameLogic.Instance.Pause();
                isProcessedInput = true;
                
                // Clears any held steering so the player does not keep turning after resume, and
                // reports Stop if a direction was active.
                StopAngularVelocityInput();
            }

            if (!isProcessedInput)
			{
				// The press frame itself is ignored, so steering starts on the frame after the
				// press.
				if (Input.GetMouseButtonDown(0) && GameLogic.Instance != null)
                {
                }
                else if (Input.GetMouseButton(0))
                {
                    if (GameLogic.Instance != null)
                    {
                        if (Input.GetMouseButton(0))
                        {
                            // Left half of the screen steers left. For example, on a
                            // 1080-pixel-wide screen, x = 400 is left and x = 600 is right.
                            bool isLeft = (Input.mousePosition.x < Screen.width * 0.5f);

                            AngularVelocityInput(isLeft);
                        }
                        else if (Input.GetMouseButtonUp(0))
                        {
                            StopAngularVelocityInput();
                        }
                    }
                    else
                    {
                        StopAngularVelocityInput();
                    }
                }
			}
        }
    }

    #endregion
}
