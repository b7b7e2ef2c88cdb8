/*
 * Drives a car along eight fixed waypoints, moving straight toward the current one. On arrival,
 * CheckPathway advances the index and switches the shared gamemode to a left or right turn. A turn
 * waits i_waitTime and rotates 90 degrees in turnCounter equal per-frame steps. It then waits
 * i_waitTime again and returns to normal, clearing its state through reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarMove : MonoBehaviour {
	protected enum e_gamemode {normal, turningLeft, turningRight, minigameTraffic, minigameAssassin, minigameFly};
	public  float i_velocity;
	public  float i_waitTime;
	public 	float i_turnStep; // float between 0-1 representing a percentage scale. Determines how quickly or smoothly the car should turn.
	/// <summary>
	/// Static, so every CarMove instance reads and writes one shared mode.
	/// </summary>
	protected static int gamemode;
	Quaternion rotationStart; 	// For turning right/left -> Y axis movements only
	Quaternion rotationGoal; 	//  ""      ""       ""
	/// <summary>
	/// Marker meaning no turn has started yet; apart from this comparison, rotationGoal only
	/// records the intended end rotation.
	/// </summary>
	readonly Quaternion Q_UNSET_FLAG = new Quaternion(0f, 0f, 0f, 0f);
	Vector3[] turns = new Vector3[8];
	bool   canTurn;
	bool   canInvokeMove = true;
	int    turnCounter;
	int    tempCounter;
	int    currTurn;
	readonly Vector3 _FirstTurn  = new Vector3(0, 2, 829.6f);
	readonly double  _CheckOffset = 0.5;
    // -------------
	void Start () {
		// An i_turnStep of 0.3 gives ceil(3.33) = 4 frames of 22.5 degrees each.
		turnCounter 				  = Mathf.CeilToInt(1/i_turnStep);
		tempCounter 				  = 0;
		gamemode    				  = (int)e_gamemode.normal;
		rotationGoal 				  = Q_UNSET_FLAG;
		turns[0] 				      = _FirstTurn;
		turns[1] 				      = new Vector3  (410.1f, 2, 829.6f);
		turns[2] 				      = new Vector3  (410.1f, 2, 1244.4f);
		turns[3] 				      = new Vector3  (820.2f, 2, 1244.4f);
		turns[4] 				      = new Vector3  (820.2f, 2, 414.8f);
		turns[5] 				      = new Vector3  (410.1f, 2, 414.8f);
		turns[6] 				      = new Vector3  (410.1f, 2, 829.6f);
		turns[7] 				      = _FirstTurn;
	}

	void Update () {
		CheckPathway();

		if(gamemode == (int)e_gamemode.normal) {
			transform.position = Vector3.MoveTowards(transform.position, turns[currTurn], i_velocity * Time.deltaTime);
		}
		
		if(gamemode == (int)e_gamemode.turningLeft) {
			if(rotationGoal.Equals(Q_UNSET_FLAG)) {
				rotationStart = transform.localRotation;
				rotationGoal  = rotationStart * Quaternion.Euler(0, 90, 0);
				// One wait coroutine starts as each turn begins; canTurn becomes true once it
				// finishes.
				StartCoroutine(waitToRotate());
			}
			if(canTurn) {
				// The counter keeps rising after the last step; reset sets it back to 0 for the
				// next turn.
				if(tempCounter++ < turnCounter) {
					transform.Rotate(0f, -90f/turnCounter, 0f);
				} else if(canInvokeMove) {
					StartCoroutine(waitToMove());
				}
			}
		}
		
		if(gamemode == (int)e_gamemode.turningRight) {
			if(rotationGoal.Equals(Q_UNSET_FLAG)) {
				rotationStart = transform.localRotation;
				rotationGoal  = rotationStart * Quaternion.Euler(0, -90, 0);
				StartCoroutine(waitToRotate());
			}
			
			if(canTurn) {
				if(tempCounter++ < turnCounter) {
					transform.Rotate(0f, 90f/turnCounter, 0f);
				} else if(canInvokeMove) {
					StartCoroutine(waitToMove());
				}
			}
		}
	}
	
	 void reset() {
		canInvokeMove = true;
		rotationGoal  = Q_UNSET_FLAG;
		tempCounter   = 0;
	}
	
	 IEnumerator waitToRotate() {
		yield return new WaitForSeconds(i_waitTime);
		canTurn = true;
	}

	 IEnumerator waitToMove() {
		canTurn = false;
		canInvokeMove = false;
		yield return new WaitForSeconds(i_waitTime);
		gamemode = (int)e_gamemode.normal;
		reset();
	}

	void CheckPathway() {
		// Because currTurn advances on arrival, the next frame measures against the new waypoint,
		// so the same corner does not trigger twice; the car must come within 0.5 units.
		if((transform.position - turns[currTurn]).magnitude <= _CheckOffset) {
			switch(currTurn) {
				// Waypoints 1 and 6 turn left; the last, 7, ends the route; all others turn right.
				case 1:
				case 6:
					gamemode = (int)CarMove.e_gamemode.turningLeft;
					currTurn++;
					break;
				case 0:
				case 2:
				case 3:
				case 4:
				case 5:
					gamemode = (int)CarMove.e_gamemode.turningRight;
					currTurn++;
					break;
			}
		}
	}
}
