/*
 * Builds arrays of bullet spawn records (position, direction, delay and speed) laid out as fans of
 * bullets along one or more directions around a source transform. BulletSpawnData is the plain
 * record, BulletCompositeData is the abstract producer, and BulletRadialOffsetCompositeData fills
 * its records from its public settings on every GetData call. The array is kept on the instance
 * between calls, so a later call overwrites the records an earlier caller got back whenever the
 * count is unchanged. Clone copies only the settings, so the copy builds its own array.
 */
using UnityEngine;

///////////////////
/// These classes are meant to be matched together.
/// Each composite data class generates a specific bullet type's data
/// with its own special properties, such as different offsets for rotation, movement...
///////////////////
public struct BulletSpawnData
{
	public Vector3 Position;
	public Vector3 Direction;
	public float SpawnDelay;
	public float Velocity;

	public BulletSpawnData(Vector3 position, Vector3 direction, float spawnDelay, float velocity)
	{
		Position = position;
		Direction = direction;
		SpawnDelay = spawnDelay;
		Velocity = velocity;
	}
}

[System.Serializable]
public abstract class BulletCompositeData
{
	public abstract BulletSpawnData[] GetData(Transform source);
}

[System.Serializable]
public class BulletRadialOffsetCompositeData : BulletCompositeData
{
	public int BulletsPerDirectionCount = 2;

	public bool IsOffsetingForHalfOfTotalAngle = true;
	public float ExtraAngleOffset = 0;
	public float AngleBetweenBullets = 30.0f;

	public float RadialOffsetBetweenBullets = 0;
	public float RadialOffsetInitial = 0;

	public bool IsOffsetingForHalfRight = true;
	public float RightOffsetBetweenBullets = 0;

	public float InitialSpawnDelay = 0;
	public float SpawnDelayBetweenBullets = 0;

	public int DirectionCount = 1;
	public bool IsUsingSameAngleBetweenDirections = true;
	public float AngleBetweenDirections = 0;

	public bool IsChangingVelocity = true;
	public bool IsOffsetingHalfVelocity;

	public float InitialVelocity = 20; 
	public float VelocityIncrease = 0;

	BulletSpawnData[] data;

	public override BulletSpawnData[] GetData(Transform source)
	{
		if (data == null)
		{
			// Records are stored per direction and then per bullet, so the length is their
			// product; a count of zero or less in either field gives an empty array, or an
			// exception if the product is negative.
			data = new BulletSpawnData[BulletsPerDirectionCount * DirectionCount];
		}
		else
		{
			// Array.Resize keeps the existing array when the length matches and otherwise copies
			// into a new one, so settings changed between calls are picked up.
			System.Array.Resize<BulletSpawnData>(ref data, BulletsPerDirectionCount * DirectionCount);
		}

		float angleBetweenDirection = AngleBetweenDirections;

		// Spreads the directions evenly around the circle; for example, 4 directions give 90
		// degrees each, and AngleBetweenDirections is then ignored.
		if (IsUsingSameAngleBetweenDirections && DirectionCount > 1)
		{
			angleBetweenDirection = 360.0f / DirectionCount;
		}

		float radialOffsets = 0;

		if (DirectionCount > 1)
		{
			// Rotates the whole set back by half its span so it is centred; with 3 directions this
			// gives -120, and the directions end up at -120, 0 and 120 degrees.
			radialOffsets = -(DirectionCount - 1) * 0.5f / DirectionCount * 360.0f;
		}

		for (int j = 0; j < DirectionCount; j++)
		{
			var totalAngleOffset  = ExtraAngleOffset;

			if (IsOffsetingForHalfOfTotalAngle)
			{
				// Centres the fan on the extra offset. For example, 3 bullets 30 degrees apart give
				// -30, 0 and 30.
				totalAngleOffset -= AngleBetweenBullets * (BulletsPerDirectionCount - 1) * 0.5f;
			}

			var totalRightOffset = 0.0f;

			if (IsOffsetingForHalfRight)
			{
				// Centres the sideways spread the same way as the angle; 3 bullets 0.5 apart sit
				// at -0.5, 0 and 0.5.
				totalRightOffset = -RightOffsetBetweenBullets * (BulletsPerDirectionCount - 1) * 0.5f;
			}

			totalAngleOffset = totalAngleOffset + j * angleBetweenDirection + radialOffsets;
			var ivelocity = InitialVelocity;

			if (IsOffsetingHalfVelocity)
			{
				// Centres the speeds on InitialVelocity; with 20, an increase of 2 and 3 bullets,
				// the speeds are 18, 20 and 22.
				ivelocity += -VelocityIncrease * (BulletsPerDirectionCount - 1) *0.5f;
			}

			for (int i = 0; i < BulletsPerDirectionCount; i++)
			{
				float currentAngleOffset = i * AngleBetweenBullets + totalAngleOffset;

				// Rotates the source's right axis about world Z, so the fan is laid out in the XY
				// plane.
				var direction = Quaternion.AngleAxis(currentAngleOffset, Vector3.forward) * source.right;

				// The sideways axis is the direction turned 90 degrees counter-clockwise, so
				// positive right offsets go to the left of the direction of travel.
				var right = Quaternion.AngleAxis(90, Vector3.forward) * direction;

				var spawnPosition = source.position + (RadialOffsetInitial + RadialOffsetBetweenBullets * i) * direction;

				spawnPosition += right * (RightOffsetBetweenBullets * i + totalRightOffset);

				float spawnDelay = InitialSpawnDelay + i * SpawnDelayBetweenBullets;

				// When IsChangingVelocity is false the record carries float.MinValue rather than a
				// speed.
				float bulletVelocity = float.MinValue;

				if (IsChangingVelocity)
				{
					bulletVelocity = VelocityIncrease * i + ivelocity;
				}

				// For example, bullet 1 of direction 2 with 3 bullets per direction goes to index
				// 7.
				data[i + j * BulletsPerDirectionCount] = new BulletSpawnData(spawnPosition, direction, spawnDelay, bulletVelocity);
			}
		}

		return data;
	}

	/// <summary>
	/// The cached array is not copied, so the clone and the original never share spawn records.
	/// </summary>
	public BulletRadialOffsetCompositeData Clone()
	{
		return new BulletRadialOffsetCompositeData()
		{
			BulletsPerDirectionCount = BulletsPerDirectionCount,
			IsOffsetingForHalfOfTotalAngle = IsOffsetingForHalfOfTotalAngle,
			ExtraAngleOffset = ExtraAngleOffset,
			AngleBetweenBullets = AngleBetweenBullets,
			RadialOffsetBetweenBullets = RadialOffsetBetweenBullets,
			RadialOffsetInitial = RadialOffsetInitial,
			IsOffsetingForHalfRight = IsOffsetingForHalfRight,
			RightOffsetBetweenBullets = RightOffsetBetweenBullets,
			InitialSpawnDelay = InitialSpawnDelay,
			SpawnDelayBetweenBullets = SpawnDelayBetweenBullets,
			DirectionCount = DirectionCount,
			IsUsingSameAngleBetweenDirections = IsUsingSameAngleBetweenDirections,
			AngleBetweenDirections = AngleBetweenDirections,
			IsChangingVelocity = IsChangingVelocity,
			IsOffsetingHalfVelocity = IsOffsetingHalfVelocity,
			InitialVelocity = InitialVelocity,
			VelocityIncrease = VelocityIncrease
		};
	}
}
