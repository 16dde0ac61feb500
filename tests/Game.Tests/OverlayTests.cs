/*
 * Checks the on-screen FPS and time scale readouts. FPSUIDisplay writes the counter's current,
 * minimum, maximum or average rate with a matching suffix, coloured by the first threshold the
 * rate does not exceed. Each pointer-down moves to the next mode, and after the average it wraps
 * back to the current rate. TimeScaleDisplay writes Time.timeScale to two decimals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OverlayTests : EngineTest {
	[Fact]
	public void FpsDisplayShowsTheRateATapPicksInItsThresholdColour() {
		var go = new GameObject("FPS");
		var counter = go.AddComponent<FPSCounter>();
		var text = go.AddComponent<Text>();
		var d = go.AddComponent<FPSUIDisplay>();
		d.Counter = counter; d.UIText = text;
		d.Thresholds = new List<FPSDisplayThreshold> {
			new FPSDisplayThreshold { Threshold = 20, Color = Color.red },
			new FPSDisplayThreshold { Threshold = 40, Color = Color.yellow },
		};
		Time.timeScale = 0; // rates come from unscaled frame times
		Engine.Step(0.05f);
		Engine.Step(0.02f);
		// Frames of 0.05 s and 0.02 s give rates of 20 and 50; the current one is 50.
		Assert.Equal("50.00 FPS", text.text);
		Assert.Equal(Color.yellow, text.color); // above every threshold: the last one's colour
		d.OnPointerDown(null);
		Engine.Step(0.02f);
		Assert.Equal("20.00 MIN", text.text);
		// 20 does not exceed the first threshold of 20, so it takes red.
		Assert.Equal(Color.red, text.color);
		d.OnPointerDown(null);
		Engine.Step(0.02f);
		Assert.Equal("50.00 MAX", text.text);
		d.OnPointerDown(null);
		Engine.Step(0.02f);
		Assert.Equal("38.46 AVG", text.text); // 5 frames in 0.13 s
		Assert.Equal(Color.yellow, text.color);
		d.OnPointerDown(null);
		Assert.Equal(FPSUIDisplay.FPSType.Current, d.ShowType);
	}

	[Fact]
	public void TimeScaleDisplayShowsTheTimeScale() {
		var text = new GameObject("TS").AddComponent<Text>();
		text.gameObject.AddComponent<TimeScaleDisplay>().UIText = text;
		Time.timeScale = 0.5f;
		Engine.Step();
		// 0.5 is shown as "0.50 TS".
		Assert.Equal("0.50 TS", text.text);
	}
}
