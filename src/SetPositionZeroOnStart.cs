/*
 * Moves the object to the origin in Awake: local position for UI elements, world position
 * otherwise.
 */
using UnityEngine;

public class SetPositionZeroOnStart : MonoBehaviour {

void Awake () {

		RectTransform rectTransform = GetComponent<RectTransform>();
		if(rectTransform != null){
			rectTransform.localPosition = Vector2.zero;
			return;
		}
		transform.position = Vector2.zero;
	}
}
