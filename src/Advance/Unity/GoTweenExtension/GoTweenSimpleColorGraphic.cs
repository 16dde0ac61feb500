/*
 * Drives a UI Graphic's colour with a GoKit tween by exposing GraphicColor, whose setter copies
 * each tweened value onto the graphic. StartTween and StartTweenReversed each remove any running
 * tween and build a config from ColorData. They then put the start colour into the backing field
 * and register a new tween that animates GraphicColor on this component. Awake fills in MyGraphic
 * from the same object before base setup runs.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Advance.Unity.GoTweenExtension
{
	[RequireComponent(typeof(UnityEngine.UI.Graphic))]
	public class GoTweenSimpleColorGraphic : GoTweenBaseBehaviour
	{
		public GoTweenExtendedDataColor ColorData;
		
		[Header("Affected Graphic")]
		public Graphic MyGraphic;
		
		private Color _graphicColor;

		protected override void Awake()
		{
			if (MyGraphic == null)
			{
				MyGraphic = GetComponent<Graphic>();

				if (MyGraphic == null)
				{
					MyGraphic = GetComponent<Graphic>();
				}

				if (MyGraphic == null)
				{
					Debug.LogError("No renderer found on game object!", gameObject);
				}
			}

			base.Awake();
		}


		private void SetGraphicColor(Color color)
		{	
			MyGraphic.color = color;
		}

		public Color GraphicColor
		{
			get
			{
				return _graphicColor;
			}
			set
			{
				_graphicColor = value;
				// Writing through on every set is what makes each tween step visible on the
				// graphic.
				SetGraphicColor(_graphicColor);
			}
		}

		public void SetToStart()
		{
			GraphicColor = ColorData.From;
		}

		public override void StartTween(Action<AbstractGoTween> onTweenCompleted = null)
		{
			if (MyTween != null)
			{
				// Removing the old tween stops two tweens from writing GraphicColor at the same
				// time.
				Go.removeTween(MyTween);
			}
			
			GoTweenConfig config = ColorData.SetupConfig();

			// In "to" mode the colour starts at From and moves to To; otherwise GoKit's from-tween
			// animates from To back to the current From.
			if (ColorData.IsTo)
			{
				// This assigns the field, not the property, so the graphic keeps its current
				// colour until the tween first writes GraphicColor.
				_graphicColor = ColorData.From;
				config.colorProp("GraphicColor", ColorData.To, ColorData.IsRelative);
			}
			else
			{
				config.setIsFrom();

				_graphicColor = ColorData.From;
				config.colorProp("GraphicColor", ColorData.To, ColorData.IsRelative);
			}
			
			MyTween = new GoTween(this, ColorData.Duration, config, onTweenCompleted);
			Go.addTween(MyTween);
		}

		public void StartTweenReversed(Action<AbstractGoTween> onTweenCompleted = null)
		{
			if (MyTween != null)
			{
				Go.removeTween(MyTween);
			}
			
			GoTweenConfig config = ColorData.SetupConfig();

			// The reversed run swaps the ends: with IsTo set it goes from To back to From, and
			// otherwise it tweens from From toward To.
			if (! ColorData.IsTo)
			{
				_graphicColor = ColorData.From;
				config.colorProp("GraphicColor", ColorData.To, ColorData.IsRelative);
			}
			else
			{
				_graphicColor = ColorData.To;
				config.colorProp("GraphicColor", ColorData.From, ColorData.IsRelative);
			}
			
			MyTween = new GoTween(this, ColorData.Duration, config, onTweenCompleted);
			Go.addTween(MyTween);
		}
	}
}
