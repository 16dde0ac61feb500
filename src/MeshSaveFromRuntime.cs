/*
 * Holds settings for saving a mesh filter's mesh: target folder, asset name and incremental-save
 * flag.
 */
using UnityEngine;

public class MeshSaveFromRuntime : MonoBehaviour
{
	public MeshFilter MeshFilter;
	public string Path = "Assets/Vallanix/Subprojects/MeshSaveFromRuntime/";
	public string MeshAssetName = "RuntimeMesh1";
	public bool IsSavingIncremental = true;
}
