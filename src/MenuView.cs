/*
 * Only keeps a link back to its MenuModel and has no behaviour.
 */
using UnityEngine;

public class MenuView : MonoBehaviour {
	public MenuModel model;

}
