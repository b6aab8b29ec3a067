/*
 * When the player touches this pickup, its values are added to the player's stats, its text is
 * shown for 200 physics steps, a sound plays and the pickup removes itself.
 */
using UnityEngine;

public class Chest : MonoBehaviour
{
    public float speed;
    public float acc;
    public int php;
    public float jump;
    public bool punch;
    public bool wall;
    public string text = "POWER UP!";
    private void OnTriggerEnter2D(Collider2D col)
    {

        Debug.Log("entered " + col.name);
        if(col.GetComponent<Player>() != null)
        {
            Player p = col.GetComponent<Player>();
            p.maxSpeed += speed;
            p.acceleration += acc;
            p.fistPower += php;
            p.jumpForce += jump;

            // OR-assignment lets a chest grant these abilities but never take them away.
            p.fistWall |= wall;
            p.canPunch |= punch;
            Player.message = text;
            Player.msgdelay = 200;
            Debug.Log(text);
            Destroy(gameObject);
            Player.Sfx("snap", transform.position);
        }
    }
}
