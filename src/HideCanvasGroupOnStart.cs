/*
 * Hides the object's CanvasGroup at start and stops it taking input.
 */
using UnityEngine;

public class HideCanvasGroupOnStart : MonoBehaviour
{
	void Start()
	{
		CanvasGroup cv = GetComponent<CanvasGroup>();
		cv.alpha = 0;
		cv.interactable = false;
		cv.blocksRaycasts = false;
	}
}
