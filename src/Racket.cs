/*
 * Launches the shuttle at a fixed speed when it enters this racket's trigger, then reports the hit
 * to ShuttleCock and plays a randomly pitched sound.
 */
using UnityEngine;

public class Racket : MonoBehaviour
{
    private AudioSource aud;
    private void Start() {
        aud = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        // si boll a colisionado con racket hacer calculos de velocidad
        if (hit) {
            return;
        }
        if (collision.tag == "shuttlecock") {
            if (!swingup) {
                // The direction runs from pos1 to pos2, or to posup for an up swing, and is
                // normalized so speed always equals spd: pos1 (0,0), pos2 (3,4) and spd 10 give
                // (6,8).
                collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(pos2.position.x - pos1.position.x, pos2.position.y - pos1.position.y).normalized * spd;
            }
            else {
                collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(posup.position.x - pos1.position.x, posup.position.y - pos1.position.y).normalized * spd;
            }
            hit = true;
            scscript.HitShuttle(playerno);
            aud.pitch = Random.Range(0.9f, 1.1f);
            aud.Play();
            
        }
    }

    public Transform pos1;
    public Transform pos2;
    public Transform posup;
    public float spd;
    public bool swingup;
    public bool hit;
    public int playerno;
    public ShuttleCock scscript;
}
