/*
 * Plays a drum hit on press and steps through a short texture animation. Several AudioSource
 * components on the same object act as a pool so hits can overlap: a press starts the first idle
 * one, and if all are busy, i reaches player.Length and player[0] restarts.
 */
using UnityEngine;
using System.Collections;

public class Drum : MonoBehaviour {

    public AudioClip clip;
    public Texture2D[] State;

    [Range(0, 0.05f)]
    public float Latency;

    private UITexture texture;
    private AudioSource[] player;

	// Use this for initialization
	void Start () {
        texture = GetComponent<UITexture>();
        player = GetComponents<AudioSource>();

        foreach (AudioSource p in player)
        {
            p.playOnAwake = false;
            p.clip = clip;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            int i = 0;
            foreach (AudioSource p in player)
            {
                if (!p.isPlaying)
                {
                    p.Play();
                    break;
                }
                else
                    i++;
            }

            StartCoroutine(Animation());

            Debug.Log("A: " + player.Length + " B: " + i);

            if (i == player.Length)
                player[0].Play();
        }
    }

    IEnumerator Animation()
    {
        // Each texture in State is shown for Latency seconds in turn, and the last one stays on
        // screen after the coroutine ends.
        foreach (Texture2D tex in State)
        {
            texture.mainTexture = tex;
            yield return new WaitForSeconds(Latency);
        }
    }
}
