/*
 * An empty component that, through RequireComponent, makes its object carry a Renderer.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RendererHelper : MonoBehaviour 
{
}
