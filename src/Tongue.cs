using UnityEngine;

/// <summary>
/// Holds the values that steer a tongue, each within 0..1, which TongueRendererSimple draws.
/// </summary>
public class Tongue : MonoBehaviour {

	public float vertical;
	public float horizontal;

	public GameObject[] GetSegments () {
		return GetComponentInChildren<TongueRendererSimple>().GetSegments();
	}
}
