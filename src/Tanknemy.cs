using UnityEngine;

public class Tanknemy : Enemy
{
    // Start is called before the first frame update

    public float dir = -1;
    int delay;
    Rigidbody2D body;

    public int distance = 100;
    void Start()
    {
        body = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Reverses every distance+1 steps; the reversal step itself sets no velocity.
        delay--;
        if(delay < 0)
        {
            delay = distance;
            dir = -dir;
        }else
        body.velocity = Vector2.right * dir * 100;
    }
}
