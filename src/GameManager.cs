using UnityEngine;

/// <summary>
/// Starts the fight; later calls change nothing.
/// </summary>
public class GameManager : MonoBehaviour {

	public bool fightStarted;

	public void StartFight () {
		fightStarted = true;
	}
}
