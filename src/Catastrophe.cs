using UnityEngine;

public class Catastrophe : MonoBehaviour
{
    public static bool on = false;
    // Start is called before the first frame update

    public CircleCollider2D circle;
    public float growth = 0.01f;
    void Start()
    {
        circle = GetComponent<CircleCollider2D>();
        Player.message = "Run!";
        Player.msgdelay = 200;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        
        // Radius grows by growth every physics step, so the trigger keeps sweeping up more level
        // pieces.
        circle.radius += growth;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Level")
        {
            // Once any level piece is hit, the camera switches to its zoomed-out view until a restart.
            on = true;
            other.GetComponent<Rigidbody2D>().isKinematic = false;
            other.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-10f, 10f));
            // Freed pieces fall and spin, then remove themselves after the Euthanise countdown.
            other.gameObject.AddComponent<Euthanise>();
        }
    }
}
