/*
 * Tracks a punchable object's health: Punch lowers it, restarts a hit flash and pushes the body,
 * and the punch that takes hp below zero plays a sound, spawns an optional object and strips enemy
 * behaviour; from then on the collider is a trigger.
 */
using UnityEngine;

public class Destrictible : MonoBehaviour
{
    // Start is called before the first frame update
    public int hp = 2;
    public int hit;

    public GameObject spawn;
    void Start()
    {
        
    }

    private void FixedUpdate()
    {
        if(hp < 0)
        {
            GetComponent<Collider2D>().isTrigger = true;
            
            return;
        }
    }

    // Update is called once per frame
    void Update()
    {
        hit--;
        if(hit >= 0||hp <0)
        {
            // Bit 2 of the countdown flips every two frames, e.g. 10 red, 9 and 8 white, 7 and 6
            // red; once broken it keeps blinking gray and transparent.
            if((hit & 2) == 0)
            {
                GetComponent<SpriteRenderer>().color = hp >= 0 ? Color.white : Color.gray;
            }else
            {
                GetComponent<SpriteRenderer>().color = hp >= 0 ? Color.red : new Color(0, 0, 0, 0);
            }
        }
    }

    public void Punch(bool flip, float force, int power)
    {
        hp -= power;
        hit = 10;
        // True only on the punch that crosses below zero: hp 2 hit with power 3 gives -1, and -1 +
        // 3 >= 0.
        if(hp < 0 && hp + power >= 0)
        {
            Player.Sfx("destroy", transform.position);
            if(spawn)
            {
                Debug.Log("Spawning!");
                Instantiate(spawn, transform.position, Quaternion.identity);
            }else
            {
                force *= 2;
            }

            if(GetComponent<Enemy>())
            {
                Destroy(GetComponent<Enemy>());
            }
        }
        if(gameObject.layer != 10) //do not activate trap
        GetComponent<Rigidbody2D>().AddForce(Vector2.up * force + Vector2.right * (flip ? -force * 0.25f : force * 0.25f), ForceMode2D.Impulse);
    }
}
