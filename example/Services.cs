using UnityEngine;

/// <summary>
/// The bridges to outside services, as the first scene holds them under the Game object.
/// </summary>
public static class Services {
	public static void Build(GameObject game) {
	}
}
