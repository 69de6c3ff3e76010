using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays ground tiles, copies of tile, ahead of the flying plane and removes those left behind.
/// </summary>
public class TerrainGenerator : MonoBehaviour {

	public GameObject tile;
	public GameObject airplane;
	public float tileLength = 1000;
	public float ahead = 3000;
	public float altitude = 0;

	private float nextZ = 0;

	private List<GameObject> tilesList = new List<GameObject>();

	void Update () {
		Vector3 pos = airplane.transform.position;
		if (airplane.GetComponent<Rigidbody>().velocity.magnitude == 0) {
			return;
		}

		while (nextZ < pos.z + ahead) {
			GameObject go = Instantiate (tile, new Vector3 (pos.x, altitude, nextZ), Quaternion.identity) as GameObject;
			go.transform.parent = gameObject.transform;
			tilesList.Add (go);
			nextZ += tileLength;
		}

		for (int i = 0; i < tilesList.Count; i++) {
			// Destroyed tiles stay listed and compare equal to null afterwards.
			if (tilesList[i] != null && pos.z > tilesList[i].transform.position.z + tileLength) {
				Destroy (tilesList[i]);
			}
		}
	}

	public void destroyAll () {
		for (int i = 0; i < tilesList.Count; i++) {
			if (tilesList[i] != null) {
				Destroy (tilesList[i]);
			}
		}
		tilesList.Clear ();
		nextZ = 0;
	}
}
