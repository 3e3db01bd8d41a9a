/*
 * Tracks one finger tracing a path through the child transforms. Show places and reveals the path;
 * Update picks a touch near the first waypoint, follows it with FollowPath and grows progress from
 * 0 to 1, starting over when that finger lifts or strays further than
 * JudoControl.instance.maxTouchDistance. Callers poll IsInProgress and IsCompletelyFinished, and
 * Hide resets and deactivates it. Touches come from InputHelper and are turned into world points
 * through Camera.main.
 */
using UnityEngine;
using GlitchTouches;

// A swipe path: its child transforms are the waypoints, in order.
public class Challenge : MonoBehaviour {

	/// <summary>
	/// Fraction of the path done, 0 to 1; ChallengeGroup averages it.
	/// </summary>
	public float progress;

	private bool shown;
	private bool inProgress;
	private bool finished;
	private int pointerID;
	/// <summary>
	/// Furthest distance reached along the path in world units; it only grows until ResetProgress.
	/// </summary>
	private float distanceDone;

	/// <summary>
	/// The first Show stores the unflipped layout, so later flips and mirrors start from it instead
	/// of compounding.
	/// </summary>
	private bool placed;
	private Vector3 baseLocalPosition;
	private Vector3 baseLocalScale;

	public void Show( bool flip, bool mirror ) {
		if ( !placed ) {
			baseLocalPosition = transform.localPosition;
			baseLocalScale = transform.localScale;
			placed = true;
		}

		// Flip turns the path upside down, mirror left to right, both about the group's centre.
		float sx = mirror ? -1 : 1;
		float sy = flip ? -1 : 1;
		transform.localPosition = new Vector3( baseLocalPosition.x * sx, baseLocalPosition.y * sy, baseLocalPosition.z );
		// A negative scale also flips the children, so the waypoints follow the flip.
		transform.localScale = new Vector3( baseLocalScale.x * sx, baseLocalScale.y * sy, baseLocalScale.z );

		ResetProgress();
		finished = false;
		shown = true;
		gameObject.SetActive( true );

		// Logs the screen coordinates of each waypoint, in path order.
		string path = string.Empty;
		foreach ( Vector3 point in GetWaypoints() ) {
			Vector3 screenPoint = Camera.main.WorldToScreenPoint( point );
			path += " " + Mathf.RoundToInt( screenPoint.x ) + "," + Mathf.RoundToInt( screenPoint.y );
		}
		GlitchDebug.Log( "Show " + name + " (flip " + flip + ", mirror " + mirror + "), screen path:" + path, "Judo" );
	}

	public void Hide() {
		shown = false;
		finished = false;
		ResetProgress();
		gameObject.SetActive( false );
	}

	public bool IsInProgress() {
		return inProgress;
	}

	public bool IsCompletelyFinished() {
		return finished;
	}

	private void Update() {
		if ( !shown || finished ) {
			return;
		}

		Vector3[] waypoints = GetWaypoints();
		// With fewer than two waypoints there is no segment to follow, and the challenge never
		// finishes.
		if ( waypoints.Length < 2 ) {
			return;
		}

		float maxDistance = JudoControl.instance.maxTouchDistance;
		Vector3 point;

		// A finger that comes down on (or slides onto) the start takes the path.
		if ( !inProgress ) {
			if ( !FindPointerNear( waypoints[ 0 ], maxDistance ) ) {
				return;
			}
			inProgress = true;
		}

		// Lifting the finger or straying from the path starts it over.
		if ( !GetPointer( pointerID, out point ) ) {
			ResetProgress();
			return;
		}

		float length;
		float ahead = FollowPath( waypoints, point, maxDistance, out length );
		if ( ahead < 0 ) {
			ResetProgress();
			return;
		}

		// Max keeps progress from going back when the finger slides backwards along the path.
		distanceDone = Mathf.Max( distanceDone, ahead );
		// A path of zero length counts as fully done.
		progress = length > 0 ? distanceDone / length : 1;

		// Near enough the end is the end.
		if ( length - distanceDone <= maxDistance / 2 ) {
			progress = 1;
			finished = true;
			inProgress = false;
		}
	}

