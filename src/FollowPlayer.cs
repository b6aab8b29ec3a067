/*
 * Camera that frames the player one screen-sized cell at a time, pulls back to a wide view once
 * the player has idled over 15 seconds or Catastrophe.on is set, and can rotate gravity.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    private Vector3 offset;
    public Transform target;
    public bool catastrophe = false;

    private float angle;
    public float wobble = 0.1f;
    private Vector3 lastpos;
    public float timeidle = 0;
    // Start is called before the first frame update
    void Start()
    {
        offset = transform.position - target.position;
        lastpos = target.position;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = target.position + offset;
        // Snaps to 16 by 9 cells: target y 10 gives floor(10/9)*9+4.5 = 13.5, and x 20 gives
        // floor(16/16)*16+8 = 24.
        pos.y = Mathf.Floor(pos.y / 9) * 9 + 4.5f;
        pos.x = Mathf.Floor((pos.x-4) / 16) * 16 + 8;
        
        if (timeidle > 15 || Catastrophe.on)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(48, -27, -10), 0.01f);
            GetComponent<Camera>().orthographicSize = Mathf.Lerp(GetComponent<Camera>().orthographicSize, 27, 0.01f);
        }
        else
        {
            // A Lerp factor of 1 returns the target, so the camera jumps to the cell at once.
            transform.position = Vector3.Lerp(transform.position, pos, 1);
            GetComponent<Camera>().orthographicSize = Mathf.Lerp(GetComponent<Camera>().orthographicSize, 4.5f, 1);
        }
        if (catastrophe)
        {
            angle += Time.deltaTime;
            // Gravity of strength 10 points at angle minus 90 degrees, so it starts straight down
            // and turns as angle grows.
            Physics2D.gravity = new Vector2(Mathf.Cos((angle - 90) * Mathf.Deg2Rad), Mathf.Sin((angle - 90) * Mathf.Deg2Rad)) * 10;
        }else
        {
            angle = Mathf.Sin(Time.time*0.14f) * 1.7f;
        }
        if (Vector3.Distance(lastpos, target.position) < 0.1)
        {
            timeidle += Time.deltaTime;
        }else
        {
            timeidle = 0;
        }
        lastpos = target.position;
    }
}
