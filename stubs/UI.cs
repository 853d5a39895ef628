// Stand-in for the Unity engine's UI components (namespace UnityEngine.UI), not Unity itself: a
// button with its click event, a text and an image; nothing is drawn, the start program prints them.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Color color = new Color(1, 1, 1);
	}

	public class Button : Behaviour
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			List<Action> listeners = new List<Action>();

			public void AddListener(Action call) => listeners.Add(call);
			public void RemoveAllListeners() => listeners.Clear();

			public void Invoke()
			{
				foreach (var listener in listeners.ToArray())
					listener();
			}

			internal ButtonClickedEvent Copy() => new ButtonClickedEvent { listeners = new List<Action>(listeners) };
		}
	}
}
