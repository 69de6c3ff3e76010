/*
 * Spawns batches of cloud copies at a fixed height along the z axis as a given position moves
 * forward, and destroys clouds more than 1000 units behind it. deleteAllClouds resets the batch
 * counter, so the next start batch begins near z -1000 again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudGenerator : MonoBehaviour {

	public GameObject cloud;
	public float altitude = 700;
	public int countClouds = 500;
	public float farConst = 10;
	public float offsetZ = 8000;

	private int currentClouds = 0;
	public int countGenerate = 0;

	private List<GameObject> cloudsList = new List<GameObject>();

	void Start () {
	}

	void Update () {

	}

	/// <summary>
	/// A batch spawns on start, or once pos.z comes within 1000 of the last spawned cloud.
	/// </summary>
	public void generateClouds(bool start,Vector3 pos){
		int borderOffset = 0;
		bool spawnBatch = false;

		if(start){
			borderOffset = -1000;
			spawnBatch = true;
		}else if(cloudsList.Count > 0){
			if(pos.z > cloudsList[cloudsList.Count - 1].transform.position.z - 1000){
				spawnBatch = true;
			}
		}

		if(spawnBatch){
			currentClouds = 0;
			for (int i = 0; i < countClouds; i++) {
				currentClouds++;
				Vector3 cloudPos = new Vector3(0,0,0);
				cloudPos.y = altitude;
				int offsetX = UnityEngine.Random.Range(-10000,10000);
				cloudPos.x += offsetX;

				// Cloud i of batch k sits at offsetZ*k + farConst*i + borderOffset; with the
				// defaults, a start batch spans -990 to 4000.
				cloudPos.z += offsetZ * countGenerate + farConst*currentClouds + borderOffset;
				GameObject go = Instantiate (cloud, cloudPos, Quaternion.identity) as GameObject;
				go.transform.parent = gameObject.transform;
				cloudsList.Add(go);
			}
			
			countGenerate++;
		}


		if(pos.z > countGenerate + offsetZ ){
			for (int i = 0; i < cloudsList.Count; i++) {
				if(cloudsList[i] != null){
					if(pos.z > cloudsList[i].transform.position.z + 1000){
						Destroy(cloudsList[i]);
					}
				}
			}
		}
	}

	public void deleteAllClouds(){
		for (int i = 0; i < cloudsList.Count; i++) {
			if(cloudsList[i] != null){
				Destroy(cloudsList[i]);
			}
		}
		cloudsList.Clear ();
		countGenerate = 0;
	}
}
