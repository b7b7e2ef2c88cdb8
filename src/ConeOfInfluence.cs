/*
 * Keeps a static list of objects inside this trigger volume. When AnimController calls
 * resolveCrowd after a gesture, each tagged crowd member reacts. A liked gesture plays particles
 * with the first material and a random cheer, and adds to that colour's approval rating. A
 * disliked one uses the second material and subtracts. Start copies inspector values into statics
 * so the static method can reach them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConeOfInfluence : MonoBehaviour {
	public  Material[]   input_mats;
	public  AudioClip[]  input_cheers;
	public 	int          input_addScore;
	public 	int          input_subScore;
	public static int    i_additiveScore;
	public static int    i_subtractiveScore;
	private static AudioClip[]   		         i_cheers;
	private static List<GameObject> crowd;
	private static Material[]       i_mats;
	private static AudioSource      aud;
	
	/// <summary>
	/// Every instance's Start overwrites the same static fields, and resolveCrowd depends on them
	/// having been set.
	/// </summary>
	void Start() {
		crowd = new List<GameObject>();
		aud = GetComponent<AudioSource>();
		i_additiveScore = input_addScore;
		i_subtractiveScore = input_subScore;
		i_mats = new Material[input_mats.Length];
		for(int i = 0; i < input_mats.Length; i++) {
			i_mats[i] = input_mats[i];
		}
		i_cheers = new AudioClip[input_cheers.Length];
		for(int i = 0; i < input_cheers.Length; i++) {
			i_cheers[i] = input_cheers[i];
		}
	}

	void OnTriggerEnter(Collider coll) {
		crowd.Add(coll.gameObject);
	}

	void OnTriggerExit(Collider coll) {
		// List.Remove drops only the first matching entry, so an object that entered twice stays
		// listed until it exits twice.
		crowd.Remove(coll.gameObject);
	}

	public static void resolveCrowd() {
		int animCode = AnimController.getLastAnim();
		foreach(GameObject go in crowd) {
			ParticleSystemRenderer psr;
			ParticleSystem ps;
			// A float range then a floor picks an index from 0 to length minus one; with three
			// clips, 0 to 2.999 floors to 0, 1 or 2.
			int randCheer = Mathf.FloorToInt(Random.Range(0, i_cheers.Length - 0.001f));
			// Red likes polite and dislikes wave; Blue likes peace and dislikes polite; Yellow
			// likes wave and dislikes peace.
			if(go.tag == "Red") {
				if(animCode == (int)AnimController.e_lastAnim.polite) {
					ps = go.GetComponentInChildren<ParticleSystem>();
					psr = go.GetComponentInChildren<ParticleSystemRenderer>();
					psr.material = i_mats[0];
					ps.Play();
					aud.PlayOneShot(i_cheers[randCheer], 0.75f);
					// Ratings are not clamped here; ApprovalRatings clamps them on its next decay.
					ApprovalRatings.redShirtRating += i_additiveScore;
				} else if(animCode == (int)AnimController.e_lastAnim.wave) {
					ps = go.GetComponentInChildren<ParticleSystem>();
					psr = go.GetComponentInChildren<ParticleSystemRenderer>();
					psr.material = i_mats[1];
					ps.Play();
					ApprovalRatings.redShirtRating -= i_subtractiveScore;
				}
			}
			if(go.tag == "Blue") {
				if(animCode == (int)AnimController.e_lastAnim.peace) {
					ps = go.GetComponentInChildren<ParticleSystem>();
					psr = go.GetComponentInChildren<ParticleSystemRenderer>();
					psr.material = i_mats[0];
					ps.Play();
					aud.PlayOneShot(i_cheers[randCheer], 0.75f);
					ApprovalRatings.blueShirtRating += i_additiveScore;
				} else if(animCode == (int)AnimController.e_lastAnim.polite) {
					ps = go.GetComponentInChildren<ParticleSystem>();
					psr = go.GetComponentInChildren<ParticleSystemRenderer>();
					psr.material = i_mats[1];
					ps.Play();
					ApprovalRatings.blueShirtRating -= i_subtractiveScore;
				}
			}
			if(go.tag == "Yellow") {
				if(animCode == (int)AnimController.e_lastAnim.wave) {
					ps = go.GetComponentInChildren<ParticleSystem>();
					psr = go.GetComponentInChildren<ParticleSystemRenderer>();
					psr.material = i_mats[0];
					ps.Play();
					aud.PlayOneShot(i_cheers[randCheer], 0.75f);
					ApprovalRatings.yellowShirtRating += i_additiveScore;
				} else if(animCode == (int)AnimController.e_lastAnim.peace) {
					ps = go.GetComponentInChildren<ParticleSystem>();
					psr = go.GetComponentInChildren<ParticleSystemRenderer>();
					psr.material = i_mats[1];
					ps.Play();
					ApprovalRatings.yellowShirtRating -= i_subtractiveScore;
				}
			}
		}
	}
}
