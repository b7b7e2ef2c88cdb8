// Stand-in for the Unity engine, not Unity itself: the animation, sound, particle, GUI, UI and scene
// parts that the scripts in src/ call. Nothing is drawn or heard: labels are kept, sounds written.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Animator : Behaviour {
		public string state;

		public void Play (string stateName, int layer) {
			state = stateName;
		}
	}

	public class AudioClip : Object { }

	public class Material : Object { }

	public class AudioSource : Behaviour {
		public void PlayOneShot (AudioClip clip, float volumeScale) {
			Console.WriteLine("(sound) " + clip.name);
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
		}
	}

	public class ParticleSystemRenderer : Component {
		public Material material;
	}

	public class Canvas : Behaviour { }

	public struct Rect {
		public Rect (float x, float y, float width, float height) { }
	}

	public struct Color {
		public Color (float r, float g, float b, float a) { }
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyleState {
		public Color textColor;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	/// <summary>
	/// Keeps the labels drawn in the current frame, for the host to show.
	/// </summary>
	public static class GUI {
		public static readonly List<string> labels = new List<string>();

		public static void Label (Rect position, string text, GUIStyle style) {
			labels.Add(text);
		}
	}
}

namespace UnityEngine.UI {
	public class Button : Behaviour {
		public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ButtonClickedEvent {
		Action listeners;

		public void AddListener (Action call) {
			listeners += call;
		}

		public void Invoke () {
			listeners?.Invoke();
		}
	}

	public class Image : Behaviour { }

	public class Text : Behaviour {
		public string text;
	}

	public class Slider : Behaviour {
		public float value;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene (string sceneName) {
			Engine.pending = sceneName;
		}
	}
}
