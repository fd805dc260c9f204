using UnityEngine;

public class ShuttleCock : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // funcion que se activa cuando una racket invoca este codigo
    public void HitShuttle(int player) {
        // si se golpea antes del saque activar saque
        if (!served) {
            served = true;
            p1controller.serving = false;
            p2controller.serving = false;
        }
        // actualiza bool que dice que jugador golpeo por ultimo
        if (player == 1) {
            p1 = true;
            p2 = false;
        }
        else if (player == 2) {
            p1 = false;
            p2 = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // antes del saque posicion de saque a cada jugador
        if (!served) {
            // Until served, the shuttle is held still on the server's spot every frame, so gravity
            // cannot move it.
            rb.velocity = Vector2.zero;
            if (p1serving) {
                transform.position = player1shuttlepos.position;
                transform.eulerAngles = player1shuttlepos.eulerAngles;
            }
            else {
                transform.position = player2shuttlepos.position;
                transform.eulerAngles = player2shuttlepos.eulerAngles;
            }
        }
        // velocidad de boll
        spd = rb.velocity;
        // caer de boll
        if (rb.velocity.x > 1) {
            rb.velocity -= Vector2.right * Time.deltaTime;
        }
        else if (rb.velocity.x < -1)
        {
            rb.velocity -= Vector2.left * Time.deltaTime;
        }
        // rotar shuttlecock
        if (served) {
            // Vector2.Angle is unsigned, so the sign is taken from vertical velocity to point the
            // shuttle along its path.
            if (rb.velocity.y < 0) {
                transform.eulerAngles = new Vector3(0, 0, -Vector2.Angle(Vector2.right, rb.velocity));
            }
            else {
                transform.eulerAngles = new Vector3(0, 0, Vector2.Angle(Vector2.right, rb.velocity));
            }
        }

    }
    private void OnCollisionEnter2D(Collision2D collision) {
        // si boll aun no es servido return
        if (!served) {
            return;
        }
        if (collision.gameObject.tag == "net") {
            // colision con net validaciones para el saque
            if (p2) {
                sc.p1 += 1;
                transform.position = player1shuttlepos.position;
                p1serving = true;
                p1controller.serving = true;
                p2controller.serving = true;
            }
            else if (p1) {
                sc.p2 += 1;
                p1serving = false;
                transform.position = player2shuttlepos.position;
                p1controller.serving = true;
                p2controller.serving = true;
            }
            Debug.Log(transform.position.x.ToString());
            served = false;
            sc.scoreUpdate();
        }
        else if (collision.gameObject.tag == "ground") {
            // colision con el ground validaciones para el saque
            if (transform.position.x > 0) {
                transform.position = player1shuttlepos.position;
                sc.p1 += 1;
                p1serving = true;
                p1controller.serving = true;
                p2controller.serving = true;
            }
            else if (transform.position.x < 0) {
                p1serving = false;
                transform.position = player2shuttlepos.position;
                sc.p2 += 1;
                p1controller.serving = true;
                p2controller.serving = true;
            }
            
            served = false;
            sc.scoreUpdate();
        }
    }

    private Rigidbody2D rb;
    public Vector2 spd;
    public Transform pos;
    public Transform player1shuttlepos;
    public Transform player2shuttlepos;
    public float yspd;
    public float counter;
    public ScoreManager sc;
    public bool p1;
    public bool p2;
    public bool served;
    public bool p1serving;
    public PlayerController p1controller;
    public PlayerController p2controller;
}
