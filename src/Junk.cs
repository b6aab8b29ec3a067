/*
 * Scatters a spawned debris piece: random size and offset at start, then on the first frame a
 * random spin and an impulse whose x sign comes from Player.flip, after which only this component
 * is removed.
 */
using UnityEngine;

public class Junk : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        float scale = Random.RandomRange(0.2f, 1);
        transform.localScale = new Vector3(scale, scale, scale);
        transform.position += new Vector3(Random.RandomRange(-0.2f, 0.2f), Random.RandomRange(-0.2f, 0.2f), Random.RandomRange(-0.2f, 0.2f));
    }

    // Update is called once per frame
    void Update()
    {
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        body.MoveRotation(Random.RandomRange(0, 360));
        body.AddTorque(Random.RandomRange(-100, 100));
        body.AddForce(new Vector2(Player.flip ? Random.RandomRange(2, 6) : Random.RandomRange(-6, -2), Random.RandomRange(2, 8)), ForceMode2D.Impulse);
        Destroy(this);

    }
}
