/*
 * Registers a click listener on the assigned PlayButton that loads the world scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartGame : MonoBehaviour
{
    public Button PlayButton;

    void Start()
    {
		PlayButton.onClick.AddListener(TaskOnClick);
	}
	void TaskOnClick() {
			SceneManager.LoadScene("world");
	}
	void Update()
    {
    }
}
