/*
 * Abstract Unity base component for 2D procedural meshes. In Awake it caches the filter and
 * renderer, assigns the material, optionally adds a PolygonCollider2D and sets whether it is a
 * trigger, and then calls GenerateMesh if IsCreatingInAwake is set. Update calls UpdateMesh every
 * frame only while IsUpdatingMesh is set, and subclasses implement both mesh builds.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public abstract class ProceduralMesh2DBase : MonoBehaviour 
{
	public Mesh Mesh;

	protected MeshFilter _filter;
	protected MeshRenderer _renderer;
	protected PolygonCollider2D _polygonCollider2D;
	protected Vector3[] _vertices;

	[Header ("Mesh Properties")]
	public bool IsGeneratingVertexColors = false;
	public bool IsUpdatingMesh = false; // if generating mesh every frame	
	public Material Material;

	public abstract void UpdateMesh ();
	public abstract void GenerateMesh ();	

	[Header ("Creation Time")]
	public bool IsCreatingInAwake = true;
	public Color DefaultVertexColor = Color.white;
	public bool IsSharingMaterial = true;

	[Header ("Polygon Collider 2D Properties")]
	public bool IsGeneratingPolygonCollider = true;
	public bool IsPolygonColliderTrigger = true;

	protected virtual void Awake ()
	{
		_filter = GetComponent<MeshFilter> ();
		_renderer = GetComponent<MeshRenderer> ();

		if (IsSharingMaterial)
		{
			_renderer.sharedMaterial = Material;
		} else
		{
			// The copy keeps changes to this renderer's material from reaching other objects, and
			// OnDestroy releases it.
			_renderer.material = new Material (Material);
		}

		if (IsGeneratingPolygonCollider)
		{
			_polygonCollider2D = transform.GetOrAddComponent<PolygonCollider2D> ();
			_polygonCollider2D.isTrigger = IsPolygonColliderTrigger;
		}

		// This runs last, so the material and collider are already set up when GenerateMesh runs.
		if (IsCreatingInAwake) GenerateMesh();
	}

	protected virtual void Update ()
	{	
		if (IsUpdatingMesh) UpdateMesh();
	}

	protected virtual void OnDestroy ()
	{
		// The material copy made in Awake goes with this object.
		if (!IsSharingMaterial)
			Destroy (_renderer.sharedMaterial);
	}
}
