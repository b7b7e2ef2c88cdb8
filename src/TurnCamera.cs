/*
 * Swings the camera between two sides 180 degrees apart. Start turns it -90 degrees, and
 * horizontal input toward the other side makes LateUpdate rotate it over turnCounter frames.
 */
using UnityEngine;

public class TurnCamera : MonoBehaviour {
	public float i_turnStep; 
	int turnCounter  = 0;
	int tempCounter  = 0;
	bool isTurning;
	bool shouldTurn;
	bool bLeftRight = false;



	void Start () {
		shouldTurn 	= false;
		isTurning   = true;
		turnCounter = Mathf.CeilToInt(1 / i_turnStep);
		tempCounter = 0;
		bLeftRight  = false;
		transform.Rotate(0, -90, 0);
	}
	
	void Update () {
		// Input is ignored mid-turn; isTurning clears only when the rounded yaw lands on 270 or
		// 90.
		if(Mathf.RoundToInt(transform.localRotation.eulerAngles.y) == 270 ||
		   Mathf.RoundToInt(transform.localRotation.eulerAngles.y) == 90) {
			isTurning = false;
		}

		if(!isTurning) {
			if(bLeftRight && Input.GetAxisRaw("Horizontal") == -1) {
				resetValues();
				bLeftRight = false;
				shouldTurn = true;
			}
			if(!bLeftRight && Input.GetAxisRaw("Horizontal") == 1) {
				resetValues();
				bLeftRight = true;
				shouldTurn = true;
			}
		}
	}

	void LateUpdate() {
		// shouldTurn stays true, so only tempCounter stops the rotation once it passes
		// turnCounter.
		if(shouldTurn) {
			isTurning = true;
			if(!bLeftRight) {
				if(tempCounter++ < turnCounter) {
					// turnCounter steps of 180/turnCounter degrees; with 0.1 that is 10 steps of 18
					// degrees.
					transform.Rotate(0f, -180f/turnCounter, 0f);
				}
			} else if(bLeftRight) {
				if(tempCounter++ < turnCounter) {
					transform.Rotate(0f, 180f/turnCounter, 0f);
				}
			}
		}
	}

	void resetValues() {
		tempCounter = 0;
	}
}
