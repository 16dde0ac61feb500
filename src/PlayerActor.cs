using UnityEngine;

/// <summary>
/// The player singleton: it circles the eye at an angle and radius driven by the standalone
/// control's input, and carries shield charges. A new one is made from GameLogic's PlayerPrefab
/// in each level.
/// </summary>
public class PlayerActor : Actor
{
	public static PlayerActor Instance;

	private Transform _myTransform;
	public Transform MyTransform
	{
		get
		{
			if (_myTransform == null)
			{
				_myTransform = transform;
			}

			return _myTransform;
		}
	}

	public GameObject MyGraphics;
	public SpriteRenderer MyMainSprite;

	[Header("Movement")]
	public float SpawnAngle = -90f;
	public float MinRadius = 2f;
	public float RadiusColliderEstimate = 0.5f;

	[Header("Shield")]
	public float ShieldInvulnerableTime = 3f;
	public int ShieldCharges;

	/// <summary>
	/// Degrees per second, written each frame by PlayerStandaloneControl; below zero turns left.
	/// </summary>
	[HideInInspector]
	public float AngularVelocityInputStandalone;
	/// <summary>
	/// Units per second toward the eye, written each frame by PlayerStandaloneControl.
	/// </summary>
	[HideInInspector]
	public float RadialVelocityInputStandalone;
	[HideInInspector]
	public float AngleToEye;
	[HideInInspector]
	public float RadiusToEye;

	public SafeEvent OnSpawned = new SafeEvent();
	public SafeEvent OnBulletPickup = new SafeEvent();
	public SafeEvent OnShieldPickup = new SafeEvent();
	public SafeEvent OnShieldSpent = new SafeEvent();
	public SafeEvent<int> OnSafeZoneCountChange = new SafeEvent<int>();
	public SafeEvent<float> OnAngleChange = new SafeEvent<float>();

	private int _safeZoneCount;
	public int SafeZoneCount
	{
		get { return _safeZoneCount; }
		set
		{
			_safeZoneCount = value;
			OnSafeZoneCountChange.Invoke(_safeZoneCount);
		}
	}

	public static void CreatePlayer()
	{
		Instantiate(GameLogic.Instance.PlayerPrefab);
	}

	public override void Awake()
	{
		Instance = this;

		base.Awake();
		InvulnerabilityTimer = InitialInvulnerableTime;
		MoveTo(SpawnAngle, LevelSettings.Instance.FixedRadius);
		// Each level's new player starts without the last one's charges.
		UpdateShieldDisplay();
	}

	public override void Update()
	{
		base.Update();

		if (IsDead)
			return;

		float angleChange = AngularVelocityInputStandalone * Time.deltaTime;
		float radiusChange = RadialVelocityInputStandalone * Time.deltaTime;
		if (angleChange != 0f || radiusChange != 0f)
		{
			MoveTo(AngleToEye + angleChange, RadiusToEye - radiusChange);
		}
		if (angleChange != 0f)
		{
			OnAngleChange.Invoke(angleChange);
		}
	}

	/// <summary>
	/// The radius follows LevelSettings: fixed, or kept between MinRadius and PlayerMaxRadius.
	/// </summary>
	private void MoveTo(float angle, float radius)
	{
		LevelSettings settings = LevelSettings.Instance;
		AngleToEye = Mathf.DeltaAngle(0f, angle);
		RadiusToEye = settings.IsUsingFixedRadius ? settings.FixedRadius : Mathf.Clamp(radius, MinRadius, settings.PlayerMaxRadius);

		Vector3 centre = Eye.Instance != null ? Eye.Instance.MyTransform.position : Vector3.zero;
		float radians = AngleToEye * Mathf.Deg2Rad;
		MyTransform.position = centre + new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0f) * RadiusToEye;
		MyTransform.rotation = Quaternion.Euler(0f, 0f, AngleToEye);
	}

	public void Respawn()
	{
		Health = MaxHealth;
		InvulnerabilityTimer = InitialInvulnerableTime;
		AngularVelocityInputStandalone = 0f;
		RadialVelocityInputStandalone = 0f;
		MyGraphics.SetActive(true);
		MyColliders.ChangeAllCollidersEnable(true);
		MoveTo(SpawnAngle, LevelSettings.Instance.FixedRadius);

		OnSpawned.Invoke();
	}

	public void AddShieldCharge()
	{
		ShieldCharges++;
		UpdateShieldDisplay();
		OnShieldPickup.Invoke();
	}

	/// <summary>
	/// A charge makes the player invulnerable for ShieldInvulnerableTime; with none left nothing
	/// happens.
	/// </summary>
	public void SpendShieldCharge()
	{
		if (ShieldCharges <= 0)
			return;

		ShieldCharges--;
		InvulnerabilityTimer = ShieldInvulnerableTime;
		UpdateShieldDisplay();
		OnShieldSpent.Invoke();
	}

	private void UpdateShieldDisplay()
	{
		if (GameLogic.Instance == null)
			return;

		PlayingGameState playing = GameLogic.Instance.GetGameState<PlayingGameState>();
		playing.ShieldCounterText.text = ShieldCharges.ToString();
		playing.ShieldParent.SetActive(ShieldCharges > 0);
	}
}
