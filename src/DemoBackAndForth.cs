using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves an attached Slider smoothly between 0 and 1.
/// </summary>
public class DemoBackAndForth : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		Slider s = GetComponent<Slider>();
		if(s != null) {
			// Maps sin's range -1..1 to 0..1.
			s.value = (Mathf.Sin(Time.time) + 1) / 2;
		}
	}
}
