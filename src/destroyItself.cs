/*
 * Destroys its own object DestroyTime seconds after Start; zero removes it after the current
 * update.
 */
using UnityEngine;

public class destroyItself : MonoBehaviour
{
   public float DestroyTime;
   
    // Start is called before the first frame update
    void Start()
    {
        Destroy (gameObject, DestroyTime);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
