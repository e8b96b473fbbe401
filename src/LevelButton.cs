/*
 * Click broadcasts LEVEL_BUTTON_CLICKED with no arguments, for a UI button to call.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
	public void Click()
	{
        Messenger.Broadcast("LEVEL_BUTTON_CLICKED");
	}
}
