/*
 * Spawns one popup from the "CanvasNoVideo" resource and resets the time scale to 1. A repeated
 * Show only replaces the callback. Close runs the callback and destroys the popup, and OnDestroy
 * clears the static state.
 */
using UnityEngine;
using System.Collections;
using System;

public class NoVideoAvailable : MonoBehaviour
{
        private static NoVideoAvailable window = null;
		public GameObject content;
		
		private static Action Callback;

        public static void Show(Action callback = null)
        {
                Time.timeScale = 1;
                Callback = callback;
                if(window == null)
                {
                        window = (Instantiate(Resources.Load("CanvasNoVideo")) as GameObject).GetComponent<NoVideoAvailable>();
                }

        }
		
		public static void Show(){
			Show(null);
		}

		/// <summary>
		/// The content is activated one frame after the popup is instantiated.
		/// </summary>
		IEnumerator Start(){
			yield return null;
			content.gameObject.SetActive(true);
		}

		public void Close(){
			
            if(Callback != null)
            {
                Callback();
            }
			
			Destroy(gameObject);
		}
        void OnDestroy()
        {
            Callback = null;
            window = null;
        }
}
