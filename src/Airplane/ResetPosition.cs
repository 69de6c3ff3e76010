using UnityEngine;
using System.Collections;

namespace AirplaneCabin.Airplane
{
	/// <summary>
	/// Remembers where the plane started and puts it back there, at rest.
	/// </summary>
	public class ResetPosition : MonoBehaviour {

		private Vector3 startPosition;
		private Quaternion startRotation;

		void Awake () {
			startPosition = transform.position;
			startRotation = transform.rotation;
		}

		public void DelayedReset (float delay) {
			StartCoroutine (resetAfter (delay));
		}

		IEnumerator resetAfter (float delay) {
			if (delay > 0) {
				yield return new WaitForSeconds (delay);
			}
			transform.position = startPosition;
			transform.rotation = startRotation;
			GetComponent<Rigidbody> ().velocity = Vector3.zero;
		}
	}
}
