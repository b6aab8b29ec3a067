using UnityEngine;

public class BgScroll : MonoBehaviour
{


    public float flipzone = -48;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Drifts left 0.01 units per physics step; past flipzone it jumps 192 units right to loop.
        this.transform.Translate(Vector3.left * 0.01f);
        if(this.transform.position.x < flipzone)
        {
            this.transform.Translate(Vector3.right * 192);
        }
    }
}
