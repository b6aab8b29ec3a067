using UnityEngine;

public class EnemySpider : Enemy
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
        // Hops every 300 physics steps with a random sideways push of up to 8 either way.
        delay--;
        if(delay < 0)
        {
            delay = 300;

            body.AddForce(new Vector2(Random.Range(-8f, 8f), Random.Range(8f, 10f)), ForceMode2D.Impulse);
        }
    }
}
