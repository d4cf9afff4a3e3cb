using UnityEngine;

public class InstantiateMusic : MonoBehaviour
{
    public GameObject Music;
    // Start is called before the first frame update
    void Start()
    {
        if (!GameObject.Find("Music(Clone)"))
        {
            Instantiate(Music);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
