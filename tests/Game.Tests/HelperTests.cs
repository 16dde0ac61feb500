/*
 * Checks three helpers through their results: JSON-style quoting that drops characters outside a
 * safe set, component-wise Vector3 scaling, and circle mesh updating that rewrites the arrays in
 * place while the segment count fits and builds new ones otherwise.
 */
using System.Text;
using UnityEngine;
using Xunit;

public class HelperTests : EngineTest {
	[Fact]
	public void JsonQuotingDropsCharactersOutsideItsSafeSet() {
		var sb = new StringBuilder();
		sb.AppendQuotedPair("level\"1", "a<b>\\c é", true);
		sb.AppendQuotedPair("k", "v", false);
		sb.AppendQuoted("{x:[1,2];@_-.}");
		// The quote, the angle brackets, the backslash and é are dropped from the pair while the
		// space stays. A comma follows only the pair whose flag is true, and the braces, brackets
		// and punctuation in the last string are kept.
		Assert.Equal("\"level1\":\"abc \",\"k\":\"v\"\"{x:[1,2];@_-.}\"", sb.ToString());
	}

	[Fact]
	public void Vector3ScaleMultipliesEveryComponent() {
		Assert.Equal(new Vector3(2, 4, 6), new Vector3(1, 2, 3).Scale(2));
	}

	[Fact]
	public void UpdateCircleRewritesInPlaceWhileTheCountFitsAndRebuildsOtherwise() {
		ProceduralMeshUtilities.CreateCircleXY(1, 4, out var v, out var indices, out var path);
		var before = v;
		ProceduralMeshUtilities.UpdateCircleXY(2, 4, ref v, ref indices, ref path);
		// With the same four segments, the vertex array object is reused and only its positions
		// change, so index 1 moves out from radius 1 to radius 2.
		Assert.Same(before, v);
		Near(new Vector3(2, 0), v[1]);
		Near(new Vector3(0, 2), path[1]);
		ProceduralMeshUtilities.UpdateCircleXY(2, 6, ref v, ref indices, ref path);
		// Six segments give 6 + 1 = 7 vertices, 6 x 3 = 18 triangle indices and 6 path points.
		Assert.Equal(7, v.Length);
		Assert.Equal(18, indices.Length);
		Assert.Equal(6, path.Length);
	}
}
