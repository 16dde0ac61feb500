using UnityEngine;

/// <summary>
/// The tutorial level: it asks the player to steer right, then the step Done starts and
/// GameLogic records the tutorial as passed. OnTutorialStepStart gets the step and the seconds
/// since the tutorial started.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public static Tutorial Instance;

	public TutorialStep CurrentStep;
	public float DoneDelay = 1f;

	public SafeEvent<TutorialStep, float> OnTutorialStepStart = new SafeEvent<TutorialStep, float>();

	private float _startTime;

	void Awake()
	{
		// Set here because analytics subscribes when the tutorial scene has loaded.
		Instance = this;
	}

	void Start()
	{
		_startTime = Time.time;
		StartStep(TutorialStep.Right);
	}

	void Update()
	{
		// Steering right gives a positive angular input.
		if (CurrentStep == TutorialStep.Right && PlayerActor.Instance != null && PlayerActor.Instance.AngularVelocityInputStandalone > 0f)
		{
			StartStep(TutorialStep.Done);
			Invoke("Finish", DoneDelay);
		}
	}

	private void StartStep(TutorialStep step)
	{
		CurrentStep = step;
		OnTutorialStepStart.Invoke(step, Time.time - _startTime);
	}

	private void Finish()
	{
		if (GameLogic.Instance != null)
			GameLogic.Instance.TutorialPassed();
	}
}
