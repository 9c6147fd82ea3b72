using UnityEngine;

/// <summary>
/// One of the two players: faces Left or Right and steers the Tongue among its children.
/// </summary>
public class Kisser : MonoBehaviour {

	public enum Direction { Left, Right }

	// The Kisser facing Right stands on the left side.
	public Direction direction;

	public Tongue GetTongue () {
		return GetComponentInChildren<Tongue>();
	}

	public void DeltaMoveTongue (float dx, float dy) {
		var tongue = GetTongue();
		tongue.horizontal = Mathf.Clamp(tongue.horizontal + dx, 0, 1);
		tongue.vertical = Mathf.Clamp(tongue.vertical + dy, 0, 1);
	}
}
