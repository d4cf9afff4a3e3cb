/*
 * Picks a spin direction once, then rotates one degree per frame about Z.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
    private bool spinRight;

    private void Start()
    {
        // The integer overload excludes the upper bound, so this yields 1 or 2.
        int spin = Random.Range(1, 3);
        if(spin == 1)
        spinRight = true;
        else
        spinRight = false;
    }
    // Update is called once per frame
    void Update()
    {
        if(spinRight == true)
        {
        transform.Rotate(Vector3.forward);
        }
        else
        {
        transform.Rotate(-Vector3.forward); 
        }
    }
}
