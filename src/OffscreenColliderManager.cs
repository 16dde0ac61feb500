using UnityEngine;

/// <summary>
/// This manager script creates a set of 4 colliders on the boundaries of the screen. This is
/// used by GameItems to check when they've left the screen bounds. When they do, they are
/// despawned/destroyed and remove from the scene. See GameItem for more details.
/// 
/// The PercentageOffsetFromEdge can be read as follows:
/// 0% = No offset, Top and Bottom colliders are out of view above and below the player by half
/// their thickness, while Left and Right colliders are half of their width out of vision to each
/// side, leaving no space below, above, left, or right when an item reaches this boundary.
/// -10% = A 10% offset where the space between a GameItem and the collider is 10% of the
/// screen's height in World Space.
///
/// Limitations: This will generate the top and bottom collider width to exactly reach the
/// sides wether they are out of view or not. This means the thickness percentage will be reduced
/// if a large offset is set so the collider size doesn't become dangerously high.
/// </summary>
public class OffscreenColliderManager : MonoBehaviour {

	// Singleton

	private static OffscreenColliderManager _instance = null;

    public static OffscreenColliderManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<OffscreenColliderManager>();

                if (_instance == null)
                {
                    _instance = new GameObject("OffscreenColliderManager").AddComponent<OffscreenColliderManager>();
                }
            }
            return _instance;
        }
    }

	public Camera SceneCamera;
	public float ZPosition;
	public float PercentageOffsetFromEdge = 0.1f;
	public float PercentageColliderThickness = 0.1f;
	private BoxCollider2D[] _sideColliders;


	/// <summary>
	/// Colliders are built once, from the screen size and camera at Awake, and are not rebuilt
	/// afterwards.
	/// </summary>
	void Awake()
	{
		// Turns this object into a singleton
		if (_instance == null)
			_instance = this;

		// Generate colliders
		CreateColliders();
	}

	/// <summary>
	/// This functions creates 4 colliders that represent the screen borders.
	/// Ok source: http://forum.unity3d.com/threads/find-screen-corner-world-coordinates-in-2d.264614/#post-1888352
	/// </summary>
	private void CreateColliders()
	{
		// Make room for the 4 colliders
		_sideColliders = new BoxCollider2D[4];

		// Use main camera if invalid
		if ( SceneCamera == null )
			SceneCamera = Camera.main;

		// Get the screen edges
		Vector3 screenMin = SceneCamera.ScreenToWorldPoint(new Vector3(0f, 0f, ZPosition));
		// These are the bottom-right and top-left corners. Width is read from x, and height from
		// y.
		Vector3 screenMax = SceneCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0f, ZPosition));
		Vector3 screenUp = SceneCamera.ScreenToWorldPoint(new Vector3(0f, Screen.height, ZPosition));

		// Get height and width of the screen in World units
		float screenHeight = screenUp.y - screenMin.y;
		float screenWidth = screenMax.x - screenMin.x;

		// Compute the collider dimensions from the screen ones and the factors
		float colliderZThickness = screenHeight * PercentageColliderThickness; // Used for top and bottom colliders
		// For example, a width of 10 with an offset of 0.1 gives a length of 12. This reaches the
		// centre lines of the left and right colliders.
		float colliderXWidth = screenWidth * (1f + 2f * PercentageOffsetFromEdge); // Used for top and bottom colliders
		float colliderYWidth = screenHeight * (1f + 2f * PercentageOffsetFromEdge); // Used for left and right colliders
		// Side thickness is a fraction of the screen width. Top and bottom thickness is a fraction
		// of the height.
		float colliderXThickness = screenWidth * PercentageColliderThickness; // Used for left and right colliders
		
		// BOTTOM
		_sideColliders[0] = gameObject.AddComponent<BoxCollider2D>();
		_sideColliders[0].size = new Vector2(colliderXWidth, colliderZThickness);
		// Offsets are local to this object, so the boxes only line up with the screen edges when
		// the object sits at the view centre. For example, with height 10 and offset 0.1, the box
		// is centred at y = -6 and spans -6.5 to -5.5.
		_sideColliders[0].offset = new Vector2(0f, -screenHeight * (0.5f + PercentageOffsetFromEdge));

		// TOP
		_sideColliders[1] = gameObject.AddComponent<BoxCollider2D>();
		_sideColliders[1].size = new Vector2(colliderXWidth, colliderZThickness);
		_sideColliders[1].offset = new Vector2(0f, screenHeight * (0.5f + PercentageOffsetFromEdge));
		
		// LEFT
		_sideColliders[2] = gameObject.AddComponent<BoxCollider2D>();
		_sideColliders[2].size = new Vector2(colliderXThickness, colliderYWidth);
		_sideColliders[2].offset = new Vector2(-screenWidth * (0.5f + PercentageOffsetFromEdge), 0f);
		
		// RIGHT
		_sideColliders[3] = gameObject.AddComponent<BoxCollider2D>();
		_sideColliders[3].size = new Vector2(colliderXThickness, colliderYWidth);
		_sideColliders[3].offset = new Vector2(screenWidth * (0.5f + PercentageOffsetFromEdge), 0f);

	}
}
