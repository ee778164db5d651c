/*
 * Holds a replaceable map of Image to float values, plus fill and handle rects, with no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class IGUIProgressBar : MonoBehaviour
{
	public Dictionary<Image,float> Values {
		get {
			return _values;
		}	
		set {
			_values = value;
		}
	}
	Dictionary<Image,float> _values;
	public RectTransform FillRect ;
	public RectTransform HandleRect ;
}
