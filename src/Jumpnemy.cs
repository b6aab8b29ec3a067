using UnityEngine;

public class Jumpnemy : Enemy
{
    // Start is called before the first frame update

    public float dir = -1;
    int delay;
    Rigidbody2D body;
    void Start()
    {
        body = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // After bouncing off the level it waits 60 steps before moving again.
        if(delay > 0)
        {
            delay--;
        }else
        {
            body.MovePosition(body.position + Vector2.up * dir);
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.tag  == "Level" && delay <= 0)
        {
            delay = 60;
            // The delay check stops repeated contacts from flipping direction again mid-pause.
            dir = -dir;
        }
    }
}
