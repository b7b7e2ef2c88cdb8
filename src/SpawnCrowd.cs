/*
 * Spawns i_spawnAmount randomly chosen crowd prefabs at random points inside this object's
 * collider bounds, facing inward by tag. It does this once, until depopulate clears the flag.
 */
using UnityEngine;

public class SpawnCrowd : MonoBehaviour {
	public		GameObject[]    i_spawnObjects;
	public		float           spawnOffset;
	public      int             i_spawnAmount;
				bool            isPopulated;
				Collider        cl;

	void Start () 
	{
		isPopulated = false;
		cl          = GetComponent<Collider>();
		populate();
	}

	public void populate() 
	{
		if(!isPopulated) {
			for(int i = 0; i < i_spawnAmount; i++) 
			{
				int rand = Mathf.FloorToInt(Random.Range(0, i_spawnObjects.Length - 0.001f));
				float adjust_x, adjust_z;
				Vector3 	 dims     = cl.bounds.max - cl.bounds.min;
				
				// spawnOffset keeps spawns off the edges: with a width of 20 and an offset of 2, x
				// lands between min+2 and min+18.
				adjust_x = Random.value * (dims.x - 2 * spawnOffset);
				adjust_z = Random.value * (dims.z - 2 * spawnOffset);
				
				Vector3 pos = cl.bounds.min + new Vector3(adjust_x + spawnOffset, transform.localPosition.y + 1.83f, adjust_z + spawnOffset);			
				if (tag == "LeftSpawn") {
					Instantiate(i_spawnObjects[rand], pos, Quaternion.LookRotation(transform.right, transform.up));
				} 
				if (tag == "RightSpawn") {
					Instantiate(i_spawnObjects[rand], pos, Quaternion.LookRotation(-transform.right, transform.up));
				}
			}
			isPopulated = true;
		}
	}

	public void depopulate() {
		// Only clears the flag; spawned objects stay, so the next populate adds more.
		isPopulated = false;
	}
}
