using UnityEngine;

/// <summary>
/// Tells which Tongue and Kisser a segment belongs to.
/// </summary>
public class TongueCollider : MonoBehaviour {

	public Tongue tongue;
	public Kisser kisser;
}
