/*
 * Damages the player on contact with particles, tested by hand each frame. The test runs only
 * while unpaused, with a live player, in the playing state or with no GameLogic, and after the
 * touch cooldown in real time. The player must also lie in the quadrant between this object's
 * rotated right and up axes. The first particle within player radius plus particle size deals one
 * hit, records the time and can spawn a touch effect.
 */
using UnityEngine;

public class ParticleSystem2DPlayerCollider : MonoBehaviour
{
	public ParticleSystem CollidingParticleSystem;

	[Header("Damage")]
	public int DamagePerTouch = 0;

	[HideInInspector]public float LastPlayerTouchTime;
	public float PlayerTouchTimeout = .5f;
	public Transform PlayerTouchPrefab;

	ParticleSystem.Particle[] Particles;
	Transform MyTransform;

	void Start()
	{
		MyTransform = transform;
		if (CollidingParticleSystem == null)
		{
			CollidingParticleSystem = GetComponentInChildren<ParticleSystem>();
		}

		// Sized to maxParticles so GetParticles fills it without allocating; GetParticles returns
		// how many entries are valid.
		Particles = new ParticleSystem.Particle[CollidingParticleSystem.maxParticles];
	}

	void Update()
	{
		if (Time.timeScale < 0.01f)
		{
			return;
		}

		if (PlayerActor.Instance != null && !PlayerActor.Instance.IsDead)
		{
			if (GameLogic.Instance == null || GameLogic.Instance.CurrentState is PlayingGameState)
			{
				if (Time.realtimeSinceStartup - LastPlayerTouchTime > PlayerTouchTimeout)
				{
					Vector2 sourcePosition = PlayerActor.Instance.MyTransform.position;

					Vector3 colliderUp = MyTransform.rotation * Vector3.up;
					Vector3 right = MyTransform.rotation * Vector3.right;

					Vector2 lineStart = right;
					// These are cross products with the rotated axes taken from the world origin.
					// Both come out negative only between +right and +up. Unrotated, a player at
					// (1,1) gives -1 and -1 and is inside; (-1,1) gives -1 and 1 and is outside.
					float signedDistanceToLeft = -lineStart.x * (sourcePosition.y - lineStart.y) - -lineStart.y * (sourcePosition.x - lineStart.x);

					lineStart = colliderUp;
					float signedDistanceToRight = -lineStart.x * (sourcePosition.y - lineStart.y) - -lineStart.y * (sourcePosition.x - lineStart.x);
					signedDistanceToRight = -signedDistanceToRight;
					if (signedDistanceToRight < 0 && signedDistanceToLeft < 0)
					{
						float playerRadius = PlayerActor.Instance.RadiusColliderEstimate;

						int particlesCount = CollidingParticleSystem.GetParticles(Particles);
						for (int i = 0; i < particlesCount; i++)
						{
							Vector3 localPosition = Particles[i].position;
							// Particle positions are treated as local to the particle system's
							// transform.
							Vector2 worldPosition = CollidingParticleSystem.transform.TransformPoint(localPosition);
							float size = Particles[i].size;
							if ((worldPosition - sourcePosition).magnitude <= playerRadius + size)
							{
								PlayerActor.Instance.Hit(DamagePerTouch);
								LastPlayerTouchTime = Time.realtimeSinceStartup;

								if (PlayerTouchPrefab != null)
								{
									AdvancePool.Instance.Spawn(PlayerTouchPrefab, sourcePosition, PlayerActor.Instance.MyMainSprite.transform.rotation * Quaternion.Euler(0, 0, 180));
								}
								break;
							}
						}
					}
				}
			}
		}
	}
}
