/*
 * Drives the player and the shared HUD state. Update only latches key presses; FixedUpdate
 * consumes them and handles punching timed to the punch animation, walking, jumping and gem
 * pickup, while OnCollisionEnter2D sets the ground flag that jumping and punching need. Static
 * message and msgdelay are set by other objects and drawn by OnGUI, and static Sfx throttles
 * sounds through the shared sdelay counter.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    Animator animator;
    Rigidbody2D body;
    SpriteRenderer sprite;
    /// <summary>
    /// Copy of the sprite's facing, refreshed each physics step and read by Junk to pick a throw
    /// direction.
    /// </summary>
    public static bool flip;
    public bool fistWall;
    public bool canPunch;
    public GameObject pow;
    public GameObject scraps;
    /// <summary>
    /// powdelay and scrapdelay are physics-step cooldowns: the effect spawns only below zero and
    /// resets the count to 10.
    /// </summary>
    public int powdelay;
    public int scrapdelay;

    public float punchPushForce = 20f;
    public float punchMoveForce = 7;

    public float jumpForce = 18f;
    public float acceleration = 1f;
    public float maxSpeed = 4f;
    public float jumpSpin = -200f;

    public float fistSize = 0.3f;
    public float fistDist = 1.3f;
    public int fistPower = 1;
    int punchdelay = 1;
    bool justJumped;
    bool jump, restart;

    public int gems;

    public static string message = "highighihi";

    /// <summary>
    /// Shared sound cooldown, decremented every physics step; Sfx checks and sets it only for calls
    /// with a positive delay.
    /// </summary>
    public static int sdelay;

    float lastTime;

    public GUIStyle style;
    public GUIStyle style2;
    public GUIStyle style3;
    public Sprite gem;
    public AudioSource music;
    public AudioSource othermusic;

    public bool ended;
    public static int msgdelay;

    /// <summary>
    /// Plays a clip loaded by name from Resources. Calls with delay 0 always play; calls with a
    /// delay are skipped while sdelay is positive, e.g. a jump with 20 silences a "hu" for 20 steps
    /// but not a "punch".
    /// </summary>
    public static void Sfx(string name, Vector3 position, int delay = 0)
    {
        if(sdelay > 0 && delay > 0)
        {
            return;
        }
        AudioClip clip = Resources.Load(name) as AudioClip;
        AudioSource.PlayClipAtPoint(clip, position);
        if (delay > 0) sdelay = delay;
    }
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        body = GetComponent<Rigidbody2D>();
        sprite = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // Presses are kept for the next physics step, as a frame may run none or several.
        jump |= Input.GetKeyDown(KeyCode.Z);
        restart |= Input.GetKeyDown(KeyCode.R);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        sdelay--;
        if (restart)
        {
            // The static flag would otherwise survive the scene reload and keep the camera zoomed
            // out.
            Catastrophe.on = restart = false;
            SceneManager.LoadScene(0);
        }
        flip = sprite.flipX;
        float move = 0;
        powdelay--;
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("player_jump"))
        {
            // Spins while the jump animation plays, reversed when facing left; any other state
            // snaps upright.
            transform.Rotate(Vector3.forward, Time.fixedDeltaTime * jumpSpin * (sprite.flipX ? -1 : 1));
        }
        else
        {
            transform.rotation = Quaternion.identity;
        }

        bool hit = animator.GetCurrentAnimatorStateInfo(0).IsName("player_dead") || animator.GetCurrentAnimatorStateInfo(0).IsName("player_hit");

        // Punching needs X held, no hit or dead animation, the ground flag and the canPunch
        // ability; otherwise the arrow keys walk.
        if(Input.GetKey(KeyCode.X) && !hit && animator.GetBool("OnGround") && canPunch)
        {
            animator.SetBool("Punching", true);
            animator.SetBool("Walking", false);

            float time = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            time -= Mathf.Floor(time);
            punchdelay--;
            scrapdelay--;
            // Using the fraction of the looping animation, this strikes twice per loop: when it
            // wraps to the start (e.g. 0.9 to 0.05, "hu") and when it passes 0.5 (e.g. 0.45 to
            // 0.55, "ha"). Each strike lunges by punchMoveForce.
            if ((time < 0.1666f && lastTime > 0.166f)||(time > 0.5f && lastTime < 0.5f))
            {
                Sfx(time < 0.5f ? "hu" : "ha", transform.position, 20);
                move = sprite.flipX ? -punchMoveForce : punchMoveForce;

                Vector3 pos = transform.position;
                // A zero-direction cast tests a circle of radius fistSize, fistDist ahead and 0.25
                // up, returning every overlapping collider, including the player's own, which is
                // skipped below.
                RaycastHit2D[] hits = Physics2D.CircleCastAll(new Vector2(pos.x + (sprite.flipX ? -fistDist : fistDist), transform.position.y + 0.25f), fistSize, Vector2.zero);
                if (hits.Length>0)
                {
                    foreach (RaycastHit2D hit1 in hits)
                    {
                        if(hit1.collider)
                        {
                            if(hit1.rigidbody != body)
                            {
                                if(powdelay < 0)
                                {
                                    
                                    Instantiate(pow, new Vector3(transform.position.x + (sprite.flipX ? -fistDist*1.5f : fistDist*1.5f), transform.position.y + 0.25f, transform.position.z - 1), Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward));
                                    powdelay = 10;
                                }
                                if(hit1.collider.gameObject.GetComponent<Destrictible>())
                                {
                                    // The impulse is punchPushForce with up to 10 percent random
                                    // jitter; scraps and the punch sound follow at most every 10
                                    // steps.
                                    hit1.collider.gameObject.GetComponent<Destrictible>().Punch(sprite.flipX, punchPushForce + Random.Range(-punchPushForce * 0.1f, punchPushForce * 0.1f), fistPower);
                                    if (scrapdelay < 0)
                                    {
                                        Instantiate(scraps, new Vector3(transform.position.x + (sprite.flipX ? -fistDist * 1.5f : fistDist * 1.5f), transform.position.y + 0.25f, transform.position.z - 1), Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward));
                                        scrapdelay = 10;
                                        Sfx("punch", transform.position);
                                    }
                                }else if(fistWall && hit1.collider.gameObject.layer == 8)
                                {
                                    // With fistWall, a layer 8 body is made dynamic with gravity
                                    // and knocked up, with a quarter of the impulse sideways in
                                    // the facing direction.
                                    hit1.rigidbody.isKinematic = false;
                                    hit1.rigidbody.gravityScale = 1;
                                    float power = punchPushForce + Random.Range(-punchPushForce * 0.1f, punchPushForce * 0.1f);
                                    hit1.rigidbody.AddForce(Vector2.up * power + Vector2.right * (sprite.flipX ? -power * 0.25f : power * 0.25f), ForceMode2D.Impulse);

                                }
                            }

                        }
                    }


                }
                

            }
            lastTime = time;
        }
        else
        {
            animator.SetBool("Punching", false);

            if (Input.GetKey(KeyCode.LeftArrow) && !hit)
            {
                move = -acceleration;
                animator.SetBool("Walking", true);
                sprite.flipX = true;
            }
            else if (Input.GetKey(KeyCode.RightArrow) && !hit)
            {
                animator.SetBool("Walking", true);
                move = acceleration;
                sprite.flipX = false;
            }
            else
            {
                move = 0;
                animator.SetBool("Walking", false);
            }
        }



        Vector2 vel = body.velocity;


        vel += Vector2.right * move;

        // Clamped only while walking, so a punch lunge (7 by default) may exceed maxSpeed.
        // Example: walking at 3.5 plus 1 gives 4.5, clamped to 4.
        if(animator.GetBool("Walking"))
        {
            vel.x = Mathf.Clamp(vel.x, -maxSpeed, maxSpeed);
        }

        body.velocity = vel;

        // Any vertical speed above 1 counts as airborne; only a collision with a Level object sets
        // the ground flag again.
        if(Mathf.Abs(body.velocity.y) > 1)
        {
            animator.SetBool("OnGround", false);
        }

        if(jump && animator.GetBool("OnGround"))
        {
            body.AddForce(new Vector2(0, jumpForce), ForceMode2D.Impulse);
            animator.SetBool("OnGround", false);
            Sfx("jump", transform.position, 20);
        }
        // The latched press is dropped every step, so pressing in the air does not buffer a jump.
        jump = false;

        Collider2D[] cols =
            Physics2D.OverlapCircleAll(transform.position, 0.5f, LayerMask.GetMask("Gem"));

        foreach(Collider2D col in cols)
        {
            gems++;
            Destroy(col.gameObject);
            // After one gem sound, further ones within 2 steps are skipped.
            Sfx("gem", transform.position, 2);
        }
        // Counts down the HUD message; other objects set it to 200 along with a new message.
        msgdelay--;
        if(body.velocity.y > 10)
        {
            Debug.Log("Skyfall");
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        // Touching something while airborne spawns the impact effect at the first contact point
        // and plays two sounds.
        if(col.contacts.Length > 0 && !animator.GetBool("OnGround"))
        {
            Vector3 pos = transform.position;
            pos.x = col.contacts[0].point.x;
            pos.y = col.contacts[0].point.y;
            Instantiate(pow, pos, Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward));

            Player.Sfx("hit", transform.position);
            Player.Sfx("thud", transform.position);
        }
        if (col.gameObject.tag == "Level")
        {
            animator.SetBool("OnGround", true);
        }
        // Bumping into a breakable object while punching also punches it.
        if(animator.GetBool("Punching")&& col.gameObject.GetComponent<Destrictible>())
        {
            col.gameObject.GetComponent<Destrictible>().Punch(sprite.flipX, punchPushForce + Random.Range(-punchPushForce * 0.1f, punchPushForce * 0.1f), fistPower);
        }

    }

    private void OnGUI()
    {
        GUI.Label(new Rect(150, 10, 100, 250), " " + gems, style);

        GUI.DrawTexture(new Rect(0, -30, 200, 200), gem.texture, ScaleMode.ScaleToFit, true);
        if(msgdelay > 0)
        GUI.Label(new Rect(0, 500, 1920, 100), message, style2);
        // Below y = -100 the game is over; ended makes the music swap and fall sound happen once,
        // while the labels redraw on every GUI call until R restarts.
        if(transform.position.y < -100)
        {
            if(!ended)
            {
                music.Stop();
                othermusic.Play();
                Player.Sfx("fall", transform.position);
                ended = true;
            }
            
            GUI.Label(new Rect(0, 500, 1920, 100), "Game Over", style2);
            GUI.Label(new Rect(10, 960, 1920, 100), "Press R to restart", style3);
        }
    }
}
