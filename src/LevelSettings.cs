/*
 * Per-scene level settings exposed as a lazily found singleton. Instance first uses the object
 * registered in Awake, then searches the scene, and as a last resort creates a fresh object.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelSettings : MonoBehaviour
{
	//
	//
	// MonoSingleton implementation
	public static LevelSettings Instance
	{
		get {
			if ( _instance == null )
			{
				_instance = FindObjectOfType<LevelSettings>();
				
				if ( _instance == null )
				{
					// The forced instance gets explicit colors because PlayerSpriteColor,
					// PauseSpriteColor and LoseTextColor have no field initializers and would
					// otherwise stay at Color's default, transparent black.
					_instance = new GameObject("LevelSettings_ForcedInstance").AddComponent<LevelSettings>();

					_instance.PlayerSpriteColor = Color.white;
					_instance.PauseSpriteColor = new Color(0f, 0f, 0f, 1f);
					_instance.LoseTextColor = Color.black;
					_instance.PlayerMaxRadius = 40f;
				}
			}
			return _instance;
		}
	}

	private static LevelSettings _instance = null;

    // Registers this object as the singleton instance if there is none yet
	void Awake()
	{		
		if ( _instance == null )
			_instance = this;		
	}
	//
	//

	public Color PlayerHitEffectColor = Color.red;
	public float PlayerMaxRadius = 40f;
	public Color TimeCountdownColor = Color.black;
	public float FixedRadius = 25f;
	public bool IsUsingFixedRadius = true;
    public Color PlayerSpriteColor;
    public Color PauseSpriteColor;
    public Color LoseTextColor;
	public ObscuredInt LevelID;
}
