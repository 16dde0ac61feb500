/*
 * Finds the sibling ProceduralMesh2DBase in Awake and rebuilds its mesh whenever an OnSpawned
 * message arrives. If the base is missing, it only logs a warning.
 */
using UnityEngine;

[RequireComponent(typeof(ProceduralMesh2DBase))]
public class ProceduralMeshGenerateOnSpawn : MonoBehaviour 
{
	protected ProceduralMesh2DBase _meshBase;

	void Awake ()
	{
		_meshBase = GetComponent<ProceduralMesh2DBase>();
		if (_meshBase == null) Debug.LogWarning ("ProdecuralMesh2DBase component not found", gameObject);
	}

	void OnSpawned ()
	{
		if (_meshBase != null)
		{
			_meshBase.GenerateMesh();
		}
	}
}
