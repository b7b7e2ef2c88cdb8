/*
 * Registers a click listener on the assigned PlayButton that loads the Tutorial scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonUICllick : MonoBehaviour
{
	public Button PlayButton;

	void Start () {
		PlayButton.onClick.AddListener(TaskOnClick);
		}
	void TaskOnClick() {
			SceneManager.LoadScene("Tutorial");
	}
	void Update () {

	}
}
