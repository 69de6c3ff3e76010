using UnityEngine;
using UnityEngine.UI;

namespace AirplaneCabin.Airplane
{
	/// <summary>
	/// Flies the plane unless its body is frozen: the throttle sets the speed it heads for (only
	/// with the engine on), the stick's height sets the pitch, and its side turns and banks the plane.
	/// </summary>
	public class AirplaneController : MonoBehaviour {

		public Rigidbody m_Rigidbody;
		public Slider forceSlider;
		public VirtualJoystick joystick;
		public float maxSpeed = 150;
		public float acceleration = 15;
		public float maxPitch = 30;
		public float turnRate = 30;
		public float maxRoll = 30;

		/// <summary>
		/// 0 at idle (slider at -1) or with the engine off, 1 at full throttle.
		/// </summary>
		public float throttle;

		public float ForwardSpeed {
			get { return m_Rigidbody.velocity.magnitude; }
		}

		void Awake () {
			m_Rigidbody = GetComponent<Rigidbody> ();
		}

		void Update () {
			if (m_Rigidbody.constraints == RigidbodyConstraints.FreezeAll) {
				return;
			}
			throttle = MainController.engineOff ? 0 : (forceSlider.value + 1) / 2;

			float step = acceleration * Time.deltaTime;
			float speed = Mathf.Clamp (throttle * maxSpeed, ForwardSpeed - step, ForwardSpeed + step);
			float yaw = transform.rotation.eulerAngles.y + joystick.Horizontal () * turnRate * Time.deltaTime;
			float pitch = joystick.Vertical () * maxPitch;
			transform.rotation = Quaternion.Euler (-pitch, yaw, -joystick.Horizontal () * maxRoll);

			float p = pitch * Mathf.Deg2Rad;
			float y = yaw * Mathf.Deg2Rad;
			m_Rigidbody.velocity = new Vector3 (Mathf.Sin (y) * Mathf.Cos (p), Mathf.Sin (p), Mathf.Cos (y) * Mathf.Cos (p)) * speed;
		}
	}
}
