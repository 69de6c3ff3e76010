using UnityEngine;

namespace AirplaneCabin.Airplane
{
	/// <summary>
	/// The engine sound's level follows the throttle while the engine runs and falls back to 0 when
	/// it is off; the source plays while the level is above 0.
	/// </summary>
	public class AirplaneAudio : MonoBehaviour {

		public AudioSource m_EngineSoundSource;
		public float engineSound;
		public float idleSound = 0.2f;
		public float change = 0.5f;

		void Update () {
			float level = MainController.engineOff ? 0 : idleSound + (1 - idleSound) * GetComponent<AirplaneController> ().throttle;
			float step = change * Time.deltaTime;
			engineSound = Mathf.Clamp (level, engineSound - step, engineSound + step);

			m_EngineSoundSource.volume = engineSound;
			if (engineSound > 0 && !m_EngineSoundSource.isPlaying) {
				m_EngineSoundSource.Play ();
			} else if (engineSound <= 0 && m_EngineSoundSource.isPlaying) {
				m_EngineSoundSource.Stop ();
			}
		}
	}
}
