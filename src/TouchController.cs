/*
 * Turns mouse or touch drags into tongue moves for two Kisser objects and records, per finger,
 * which half of the screen the press began on. Update converts input into InputEvent values and
 * routes them through TouchBegin, TouchContinue and TouchEnd. TouchContinue scales each drag to
 * the screen and passes it to that half's Kisser, and it starts a fight while presses are held on
 * both halves. The space key also starts one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchController : MonoBehaviour {

	Kisser leftKisser;
	Kisser rightKisser;

	Vector2 mousePrevious;

	static float horizontalAmplifier = 2;
	static float verticalAmplifier = 1;

	Dictionary<int, bool> fingerSides = new Dictionary<int, bool>();

	public Transform leftTip, rightTip;

	private struct InputEvent {
		public int fingerId;
		public float x, y;
		public float dx, dy;
	}

	void Start () {

		var kissers = FindObjectsOfType (typeof(Kisser)) as Kisser[];

		foreach (var kisser in kissers ) {

			// The Kisser facing Right is driven from the left half of the screen, and the one
			// facing Left from the right half.
			if( kisser.direction == Kisser.Direction.Right) {
				leftKisser = kisser;
			}

			if( kisser.direction == Kisser.Direction.Left) {
				rightKisser = kisser;
			}

		}
	}

	void TouchBegin ( InputEvent input ) {
		fingerSides.Add(input.fingerId, DetermineSide(input.x, input.y) );
	}

	bool DetermineSide ( float x, float y ) {
		if (x < Screen.width/2)
			return true;
		return false;
	}

	void TouchEnd ( InputEvent input ) {
		fingerSides.Remove(input.fingerId);
	}

	void TouchContinue ( InputEvent input ) {

		if (!fingerSides.ContainsKey(input.fingerId))
			return;

		// Drags become fractions of the screen, with x mirrored for right-half fingers: 100 pixels
		// rightward on a 1000-pixel screen gives -0.1, then -0.2 after the amplifier.
		var dx = input.dx / Screen.width * (!fingerSides[input.fingerId] ? -1 : 1);
		var dy = input.dy / Screen.height;

		dx *= horizontalAmplifier;
		dy *= verticalAmplifier;

		var kisser = !fingerSides[input.fingerId] ? rightKisser : leftKisser;

		if (kisser != null)
			kisser.DeltaMoveTongue(dx, dy);

		// Both values are present only while at least one left-half and one right-half press are
		// live, and StartFight runs on every such call.
		if (fingerSides.ContainsValue(true) && fingerSides.ContainsValue(false))
			StartFight();
	}

	void StartFight () {
		var gameManager = FindObjectOfType (typeof(GameManager)) as GameManager;
		gameManager.StartFight();
	}

	TongueSegment GetTongueSegmentNearest ( Vector3 position ) {
		var objs = new List<GameObject>();

		objs.AddRange(leftKisser.GetTongue().GetSegments());
		objs.AddRange(rightKisser.GetTongue().GetSegments());

		float dist = float.MaxValue;
		GameObject nearest = null;

		foreach ( var obj in objs ) {

			var distance = (obj.transform.position - position).magnitude;

			if( distance < dist ) {
				dist = distance;
				nearest = obj;
			}

		}

		return nearest.GetComponent<TongueSegment>();

	}

	InputEvent TouchToInputEvent ( Touch touch ) {
		InputEvent input = new InputEvent ();
		input.x = touch.position.x;
		input.y = touch.position.y;
		input.dx = touch.deltaPosition.x;
		input.dy = touch.deltaPosition.y;
		input.fingerId = touch.fingerId;

		return input;
	}

	InputEvent MouseToInputEvent () {
		InputEvent input = new InputEvent ();
		input.x = Input.mousePosition.x;
		input.y = Input.mousePosition.y;
		input.dx = Input.mousePosition.x - mousePrevious.x;
		input.dy = Input.mousePosition.y - mousePrevious.y;
		// The mouse always uses finger id 1, and its delta comes from the mousePrevious stored at
		// the end of the last Update.
		input.fingerId = 1;

		return input;
	}
	
	void Update () {

		var touches = Input.touches;
		var mouseEvent = MouseToInputEvent();

		if (touches.Length == 0) {
			if( Input.GetMouseButtonDown(0))
				TouchBegin(mouseEvent);
			if( Input.GetMouseButton(0))
				TouchContinue(mouseEvent);
			if( Input.GetMouseButtonUp(0))
				TouchEnd(mouseEvent);
		} else {
			foreach( var touch in touches ) {
				
				var input = TouchToInputEvent(touch);

				if( touch.phase == TouchPhase.Began )
					TouchBegin(input);
				// An ended touch is removed before TouchContinue, which then returns early because
				// its id is gone.
				if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
					TouchEnd(input);

				TouchContinue(input);

			}
		}

		if( Input.GetKeyDown("space")) {
			StartFight();
		}

		mousePrevious = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
	}

}