	private void ResetProgress() {
		inProgress = false;
		distanceDone = 0;
		progress = 0;
	}

	private Vector3[] GetWaypoints() {
		Vector3[] waypoints = new Vector3[ transform.childCount ];
		for ( int i = 0; i < waypoints.Length; i++ ) {
			waypoints[ i ] = transform.GetChild( i ).position.withZ( 0 );
		}
		return waypoints;
	}

	// The distance along the path of the nearest point ahead within maxDistance of the finger, or -1 if the finger left the path.
	// Progress can not run further ahead than the finger has moved from where it stands on the path.
	private float FollowPath( Vector3[] waypoints, Vector3 point, float maxDistance, out float length ) {
		// The first loop sums the total length and finds current, the point lying distanceDone
		// along the path.
		length = 0;
		Vector3 current = waypoints[ 0 ];
		for ( int i = 1; i < waypoints.Length; i++ ) {
			float segmentLength = Vector3.Distance( waypoints[ i - 1 ], waypoints[ i ] );
			if ( length + segmentLength >= distanceDone && segmentLength > 0 && length <= distanceDone ) {
				current = Vector3.Lerp( waypoints[ i - 1 ], waypoints[ i ], ( distanceDone - length ) / segmentLength );
			}
			length += segmentLength;
		}
		// Caps how far along the path a match may lie: example, distanceDone 2, finger 1.5 from
		// current and maxDistance 1 give reach 4.5, so a later stretch of the path passing near
		// the finger cannot skip ahead.
		float reach = distanceDone + Vector3.Distance( point, current ) + maxDistance;

		float best = -1;
		float bestDistance = maxDistance;
		float segmentStart = 0;
		for ( int i = 1; i < waypoints.Length; i++ ) {
			Vector3 a = waypoints[ i - 1 ];
			Vector3 segment = waypoints[ i ] - a;
			float segmentLength = segment.magnitude;

			// Only segments overlapping the window from distanceDone to reach are searched.
			if ( segmentLength > 0 && segmentStart + segmentLength >= distanceDone && segmentStart <= reach ) {
				float from = Mathf.Max( 0, ( distanceDone - segmentStart ) / segmentLength );
				float to = Mathf.Min( 1, ( reach - segmentStart ) / segmentLength );
				// from and to limit t to the part of this segment inside that window; the finger's
				// projection onto the segment is clamped into it.
				float t = Mathf.Clamp( Vector3.Dot( point - a, segment ) / ( segmentLength * segmentLength ), from, to );
				float distance = Vector3.Distance( point, a + segment * t );

				// bestDistance starts at maxDistance, so a finger further than that from every
				// searched part leaves best at -1; on equal distances the later segment wins.
				if ( distance <= bestDistance ) {
					best = segmentStart + t * segmentLength;
					bestDistance = distance;
				}
			}
			segmentStart += segmentLength;
		}

		return best;
	}

	private bool FindPointerNear( Vector3 start, float maxDistance ) {
		foreach ( GlitchTouch touch in InputHelper.GetTouches() ) {
			// The first touch, in InputHelper's order, that is still down and within maxDistance
			// of the start claims the path.
			if ( touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && Vector3.Distance( ToWorld( touch.position ), start ) <= maxDistance ) {
				pointerID = touch.fingerId;
				return true;
			}
		}
		return false;
	}

	private bool GetPointer( int id, out Vector3 point ) {
		point = Vector3.zero;
		foreach ( GlitchTouch touch in InputHelper.GetTouches() ) {
			if ( touch.fingerId == id && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled ) {
				point = ToWorld( touch.position );
				return true;
			}
		}
		return false;
	}

	private Vector3 ToWorld( Vector3 screenPoint ) {
		// The same withZ( 0 ) as the waypoints, so distances compare like with like.
		return Camera.main.ScreenToWorldPoint( screenPoint ).withZ( 0 );
	}
}
