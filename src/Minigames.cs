/*
 * Runs random on-screen minigames. While none is active, each frame has a 1 in 150 chance to start
 * one of three timed coroutines, each placing a prompt and its text on the canvas. Pressing 4 ends
 * whichever prompt is present. _MinigameActive blocks a new minigame until the current one
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Minigames : MonoBehaviour {
	private bool _MinigameActive;
	private Canvas ui;
	public GameObject BabyStart;
	public GameObject FlyStart;
	public GameObject BabyComplete;
	public GameObject BulletStart;
	public GameObject BulletText;
	public GameObject BabyText;
	public GameObject FlyText;

	private GameObject _CurrentBaby;
	private GameObject _CurrentFly;
	private GameObject _CurrentBullet;
	private GameObject _CurrentText;
	private GameObject _Secondbaby;
	private Coroutine _CurrentMinigame;

	readonly int _NumRandom = 10;

	void Start () {
		ui = GetComponent<Canvas>();
	}
	
	void Update () {
		if (!_MinigameActive) {
			// Random.Range with ints excludes the maximum, so this draws 0 to 149 and the range
			// below yields 1, 2 or 3.
			if (Random.Range(0, 150) == _NumRandom) {
				_MinigameActive = true;
				int minigameNumber = Random.Range (1, 4);
				if (minigameNumber == 1) { 
					_CurrentMinigame = StartCoroutine(KissBaby());
				} else if (minigameNumber == 2) {
					_CurrentMinigame = StartCoroutine(DeflectBullet());
				} else if (minigameNumber == 3) {
					_CurrentMinigame = StartCoroutine(SwatFly());
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.Alpha4)) {
			// These null tests rely on Unity treating destroyed objects as null, so a prompt that
			// already timed out is skipped.
			if(_CurrentBaby != null) {
				// The completed baby replaces the prompt at the same position; RemoveOldBaby
				// clears it and the active flag two seconds later.
				_Secondbaby = Instantiate(BabyComplete, _CurrentBaby.transform.position, Quaternion.Euler(0, 0, -30), ui.transform);		
				Destroy(_CurrentBaby);
				StopCoroutine(_CurrentMinigame);
				StartCoroutine(RemoveOldBaby());
			} else if(_CurrentBullet != null) {
				Destroy(_CurrentBullet);
				Destroy(_CurrentText);
				// Stopping DeflectBullet's timer is what keeps it from loading EndGame.
				StopCoroutine(_CurrentMinigame);
				_MinigameActive = false;
			} else if(_CurrentFly != null) {
				Destroy(_CurrentFly);
				Destroy(_CurrentText);
				StopCoroutine(_CurrentMinigame);
				_MinigameActive = false;
			}
		}
	}

	IEnumerator KissBaby() {
		Vector3 centerPos = new Vector3 (Screen.width / 2, Screen.height / 2, 0);
		_CurrentBaby = Instantiate(BabyStart, centerPos, Quaternion.Euler(0, 0, -30), ui.transform);
		// The text sits 111 pixels below the screen centre.
		Vector3 textPos = new Vector3 (Screen.width / 2, Screen.height / 2 - 111, 0);
		_CurrentText = Instantiate (BabyText, textPos, Quaternion.Euler(0, 0, 0), ui.transform);
		yield return new WaitForSeconds(6.0f);
		Destroy(_CurrentBaby);
		Destroy(_CurrentText);
		// If a completed baby is showing, RemoveOldBaby clears the flag instead.
		if (_Secondbaby == null) {
			_MinigameActive = false;
		}
	}

	IEnumerator DeflectBullet() {
		Vector3 centerPos = new Vector3 (Screen.width / 2, Screen.height / 2, 0);
		_CurrentBullet = Instantiate(BulletStart, centerPos, Quaternion.Euler(0, 0, 0), ui.transform);
		Vector3 textPos = new Vector3 (Screen.width / 2, Screen.height / 2 - 111, 0);
		_CurrentText = Instantiate (BulletText, textPos, Quaternion.Euler(0, 0, 0), ui.transform);
		yield return new WaitForSeconds(4.0f);
		Destroy(_CurrentBullet);
		Destroy(_CurrentText);
		// Unlike the other two, a missed bullet ends the game rather than just clearing the flag.
		if (_MinigameActive) {
			SceneManager.LoadScene("EndGame");
		}
	}

	IEnumerator SwatFly() {
		Vector3 centerPos = new Vector3 (Screen.width / 2, Screen.height / 2, 0);
		_CurrentFly = Instantiate(FlyStart, centerPos, Quaternion.Euler(0, 0, 0), ui.transform);
		Vector3 textPos = new Vector3 (Screen.width / 2, Screen.height / 2 - 111, 0);
		_CurrentText = Instantiate (FlyText, textPos, Quaternion.Euler(0, 0, 0), ui.transform);
		yield return new WaitForSeconds(6.0f);
		Destroy(_CurrentFly);
		Destroy (_CurrentText);
		_MinigameActive = false;
	}

	IEnumerator RemoveOldBaby() {
		// The instruction text goes at once, while the completed baby stays for two seconds.
		Destroy(_CurrentText);
		yield return new WaitForSeconds(2f);
		Destroy(_Secondbaby);
		_MinigameActive = false;
	}
}
