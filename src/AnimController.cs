/*
 * Turns number keys 1 to 4 into hand gestures. Each press plays an Animator state and records the
 * gesture in the static lastAnim, and gestures 1 to 3 then ask ConeOfInfluence to score the crowd.
 * A cooldown coroutine then ignores all keys for i_cooldown seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimController : MonoBehaviour {
	public enum e_lastAnim {polite, peace, wave, swat};
	public float 	 i_cooldown;
	private static 	 int       lastAnim;
	private static  Animator  anim;

		 int politeHash;
		 int idleHash;
		 int waveHash;
		 int peaceHash;
		 int swatHash;
		bool onCooldown;

	public static int getLastAnim() {
		return lastAnim;
	}

	// Use this for initialization
	void Start () {
		onCooldown = false;
		anim 	   = gameObject.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if(!onCooldown) {
			if(Input.GetKeyDown(KeyCode.Alpha1)) {
				anim.Play("PoliteWave", 0);
				// lastAnim must be set before resolveCrowd, since that method reads it through
				// getLastAnim to choose each group's reaction.
				lastAnim = (int)e_lastAnim.polite;
				ConeOfInfluence.resolveCrowd();
				StartCoroutine(WaitForCooldown());
			} else if(Input.GetKeyDown(KeyCode.Alpha2)) {
				anim.Play("Peace", 0);
				lastAnim = (int)e_lastAnim.peace;
				ConeOfInfluence.resolveCrowd();
				StartCoroutine(WaitForCooldown());
			} else if(Input.GetKeyDown(KeyCode.Alpha3)) {
				anim.Play("Wave", 0);
				lastAnim = (int)e_lastAnim.wave;
				ConeOfInfluence.resolveCrowd();
				StartCoroutine(WaitForCooldown());
			} else if(Input.GetKeyDown(KeyCode.Alpha4)) {
				anim.Play("Swat", 0);
				// Key 4 is also read by Minigames to end its prompts.
				lastAnim = (int)e_lastAnim.swat;
				StartCoroutine(WaitForCooldown());
			} else {
				anim.Play("IdleHand", 0);
			}
		}
	}

	 IEnumerator WaitForCooldown() {
		onCooldown = true;
		yield return new WaitForSeconds(i_cooldown);
		onCooldown = false;
	}
}
