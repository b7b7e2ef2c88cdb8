/*
 * Finds every object tagged LeftSpawn or RightSpawn at startup and enables its SpawnCrowd
 * component, which lets that component's deferred Start run and populate the area.
 */
using UnityEngine;

public class ActivateSpawns : MonoBehaviour {
    GameObject[] leftSpawns;
    GameObject[] rightSpawns;

	void Start () {
        leftSpawns = GameObject.FindGameObjectsWithTag("LeftSpawn");
        rightSpawns = GameObject.FindGameObjectsWithTag("RightSpawn");

        foreach (GameObject go in leftSpawns) {
            go.GetComponent<SpawnCrowd>().enabled = true;
        }

        foreach (GameObject go in rightSpawns) {
            go.GetComponent<SpawnCrowd>().enabled = true;
        }
	}
}
