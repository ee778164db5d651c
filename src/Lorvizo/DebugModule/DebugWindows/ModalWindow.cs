/*
 * Dialogs are kept by id on an object that survives scene loads. OnGUI draws only the dialog whose
 * id is shownId, and -1 draws nothing. Dialogs are never removed, so a closed one can be shown
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lorvizo.DebugModule.DebugWindows
{
	// Debug dialogs drawn with the immediate GUI: a title and buttons; a button runs its action and closes the dialog.
	public class ModalWindow : MonoBehaviour
	{
		class Window
		{
			public string title;
			public ButtonInfo[] buttons;
			public int lines = 1;
		}

		static ModalWindow p_instance;
		public static ModalWindow instance {
			get {
				if (p_instance == null) {
					GameObject go = new GameObject("_modalWindow");
					DontDestroyOnLoad(go);
					p_instance = go.AddComponent<ModalWindow>();
				}
				return p_instance;
			}
		}

		Dictionary<int, Window> windows = new Dictionary<int, Window>();
		int lastId = -1;
		int shownId = -1;

		public int Show(string title, params ButtonInfo[] buttons) {
			// Ids count up from 0, because lastId starts at -1.
			windows[++lastId] = new Window { title = title, buttons = buttons };
			Show(lastId);
			return lastId;
		}

		public void Show(int id) {
			shownId = id;
		}

		public bool HasWindow(int id) {
			return windows.ContainsKey(id);
		}

		// Buttons are laid out that many to a line.
		public void SetDialogLinesCount(int id, int lines) {
			windows[id].lines = lines;
		}

		void OnGUI() {
			Window window;
			if (!windows.TryGetValue(shownId, out window)) return;
			// Integer division: a 1000-pixel screen with 3 per line gives 326-pixel columns.
			float width = (Screen.width - 20) / window.lines;
			GUI.Label(new Rect(10, 10, Screen.width - 20, 40), window.title);
			for (int i = 0; i < window.buttons.Length; i++) {
				if (GUI.Button(new Rect(10 + i % window.lines * width, 60 + i / window.lines * 60, width - 10, 50), window.buttons[i].Name)) {
					// shownId is cleared before the action runs, so an action that calls Show
					// opens its own dialog.
					shownId = -1;
					window.buttons[i].OnClickEvent();
				}
			}
			// Close sits one row below the last row of buttons: 5 buttons at 2 per line make 3
			// rows, which puts it at y = 240.
			if (GUI.Button(new Rect(10, 60 + (window.buttons.Length + window.lines - 1) / window.lines * 60, Screen.width - 20, 50), "Close")) {
				shownId = -1;
			}
		}
	}
}
