/*
 * Gives an orthographic camera a brief pulse. Setting Shake to true starts a coroutine that twice
 * shrinks the size by shakeAmount and restores it, in 0.05-second steps.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{
    public bool Shake;
    public float shakeAmount;
    private float orgSize;
    public static CameraShake Instance;

    // Use this for initialization
    void Start()
    {
        Instance = this;
        orgSize = GetComponent<Camera>().orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
        if(Shake == true){
            StartCoroutine(ShakeMeUpBaby());
            // The flag is cleared in the same frame, so each request starts one coroutine.
            Shake = false;
        }
    }

    IEnumerator ShakeMeUpBaby(){
        GetComponent<Camera>().orthographicSize -= shakeAmount;
        yield return new WaitForSeconds(0.05f);
        // Restoring to the saved size, not adding shakeAmount back, keeps the size from drifting.
        // The waits use scaled time, so the shake stalls while the time scale is 0.
        GetComponent<Camera>().orthographicSize = orgSize;
        yield return new WaitForSeconds(0.05f);
        GetComponent<Camera>().orthographicSize -= shakeAmount;
        yield return new WaitForSeconds(0.05f);
        GetComponent<Camera>().orthographicSize = orgSize;
    }
}
