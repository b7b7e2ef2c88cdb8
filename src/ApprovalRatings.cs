/*
 * Holds three static ratings that other code raises or lowers, and lowers each by one point
 * roughly every two seconds, clamped to 0 to 100. It draws them each frame as bar widths and
 * percent labels. EndGame loads once any rating reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ApprovalRatings : MonoBehaviour {
	GameObject Blue;
	GameObject BluePercent;

	GameObject Yellow;
	GameObject YellowPercent;

	GameObject Red;
	GameObject RedPercent;


	public static int blueShirtRating   = 70;
	public static int yellowShirtRating = 70;
	public static int redShirtRating    = 70;


	Image BlueImage;
	Image YellowImage;
	Image RedImage;

	Text BluePercentText;
	Text YellowPercentText;
	Text RedPercentText;

	static bool canDecay;

	void Start () {
		Blue = GameObject.Find("Blue");
		BlueImage = Blue.GetComponent<Image>();
		BluePercent = GameObject.Find("BluePercent");
		BluePercentText = BluePercent.GetComponent<Text>();

		Yellow = GameObject.Find("Yellow");
		YellowImage = Yellow.GetComponent<Image>();
		YellowPercent = GameObject.Find("YellowPercent");
		YellowPercentText = YellowPercent.GetComponent<Text>();

		Red = GameObject.Find("Red");
		RedImage = Red.GetComponent<Image>();
		RedPercent = GameObject.Find("RedPercent");
		RedPercentText = RedPercent.GetComponent<Text>();

		canDecay = true;
	}

	void Update () {
		// ApprovalDecay clears canDecay before its first yield, so only one decay coroutine waits
		// at a time.
		if(canDecay) {
			StartCoroutine(ApprovalDecay());
		}

		// A rating of 70 gives an x scale of 0.7; values pushed past 100 by ConeOfInfluence draw
		// wider until the next decay clamps them.
		BlueImage.transform.localScale = new Vector3(blueShirtRating*0.01f, 1, 1);
		BluePercentText.text = blueShirtRating + "%";
		
		YellowImage.transform.localScale = new Vector3(yellowShirtRating*0.01f, 1, 1);
		YellowPercentText.text = yellowShirtRating + "%";

		RedImage.transform.localScale = new Vector3(redShirtRating*0.01f, 1, 1);
		RedPercentText.text = redShirtRating + "%";
	}

	IEnumerator ApprovalDecay() {
		canDecay = false;
		blueShirtRating   = Mathf.Clamp(blueShirtRating - 1, 	0, 100);
		yellowShirtRating = Mathf.Clamp(yellowShirtRating - 1,	0, 100);
		redShirtRating    = Mathf.Clamp(redShirtRating - 1, 	0, 100);
		yield return new WaitForSeconds(2);
		canDecay = true;
		// if some shirt percentage is 0
		if(blueShirtRating <= 0 || yellowShirtRating <= 0 || redShirtRating <= 0) {
			SceneManager.LoadScene("EndGame");
		}
	}
}
