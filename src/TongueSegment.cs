using UnityEngine;

/// <summary>
/// An empty component that only marks segment objects so they can be found with GetComponent.
/// </summary>
public class TongueSegment : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
