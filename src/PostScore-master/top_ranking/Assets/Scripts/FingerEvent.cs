/*
 * Tracks the press state of a UI element and picks a random Value_Close between 2.5 and 5 on each
 * press; Awake requires a sibling named finger.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FingerEvent : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {

	public bool IsDown;

	public bool IsUp;

	public float Value_Close = 1f;

	private GameObject finger;
	// Use this for initialization
	void Awake () {
		finger = transform.parent.Find ("finger").gameObject;
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		IsDown = true;
		Value_Close = Random.Range (2.5f, 5f);
		IsUp = false;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		IsDown = false;
		IsUp = true;
	}


}
