/*
 * Spins the assigned RectTransform about its y axis at 90 degrees per second, independent of frame
 * rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleRotationForUI : MonoBehaviour {

    public RectTransform rectTransform;


	void Start ()
    {
		
	}
	
	
	void Update ()
    {
        rectTransform.Rotate(new Vector3(0, (45f * Time.deltaTime) * 2f, 0));
    }
}
