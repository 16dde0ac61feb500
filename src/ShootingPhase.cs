/*
 * Serializable settings for one shooting phase: timing, bullet look, pattern data and prefab.
 * Clone copies the values, clones CompositeData, and shares the prefab reference. The helpers
 * derive pattern density and volley timing randomly from the AngleCoverage and VolleyCoverage
 * fractions.
 */
using System;
using UnityEngine;

[Serializable]
public class ShootingPhase
{
	public bool IsShooting = true;
	public int Repetitions = 1;
	public int Volleys = 1;
	public float ShootDelay = .1f;
	public float EndDelay = .5f;
	public float StartDelay = 0;

	public float BulletSizeScale = 1;
	public bool IsOverridingBulletColor;
	public Color BulletOverrideColor = Color.white;

	[HeaderAttribute("Bullet Pattern Data")]
	public BulletRadialOffsetCompositeData CompositeData;
	public Transform BulletPrefab;

	public bool IsShootingToPlayer = false;

	/// <summary>
	/// AngleCoverage is a fraction of 360°. VolleyCoverage scales Volleys to the intended coverage.
	/// Both feed the random generators.
	/// </summary>
	[HideInInspector] public float AngleCoverage;
	[HideInInspector] public float VolleyCoverage;

	public ShootingPhase Clone()
	{
		return new ShootingPhase()
		{
			IsShooting = this.IsShooting,
			Repetitions = this.Repetitions,
			Volleys = this.Volleys,
			ShootDelay = this.ShootDelay,
			StartDelay = this.StartDelay,
			EndDelay = this.EndDelay,
			BulletSizeScale = this.BulletSizeScale,
			IsOverridingBulletColor = this.IsOverridingBulletColor,
			BulletOverrideColor = this.BulletOverrideColor,

			CompositeData = this.CompositeData.Clone(),
			BulletPrefab = this.BulletPrefab,
			IsShootingToPlayer = this.IsShootingToPlayer,
			AngleCoverage = this.AngleCoverage,
			VolleyCoverage = this.VolleyCoverage,
		};
	}

	/// <summary>
	/// Fraction of a circle covered: 4 directions * 5 bullets * 9° = 180°, giving .5.
	/// </summary>
	public float GetAngleCoverage()
	{
		return CompositeData.BulletsPerDirectionCount * CompositeData.AngleBetweenBullets * CompositeData.DirectionCount / 360f;
	}

	/// <summary>
	/// Travel time across half the screen divided by ShootDelay gives the volleys needed, capped at
	/// Volleys. Example: 10 / 20 = .5s, / .1 = 5 volleys, and 5 / 8 = .625.
	/// </summary>
	public float GetVolleyScreenCoverage(float halfScreenLongerSize)
	{
		float linearDistance = halfScreenLongerSize / CompositeData.InitialVelocity;
		float totalVolleyCount = linearDistance / ShootDelay; //how many volleys should be shot to cover the main screen
		return Mathf.Min(totalVolleyCount, Volleys) / Volleys; //cap volleys by this level volleys
	}

	/// <summary>
	/// The integer Random.Range excludes its max, so DirectionCount lies in [Min, Max-1]. Example:
	/// coverage .5 gives 180°, angle 6 gives 30 bullets, 4 directions give 7.5, rounded up to 8,
	/// and 180 / 32 = 5.625, rounded up to 6 by the .5 step.
	/// </summary>
	public void CalculateRandomAngleCoverage(float MinAngleBetweenBullets, float MaxAngleBetweenBullets, int MinDirectionCount, int MaxDirectionCount, float AngleBetweenBulletsQuant = .5f)
	{
		float angleCoverageNormal360 = AngleCoverage * 360;
		float AngleBetweenBullets = UnityEngine.Random.Range(MinAngleBetweenBullets, MaxAngleBetweenBullets);
		float bulletsPerDirectionCountMax = angleCoverageNormal360 / AngleBetweenBullets;
		CompositeData.DirectionCount = UnityEngine.Random.Range(MinDirectionCount, MaxDirectionCount);
		float bulletsPerDirectionCountFixed = bulletsPerDirectionCountMax / CompositeData.DirectionCount;
		CompositeData.BulletsPerDirectionCount = Mathf.CeilToInt(bulletsPerDirectionCountFixed);
        CompositeData.AngleBetweenBullets = angleCoverageNormal360 / (CompositeData.DirectionCount * CompositeData.BulletsPerDirectionCount);
		CompositeData.AngleBetweenBullets = Mathf.CeilToInt(CompositeData.AngleBetweenBullets / AngleBetweenBulletsQuant) * AngleBetweenBulletsQuant;
    }

    /// <summary>
    /// Example: coverage 1 gives 360°; 4 directions give 90°; a minimum angle of 10 gives 9; the
    /// bounds 2 and 6 give a count of 2 to 5; a count of 5 gives 90 / 5 = 18°.
    /// </summary>
    public void CalculateRandomAngleCoverage2(int MinDirectionCount, int MaxDirectionCount, float MinAngleBetweenBullets, int MinBulletsPerVolley, int MaxBulletsPerVolley)
    {
		float angleCoverageNormal360 = AngleCoverage * 360;
        CompositeData.DirectionCount = UnityEngine.Random.Range(MinDirectionCount, MaxDirectionCount);
		float angleBetweenDirections = angleCoverageNormal360 / CompositeData.DirectionCount;
		int bulletsPerVolleyMaxByAngle = Mathf.RoundToInt(angleBetweenDirections / MinAngleBetweenBullets);
		int bulletsPerVolleyMax = Mathf.Min(bulletsPerVolleyMaxByAngle, MaxBulletsPerVolley);
		int bulletsPerVolleyMin = Mathf.Min(bulletsPerVolleyMaxByAngle, MinBulletsPerVolley);
		Debug.Log("bulletsPerVolleyMaxByAngle: " + bulletsPerVolleyMaxByAngle);
		CompositeData.BulletsPerDirectionCount = UnityEngine.Random.Range(bulletsPerVolleyMin, bulletsPerVolleyMax);
        CompositeData.AngleBetweenBullets = Mathf.Round(angleBetweenDirections / CompositeData.BulletsPerDirectionCount);
    }

	/// <summary>
	/// Speed is rounded to BulletSpeedQuant and the delay to VolleyDelayTimeQuant. Example: half
	/// screen 10, speed 23 rounds to 25, giving .4s; 4 volleys * .5 coverage = 2, and .4 / 2 = .2,
	/// so ShootDelay is .2.
	/// </summary>
	public void GenerateRandomVolleyCoverage(float halfScreenLongerSize,
		int MinVolleyCount, int MaxVolleyCount, float MinBulletSpeed, float MaxBulletSpeed, float BulletSpeedQuant = 5, float VolleyDelayTimeQuant = .05f)
	{
		Volleys = UnityEngine.Random.Range(MinVolleyCount, MaxVolleyCount);
		float intendedVolleyScreenCoverage = Volleys * VolleyCoverage;
        CompositeData.InitialVelocity = BulletSpeedQuant * Mathf.RoundToInt(UnityEngine.Random.Range(MinBulletSpeed, MaxBulletSpeed) / BulletSpeedQuant);
		float linearDistance = halfScreenLongerSize / CompositeData.InitialVelocity;

		float calculatedVolleyCount = linearDistance / intendedVolleyScreenCoverage;
        ShootDelay = VolleyDelayTimeQuant * Mathf.RoundToInt(calculatedVolleyCount / VolleyDelayTimeQuant);
	}
}
