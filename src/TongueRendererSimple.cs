/*
 * Lays cloned segments along the line from tongueBase to tongueTip and bends them into a moving
 * wave each frame. Update turns this object's motion relative to the parent Kisser into damped
 * velocities, places the segments from those velocities, the parent Tongue's values and the eased
 * block, then eases block toward the target given to SetBlock.
 */
using UnityEngine;
using System.Collections.Generic;

public class TongueRendererSimple : MonoBehaviour {

	private GameObject[] segments;
	public int numSegments = 20;
	public float width = 1;
	private Vector3 previousPosition = new Vector3();
	public float minScale = 0.5f;
	public float maxScale = 1;

	public GameObject template;
	public Transform tongueBase, tongueTip;

	private float verticalVelocity;
	private float horizontalVelocity = 0;
	private float verticalWiggleOffset = 0;
	private float horizontalWiggleOffset = 0;

	private float block = 0;
	private float blockTarget = 0;

	void Start () {
		InitializeSegments();

		// Seeds the last position in the Kisser's local space, so the first UpdateVelocity
		// measures a real move instead of a jump from the origin.
		previousPosition = GetKisser().transform.InverseTransformPoint(transform.position);
	}

	void InitializeSegments () {

		var list = new List<GameObject>();
		for( int i = 0; i < numSegments; i++ ) {
			var segment = Instantiate(template);

			// The template must carry a TongueCollider in its children; each clone's collider is
			// linked to the owning Tongue and Kisser.
			var tongueCollider = segment.GetComponentInChildren<TongueCollider>();
			tongueCollider.tongue = GetTongue();
			tongueCollider.kisser = GetKisser();

			list.Add(segment);
		}

		segments = list.ToArray();
		
		UpdateSegmentPositions();
	}


	Tongue GetTongue () {
		return GetComponentInParent<Tongue>();
	}

	Kisser GetKisser() {
		return GetComponentInParent<Kisser>();
	}

	public GameObject[] GetSegments () {
		return segments;
	}

	public void SetBlock (float amount) {
		blockTarget = Mathf.Clamp(amount, 0, 1);
	}

	void UpdateSegmentPositions () {


		// Half the vertical gap between base and tip scales every bend, so equal heights give a
		// straight tongue.
		float stretch = Mathf.Abs(tongueBase.position.y-tongueTip.position.y)/2;


		var min = new Vector3(tongueBase.position.x, transform.position.y, 0);
		var max = new Vector3(tongueTip.position.x, transform.position.y, 0);

		var center = transform.position.y;
		var varying = GetTongue().vertical;
		var varyingWidth = GetTongue().horizontal;

		verticalWiggleOffset += verticalVelocity;
		horizontalWiggleOffset += horizontalVelocity * 10;

		for( int i = 0; i < segments.Length; i++ ) {
			// Runs from 0 to (n-1)/n, so with 20 segments the last sits at 0.95 and none lands
			// exactly on the tip.
			var percent = i / (float) segments.Length;

			var seg = segments[i];

			var offset = Mathf.Sin((Mathf.PI * (percent + varying) )); 
			// Fades the main bend toward the tip: percent 0.5 with vertical 0 gives sin(π/2)=1
			// times 0.75, so 0.75.
			offset *= 1 - (percent * percent);

			var wiggle = Mathf.Sin (Mathf.PI * percent + center + verticalWiggleOffset);
			wiggle *= percent * percent;
			wiggle *= 0.5f;

			var wiggleHorizontal = Mathf.Sin(Mathf.PI * percent *5 + horizontalWiggleOffset * -1) * Mathf.Clamp(horizontalVelocity * 2, -0.5f, 1 );
			wiggleHorizontal *= percent;

			var wiggleBlock = Mathf.Sin(Mathf.PI * percent *5 )*0.4f*block;
			wiggleBlock *= percent;

			Vector3 point = min + (max-min) * percent;
			point.y += (offset + wiggle + wiggleHorizontal + wiggleBlock) * stretch;

			seg.transform.position = point;
		}

		foreach( var seg in segments ) {
			// horizontal 0 gives maxScale and 1 gives minScale; with the defaults, 0.5 yields
			// 0.75.
			var scale = minScale + (maxScale-minScale)*(1-varyingWidth);
			seg.transform.localScale = new Vector3(scale,scale,scale);
		}
	
	}

	void UpdateVelocity  () {
		var localPosition = GetKisser().transform.InverseTransformPoint(transform.position);

		// Frame-rate-scaled damping: at deltaTime 0.02 vertical velocity loses 8% and horizontal
		// 2% before new motion is added.
		verticalVelocity -= verticalVelocity * 0.8f * Time.deltaTime * 5;
		horizontalVelocity -= horizontalVelocity * 0.5f * Time.deltaTime * 2;


		verticalVelocity += (localPosition.y - previousPosition.y) / 3;
		horizontalVelocity += (localPosition.x - previousPosition.x) * -1;



		verticalVelocity = Mathf.Clamp (verticalVelocity, -0.5f, 0.5f);
		horizontalVelocity = Mathf.Clamp (horizontalVelocity, -0.025f, 0.1f);

		previousPosition = localPosition;
	}

	void UpdateBlockWiggle () {
		block += (blockTarget-block) * Time.deltaTime * 5;
	}

	void Update () {
		
		// Velocity is updated before layout, which adds it into the wiggle offsets; block is eased
		// afterwards, so its change appears next frame.
		UpdateVelocity();
		UpdateSegmentPositions();
		UpdateBlockWiggle();
	}
}
