using UnityEngine;

public class Euthanise : MonoBehaviour
{
    public int frames = 100;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Post-decrement: with frames 100 the object survives 102 physics steps.
        if(frames-- < 0)
        {
            Destroy(gameObject);
        }
    }
}
