/*
 * Gathers every SingleTechNodeControl and SpriteRenderer under it at Start and switches them
 * together between a dangerous and an inert look. While the shared color tween runs, Update copies
 * its color onto all renderers each frame. TweenToDangerous enables the node colliders only when
 * the fade in finishes, whereas TweenToInert disables them at once before fading out.
 */
using UnityEngine;
using System.Collections.Generic;

public class TechNodeChain : MonoBehaviour
{
    public GoTweenSimpleColorProperty TweenColorProperty;

    public List<SingleTechNodeControl> TechNodes = new List<SingleTechNodeControl>();
    public List<SpriteRenderer> SpriteRenderers = new List<SpriteRenderer>();
    
    
	// Use this for initialization
	void Start()
    {
        TechNodes.AddRange(gameObject.GetComponentsInChildren<SingleTechNodeControl>());
        SpriteRenderers.AddRange(gameObject.GetComponentsInChildren<SpriteRenderer>());
	}

    private bool _isTweening = false;
    void Update()
    {
        // Skips copying while time is effectively paused.
        if (Time.timeScale < 0.01f)
            return;
        
        if(_isTweening)
            foreach(SpriteRenderer sr in SpriteRenderers)
                sr.color = TweenColorProperty.RendererColor;
    }

    public void TweenToDangerous()
    {
        _isTweening = true;

        TweenColorProperty.StartTweenForward((a) => {
            _isTweening = false;
            foreach(SingleTechNodeControl node in TechNodes)
                node.SetDangerous();
        });
    }

    public void TweenToInert()
    {
        _isTweening = true;

        foreach(SingleTechNodeControl node in TechNodes)
            node.SetInert();

        TweenColorProperty.StartTweenReversed((a) => {
            _isTweening = false;
            
        });
    }



}
