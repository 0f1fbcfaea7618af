// Stand-in for Unity 4.6's UI: components that keep their values; nothing is drawn, so best fit is the size set.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class TextGenerator
	{
		public int fontSizeUsedForBestFit;
	}
}

namespace UnityEngine.Events
{
	// Clicks as the inspector wires them: a SendMessage of the method to its target.
	public class UnityEvent
	{
		List<KeyValuePair<GameObject, string>> calls = new List<KeyValuePair<GameObject, string>>();

		public void AddPersistentListener(GameObject target, string method)
		{
			calls.Add(new KeyValuePair<GameObject, string>(target, method));
		}

		public void Invoke()
		{
			foreach (var call in calls.ToArray()) call.Key.SendMessage(call.Value);
		}

		// A clone's event targets the clone's counterparts.
		internal UnityEvent Remapped(Dictionary<Object, Object> map)
		{
			var copy = new UnityEvent();
			foreach (var call in calls)
				copy.AddPersistentListener(map.TryGetValue(call.Key, out Object o) ? (GameObject)o : call.Key, call.Value);
			return copy;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextGenerator cachedTextGenerator { get { return new TextGenerator { fontSizeUsedForBestFit = fontSize }; } }
	}

	public class Image : Graphic { }

	public class Slider : Behaviour
	{
		public float maxValue = 1;
		float current;
		public float value { get { return current; } set { current = Mathf.Clamp(value, 0, maxValue); } }
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}
}
