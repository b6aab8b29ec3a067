using UnityEngine;

public class MusicTrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }


    private void OnTriggerEnter2D(Collider2D col)
    {
        // Only the player triggers it, and only once, since the script then removes itself.
        if(!col.GetComponent<Player>()) //not player
        {
            return;
        }
        AudioSource source = GetComponent<AudioSource>();
        if (source.isPlaying)
        {
            source.Stop();
        }
        else
        {
            source.Play();
        }

        Destroy(this);

        
    }
}
