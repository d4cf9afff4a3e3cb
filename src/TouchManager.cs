/*
 * Turns screen touches into messages to the faces and draws the drag line. For each touch it
 * stretches a two-point LineRenderer from the touch start to the current finger position. It shows
 * the drag and combo effects once the combo count reaches the threshold. It then raycasts to the
 * touched collider and sends the collider's parent OnTouchDown, OnTouchMoving, OnTouchUp or
 * OnTouchExit. Ending or cancelling a touch calls ClearSelections on GM. Everything runs only when
 * the selectingMode pref read at start is 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchManager : MonoBehaviour
{
	public GameObject ComboEffect;
	public GameObject dragEffect;
	public int howManyForEffect;
	public Camera myCam;
	/// <summary>
	/// Objects hit by the latest raycast; touchesOld keeps the previous list so objects no longer
	/// hit can be sent OnTouchExit.
	/// </summary>
	List<GameObject> touchList = new List<GameObject>();
	GameObject[] touchesOld;
	RaycastHit hit;

	LineRenderer LR;
	public GameManager GM;
	int selectingMode;

	void Start ()
    {
		LR = GetComponent<LineRenderer>();
		ClearLines();

		howManyForEffect = GameManager.Instance.howManyToGetCombo;
		selectingMode = PlayerPrefs.GetInt("selectingMode");
	}

	public void ClearLines()
	{
		// Hides the line by moving both ends far above the view. Update treats a start y of 100000
		// or more as this hidden state.
		LR.SetPosition(0, Vector3.up * 900000);
		LR.SetPosition(1, Vector3.up * 900000);
	}

	void Update ()
    {
		if(selectingMode == 0 && Input.touchCount > 0)
        {
			foreach(Touch touch in Input.touches)
            {
				var tmp = myCam.ScreenToWorldPoint(touch.position);
				if(GameManager.Instance.howManyInCombo >= howManyForEffect)
                {
					dragEffect.transform.position = new Vector3(tmp.x, tmp.y, -5f);
				}

				if (touch.phase == TouchPhase.Began)
                {
					LR.SetPosition(0, new Vector3(tmp.x, tmp.y, -5f));
					LR.SetPosition(1, new Vector3(tmp.x, tmp.y, -5f));
					if (GameManager.Instance.howManyInCombo >= howManyForEffect)
                    {
						dragEffect.SetActive(false);
						dragEffect.SetActive(true);

						ParticleSystem pTrails = dragEffect.GetComponent<ParticleSystem>();
						var emission = pTrails.emission;
						emission.enabled = true;
					}
				}
                else if (touch.phase == TouchPhase.Moved)
                {
                    // The line stretches only while it is shown; after ClearLines the start stays
                    // hidden until the next touch begins.
                    if (LR.GetPosition(0).y < 100000)
					    LR.SetPosition(1, new Vector3(tmp.x, tmp.y, -5f));
				}
                else if (touch.phase == TouchPhase.Ended)
                {
					ClearLines();

					ParticleSystem pTrails = dragEffect.GetComponent<ParticleSystem>();
					var emission = pTrails.emission;
					emission.enabled = false;
				}
				
				// The snapshot is taken per touch, so with several fingers touchesOld holds the
				// previous touch's hits from this same frame.
				touchesOld = new GameObject[touchList.Count];
				touchList.CopyTo(touchesOld);
				touchList.Clear();

				Ray ray = myCam.ScreenPointToRay(touch.position);
				if (Physics.Raycast(ray, out hit))
				{
					// Messages go to the hit collider's parent object, not to the collider itself.
					GameObject recipient = hit.transform.gameObject;
					touchList.Add(recipient);

					if (touch.phase == TouchPhase.Began) 
					{
						// On a hit, the line start snaps from the finger to the centre of the
						// touched face's parent.
						LR.SetPosition(0, new Vector3(recipient.transform.parent.gameObject.transform.position.x,
							recipient.transform.parent.gameObject.transform.position.y, -5f));

						if (GameManager.Instance.howManyInCombo >= howManyForEffect)
                        {
                            ComboEffect.transform.position = new Vector3(recipient.transform.parent.gameObject.transform.position.x,
                            recipient.transform.parent.gameObject.transform.position.y, -5f);
                        }
                        

                        recipient.transform.parent.gameObject.SendMessage("OnTouchDown", hit.point, SendMessageOptions.DontRequireReceiver);
                       
					}
					else if (touch.phase == TouchPhase.Ended)
                    {
						recipient.transform.parent.gameObject.SendMessage("OnTouchUp", hit.point, SendMessageOptions.DontRequireReceiver);
						ComboEffect.transform.position = new Vector3(99999f, 99999f, -5f);

                        GM.ClearSelections();
                    }
					else if(touch.phase == TouchPhase.Moved && GameManager.Instance.firstYuerF != null && recipient.transform.parent.gameObject != GameManager.Instance.firstYuerF)
                    {
                        recipient.transform.parent.gameObject.SendMessage("OnTouchMoving", hit.point, SendMessageOptions.DontRequireReceiver);

                    }else if(touch.phase == TouchPhase.Canceled)
                    {
                        recipient.transform.parent.gameObject.SendMessage("OnTouchExit", hit.point, SendMessageOptions.DontRequireReceiver);

                        GM.ClearSelections();
                    }

                }
				else if (touch.phase == TouchPhase.Ended)
				{
					ComboEffect.transform.position = new Vector3(99999f, 99999f, -5f);
					GM.ClearSelections();
				}
			}

			// Objects hit in the previous pass but not in this one get OnTouchExit, carrying the
			// last raycast's hit point.
			foreach(GameObject g in touchesOld)
            {
				if (!touchList.Contains(g))
                {
                    if (g != null)
                    {
                        g.SendMessage("OnTouchExit", hit.point, SendMessageOptions.DontRequireReceiver);
                    }
                }
                    
			}
		}
		
	}
}
