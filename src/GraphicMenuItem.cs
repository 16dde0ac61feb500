using UnityEngine;
using UnityEngine.UI;

public class GraphicMenuItem : AbstractMenuItem
{
	public Graphic GraphicElement;

	public Color GraphicElementColor {
		get {
			return GraphicElement.color;
		}
		set {
			GraphicElement.color = value;
		}
	}


	/// <summary>
	/// Each of Show and Hide clears the other flag, so after either call at most one of the two
	/// flags is true.
	/// </summary>
	private bool _isHiding = false;
	private bool _isShowing = false;

	GoTween _hideTween;
	GoTween _showTween;

	// Core logic methods
    /// <summary>
    /// This method makes the MenuItem fade out in its animated form. Copies the current color and
    /// makes a config to reduce the alpha to 0.
    /// </summary>
	public override void Hide()
	{
		// A repeated Hide during a fade-out is ignored, so the running tween is not restarted.
		if (_isHiding)
			return;
		_isHiding = true;

		// If it was showing and was aborted
		if (_isShowing)
		{
			_showTween.destroy();
			_isShowing = false;
		}

		GoTweenConfig config = new GoTweenConfig();
	
		// The fade starts from the current colour. An interrupted show therefore fades out from
		// whatever alpha it had reached.
		Color endColor = GraphicElementColor;
		endColor.a = 0f;
		config.colorProp("GraphicElementColor", endColor);

		// Disable the graphic when it finishes
		config.onComplete((t) => {
			HideInstant();
			_isHiding = false;
		});

		// Hiding uses ShowDuration as well, so both fades take the same time.
		_hideTween = Go.to(this, ShowDuration, config);
	}

    /// <summary>
    /// This method makes the MenuItem fade in in its animated form. Copies the current color and
    /// makes a config to increase the alpha to 1.
    /// </summary>
    public override void Show()
	{
		if (_isShowing)
			return;
		_isShowing = true;

		// If it was hiding and was aborted
		if (_isHiding)
		{
			_hideTween.destroy();
			_isHiding = false;
		}
		
		// If the menu was not visible and it was not triggered by the SetActive either, show it
		ShowInstant(); // Show it without a tween just because

		// Do the show tween
		GoTweenConfig config = new GoTweenConfig();
		
		// The graphic is enabled first because a completed Hide left it disabled. The alpha is
		// then tweened up from its current value.
		Color endColor = GraphicElementColor;
		endColor.a = 1f;
		config.colorProp("GraphicElementColor", endColor);
		config.onComplete((t) => {
			_isShowing = false;
		});

		_showTween = Go.to(this, ShowDuration, config);
	}

    /// <summary>
    /// This method hides the MenuItem instantly by disabling its graphic.
    /// </summary>
    public override void HideInstant()
	{
		GraphicElement.enabled = false;
	}

    /// <summary>
    /// This method shows the MenuItem instantly by enabling its graphic.
    /// </summary>
    public override void ShowInstant()
	{
		GraphicElement.enabled = true;
	}
}
