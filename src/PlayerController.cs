/*
 * Drives one badminton player, either from the keyboard or, when bot is set, from a simple AI in
 * FixedUpdate, and also runs the hat and opponent menus. Keyboard and AI both act through the same
 * calls: Run and RunFalse toggle run, which Update turns into a velocity of spd or -spd, while
 * Swing and SwingUp fire animator triggers. ShuttleCock sets serving, which blocks the normal
 * swing and keeps the player behind serveline. The PlayerPrefs key botcleared holds how far the
 * bot ladder has been beaten; ChangeBot raises it and ChangeHat reads it to lock hats.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    private void Start() {
        // rb is fetched here, replacing any inspector value, because Update writes its velocity
        // every frame.
        rb = GetComponent<Rigidbody2D>();
    }

    // Funcion Run
    public void Run() {
        run = true;
    }

    // Funcion de dejar de correr
    public void RunFalse() {
        run = false;
    }

    // Funcion Cambiar cabezas
    public void ChangeHat() {
        // Each call steps to the next hat: all hats are hidden, then the preview in playerhats2 is
        // shown, and the worn hat in playerhats only if botcleared is at least hatnum. Stepping
        // past the last hat wraps hatnum to 0 with every hat hidden and the lock cleared.
        hatnum += 1;
        Debug.Log(hatnum.ToString());
        // playerhats2 is indexed with the length of playerhats, so it needs at least as many
        // entries.
        for (int i = 0; i < playerhats.Length; i++) {
            playerhats[i].SetActive(false);
            playerhats2[i].SetActive(false);
        }
        if (hatnum < playerhats.Length) {
            playerhats2[hatnum].SetActive(true);
            // PlayerPrefs.GetInt returns 0 for a missing key, so before any bot is beaten only hat
            // 0 is unlocked; e.g. botcleared 1 and hatnum 2 shows preview 2 plus the lock.
            if (PlayerPrefs.GetInt("botcleared") < hatnum) {
                locked.SetActive(true);
                unlocktxt.text = unlockhatstring[hatnum];
            }
            else {
                playerhats[hatnum].SetActive(true);
                locked.SetActive(false);
            }
            
        }
        else {
            hatnum = 0;
            locked.SetActive(false);
        }
    }

    // Funcion Cambiar Bot
    public void ChangeBot() {
        if (bot) {
            // On the last opponent botnum stays put and botcleared becomes botnum + 1, e.g. 3 with
            // three bots, which unlocks hat 3.
            if (botnum < bothats.Length - 1) {
                bothats[botnum].SetActive(false);
                botnum += 1;
                bothats[botnum].SetActive(true);
                // Any <br> in the stored text becomes a real newline in the UI Text.
                vstext.text = botvstxt[botnum].Replace("<br>", "\n");
                if (PlayerPrefs.GetInt("botcleared") < botnum) {
                    PlayerPrefs.SetInt("botcleared", botnum);
                }
            }
            else {

                if (PlayerPrefs.GetInt("botcleared") < (botnum + 1))
                {
                    PlayerPrefs.SetInt("botcleared", (botnum + 1));
                }
                vstext.text = "You Won Everyone!";
            }
        }
    }

    // Funcion resetear bot
    public void ResetBot() {
        if (bot) {
            // botcleared is left as it is, so hats already unlocked stay unlocked.
            bothats[botnum].SetActive(false);
            botnum = 0;
            bothats[botnum].SetActive(true);
            vstext.text = botvstxt[botnum].Replace("<br>", "\n");
        }
    }

    // Funcion Swing
    public void Swing() {
        // Ignored while serving, so a serve can only be struck with SwingUp.
        if (!serving) {
            swinganim.SetTrigger("swing");
        }
    }

    // Funcion de Swing Up
    public void SwingUp() {
        swinganim.SetTrigger("swingup");
    }

    // Funcion de dejar de swing
    public void SwingEnd() {
        swinganim.SetBool("swing", false);
    }

    // Funcion para cambiar bot y jugador
    public void Bot(bool botbool) {
        bot = botbool;
    }

    // Funcion del bot
    private void FixedUpdate() {
        // The two branches mirror each other: without p1 the bot plays the right half (x > 0) and
        // homes toward x = 7, with p1 the left half and x = -7.
        if (bot && !p1) {
            // actualiza contador
            botcounter += Time.deltaTime * 8;
            // si contador es mayor de 40 cambia a un punto random de golpe y recoje posicion de bot a un lado random de racket original
            if (botcounter > 40) {
                // Time.deltaTime in FixedUpdate is the fixed step, so at 8 per second the counter
                // passes 40 about every 5 seconds.
                botcounter = 0;
                hitfloat = Random.Range(hitydown[botnum], hityup[botnum]);
                racketbot.position = new Vector3(Random.Range(racketbotleft.position.x, racketbotright.position.x), racketbot.position.y);
            }
            // movimiento hacia el shuttlecock cuando esta en lado contrario
            if (shuttlecock.position.x > 0) {
                // run is held while racketbot's x is greater than the shuttle's and dropped once
                // it is not, so run flips each time the two cross.
                if (racketbot.position.x > shuttlecock.position.x) {
                    if (!run) {
                        Run();
                    }
                }
                else if (racketbot.position.x <= shuttlecock.position.x && run) {
                    RunFalse();
                }
            }
            else if ((int)botcounter % 2 == 0) {
                if (racketbot.position.x > 7) {
                    if (!run) {
                        Run();
                    }
                } else if (racketbot.position.x < 7 && run) {
                    RunFalse();
                }
            }
            // accion del bot para swing
            if (shuttlecock.position.y < hitfloat) {
                // A shuttle below hitfloat on the bot's side gets SwingUp if it is nearer the net
                // than the player and also below hitydown, otherwise Swing; while serving it
                // always gets SwingUp.
                if (shuttlecock.position.x >= 0) {
                    if (!serving) {
                        if (shuttlecock.position.x < transform.position.x) {
                            if (shuttlecock.position.y < hitydown[botnum]) {
                                SwingUp();
                                return;
                            }
                        }
                        Swing();
                    }
                    else {
                        SwingUp();
                    }
                }
            }
        }
        else if (bot && p1) {
            // actualiza contador
            botcounter += Time.deltaTime * 8;
            // si contador es mayor de 40 cambia a un punto random de golpe y recoje posicion de bot a un lado random de racket original
            if (botcounter > 40) {
                botcounter = 0;
                hitfloat = Random.Range(hitydown[botnum], hityup[botnum]);
                racketbot.position = new Vector3(Random.Range(racketbotleft.position.x, racketbotright.position.x), racketbot.position.y);
            }
            // movimiento hacia el shuttlecock cuando esta en lado del jugador 1
            if (shuttlecock.position.x < 0) {
                // Here run is held while racketbot's x is below the shuttle's.
                if (racketbot.position.x < shuttlecock.position.x) {
                    if (!run) {
                        Run();
                    }
                }
                else if (racketbot.position.x >= shuttlecock.position.x && run) {
                    RunFalse();
                }
            }
            else if ((int)botcounter % 2 == 0) {
                if (racketbot.position.x < -7) {
                    if (!run) {
                        Run();
                    }
                } else if (racketbot.position.x > -7 && run) {
                    RunFalse();
                }
            }
            // accion del bot para swing
            if (shuttlecock.position.y < hitfloat) {
                if (shuttlecock.position.x <= 0) {
                    if (!serving) {
                        // On this side, nearer the net means the shuttle's x is greater than the
                        // player's.
                        if (shuttlecock.position.x > transform.position.x) {
                            if (shuttlecock.position.y < hitydown[botnum]) {
                                SwingUp();
                                return;
                            }
                        }
                        Swing();
                    }
                    else {
                        SwingUp();
                    }
                }
            }
        }

    }

    // El ojo mira hacia el shuttlecock
    private void Update() {
        // Vector2.Angle is unsigned, 0 to 180, so the sign comes from whether the shuttle is above
        // the eye; a shuttle straight below gives 90, negated to -90.
        if (shuttlecock.position.y > eyeball.position.y) {
            eyeball.eulerAngles = Vector3.forward * Vector2.Angle(Vector2.right, new Vector2(shuttlecock.position.x - eyeball.position.x, shuttlecock.position.y - eyeball.position.y));
        }
        else {
            eyeball.eulerAngles = Vector3.forward * -Vector2.Angle(Vector2.right, new Vector2(shuttlecock.position.x - eyeball.position.x, shuttlecock.position.y - eyeball.position.y));
        }
        // inputs del jugador
        if (!p1) {
            // Because of else if, a down or s press wins over up or w pressed in the same frame.
            if (Input.GetKeyDown("left")) {
                Run();
            }
            else if (Input.GetKeyUp("left")) {
                RunFalse();
            }
            if (Input.GetKeyDown("down")) {
                Swing();
            }
            else if (Input.GetKeyDown("up")) {
                SwingUp();
            }
        }
        else if (p1) {
            if (Input.GetKeyDown("d")) {
                Run();
            }
            else if (Input.GetKeyUp("d")) {
                RunFalse();
            }
            if (Input.GetKeyDown("s")) {
                Swing();
            }
            else if (Input.GetKeyDown("w")) {
                SwingUp();
            }
        }
        // mover la racket y validaciones si el boll es servido
        if (run) {
            // Velocity is rewritten every frame: spd while run holds, -spd otherwise, so releasing
            // run sends the player back the other way.
            rb.velocity = spd;
            if (serving) {
                // While serving, the p1 player may not pass serveline to the right nor the other
                // player to the left; velocity is zeroed there and anything more than 0.1 beyond
                // is snapped back onto the line.
                if (transform.position.x > serveline.position.x && p1) {
                    rb.velocity = Vector2.zero;
                    if (transform.position.x - 0.1f > serveline.position.x) {
                        transform.position = new Vector3(serveline.position.x, transform.position.y);
                        Debug.Log("noe");
                    }
                }
                else if (transform.position.x < serveline.position.x && !p1) {
                    rb.velocity = Vector2.zero;
                    if (transform.position.x + 0.1f < serveline.position.x) {
                        transform.position = new Vector3(serveline.position.x, transform.position.y);
                    }
                }
            }
            
        }
        else {
            rb.velocity = -spd;
        }
        
    }

    public Rigidbody2D rb;
    public Rigidbody2D shuttlerb;
    /// <summary>
    /// Set in this class only through Run and RunFalse.
    /// </summary>
    public bool run;
    /// <summary>
    /// Picks the keys, the half of the court and the mirrored bot branch.
    /// </summary>
    public bool p1;
    /// <summary>
    /// Velocity while running; its negation is used otherwise.
    /// </summary>
    public Vector2 spd;
    public Animator swinganim;
    public Transform shuttlecock;
    public Transform swingupline;
    public Transform serveline;
    public Transform eyeball;
    public Transform blackeye;
    public Transform racketbot;
    public Transform racketbotleft;
    public Transform racketbotright;
    /// <summary>
    /// Written by ShuttleCock: true after a point is scored, false once the shuttle is hit.
    /// </summary>
    public bool serving;
    public bool bot;
    private float botcounter;
    /// <summary>
    /// Height below which the bot swings; redrawn about every 5 seconds.
    /// </summary>
    public float hitfloat;
    /// <summary>
    /// Indexed by botnum, like hitydown, so each needs one entry per opponent in bothats.
    /// </summary>
    public float[] hityup;
    public float[] hitydown;
    /// <summary>
    /// Shared index into bothats, botvstxt, hityup and hitydown.
    /// </summary>
    public int botnum;
    public int hatnum;
    public GameObject[] bothats;
    public GameObject[] playerhats;
    public GameObject[] playerhats2;
    public Text vstext;
    public Text unlocktxt;
    public string[] botvstxt;
    /// <summary>
    /// Indexed by hatnum, one message per locked hat.
    /// </summary>
    public string[] unlockhatstring;
    public GameObject locked;
}
