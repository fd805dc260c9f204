// The court that a Unity scene would hold, built in code on the stand-in in stubs/, with every field
// that the scripts read wired, and the host's part of animation and physics (Step). Plain
// GameObjects stand in for art.
using UnityEngine;
using UnityEngine.UI;

public class Court
{
    public const float NetTop = 1.5f, Reach = 1f, Wall = 9f, SwingTime = 0.3f;

    public readonly PlayerController p1, p2;
    public readonly Racket racket1, racket2;
    public readonly ShuttleCock shuttle;
    public readonly ScoreManager score;
    public readonly PressBackScript back;
    public readonly GameObject ground, net, menu, court;

    public Court()
    {
        // The shuttle is built before the players because Player stores shuttle.transform in each
        // PlayerController and the shuttle script in each Racket. Its Rigidbody2D keeps the
        // default gravityScale of 1, so Engine.Step makes it fall.
        var shuttleObject = new GameObject("shuttlecock") { tag = "shuttlecock" };
        shuttleObject.AddComponent<Rigidbody2D>();
        shuttleObject.AddComponent<Collider2D>();
        shuttle = shuttleObject.AddComponent<ShuttleCock>();
        (p1, racket1) = Player(true);
        (p2, racket2) = Player(false);
        // The serve spots sit one unit inside each wall at height 2, at (-8, 2) and (8, 2). They
        // have no parent, so they never move with a player.
        shuttle.player1shuttlepos = Place(null, -Wall + 1, 2);
        shuttle.player2shuttlepos = Place(null, Wall - 1, 2);
        // The shuttle starts on player 1's spot to match p1serving, which is set to true below.
        shuttle.transform.position = shuttle.player1shuttlepos.position;
        shuttle.p1controller = p1;
        shuttle.p2controller = p2;
        shuttle.p1serving = true;
        // Ground and net are bare tagged objects. Step passes them inside a Collision2D when the
        // shuttle reaches y 0 or crosses x 0 low.
        ground = new GameObject("ground") { tag = "ground" };
        net = new GameObject("net") { tag = "net" };

        score = new GameObject("score").AddComponent<ScoreManager>();
        score.scoretxt = score.gameObject.AddComponent<Text>();
        score.winner = new GameObject("winner");
        score.winnertext = score.winner.AddComponent<Text>();
        score.confetti = new GameObject("confetti");
        // The winner screen starts hidden. Program keeps stepping until it becomes active.
        score.winner.SetActive(false);
        score.confetti.SetActive(false);
        score.bot = p2;
        score.ad = score.gameObject.AddComponent<AdScript>();
        shuttle.sc = score;

        // The menu starts hidden and the court shown. The back script's lists swap the two, and
        // the tests expect Escape to show the menu and hide the court.
        menu = new GameObject("menu");
        menu.SetActive(false);
        court = new GameObject("court");
        back = new GameObject("back").AddComponent<PressBackScript>();
        back.activate = new[] { menu };
        back.deactivate = new[] { court };
    }

    // One player, mirrored for the right side, with its racket as a child.
    private (PlayerController, Racket) Player(bool left)
    {
        // s is 1 for the left player and -1 for the right, and every x offset is multiplied by it.
        // The left body stands at x -9 with its racket at -8; the right body stands at 9 with its
        // racket at 8.
        float s = left ? 1 : -1;
        var body = new GameObject(left ? "player 1" : "player 2");
        body.transform.position = new Vector3(-s * Wall, 1);
        // With gravityScale 0 the body moves only by its velocity. Step also forces y back to 1
        // each frame.
        body.AddComponent<Rigidbody2D>().gravityScale = 0;
        var p = body.AddComponent<PlayerController>();
        p.swinganim = body.AddComponent<Animator>();
        p.p1 = left;
        // The left player's speed is (5, 0) and the right player's is (-5, 0). The tests expect D
        // to give +5 to p1 and Left to give -5 to p2.
        p.spd = new Vector2(s * 5, 0);
        p.serving = true;
        p.shuttlecock = shuttle.transform;
        p.serveline = Place(null, -s * 4, 0);
        // These points are parented to the body, so they keep their offset and move with it. For
        // the right player, racketbot sits at -1 from the body, racketbotleft at -1.5 and
        // racketbotright at -0.5.
        p.eyeball = Place(body.transform, 0, 0.5f);
        p.racketbot = Place(body.transform, s, 1);
        p.racketbotleft = Place(body.transform, s - 0.5f, 1);
        p.racketbotright = Place(body.transform, s + 0.5f, 1);
        // hitydown and hityup each hold three entries, one per bot level, matching the three names
        // in botvstxt and the three bot hats.
        p.hitydown = new[] { 0.5f, 1.5f, 2f };
        p.hityup = new[] { 0.9f, 2.5f, 3f };
        p.botvstxt = new[] { "vs<br>Rookie", "vs<br>Smasher", "vs<br>Champion" };
        // Only the level-0 hat starts visible.
        p.bothats = new[] { new GameObject("bot hat 0"), new GameObject("bot hat 1"), new GameObject("bot hat 2") };
        p.bothats[1].SetActive(false);
        p.bothats[2].SetActive(false);
        p.vstext = body.AddComponent<Text>();
        p.vstext.text = p.botvstxt[0].Replace("<br>", "\n");
        // Four hats with four previews, all hidden, matching the four entries of unlockhatstring.
        p.playerhats = new GameObject[4];
        p.playerhats2 = new GameObject[4];
        for (int i = 0; i < 4; i++) {
            p.playerhats[i] = new GameObject("hat " + i);
            p.playerhats2[i] = new GameObject("hat preview " + i);
            p.playerhats[i].SetActive(false);
            p.playerhats2[i].SetActive(false);
        }
        p.unlockhatstring = new[] { "", "Beat the Rookie", "Beat the Smasher", "Beat the Champion" };
        p.unlocktxt = new GameObject("unlock text").AddComponent<Text>();
        p.locked = new GameObject("lock");
        p.locked.SetActive(false);

        var r = new GameObject("racket " + (left ? 1 : 2)).AddComponent<Racket>();
        r.gameObject.AddComponent<AudioSource>();
        // The parent must be set before the position. Place and this line both rely on the
        // position setter storing an offset from the parent; set the other way round, the world
        // point would end up as parent + value.
        r.transform.parent = body.transform;
        r.transform.position = body.transform.position + new Vector3(s, 1);
        // The tests expect a hit to send the shuttle along pos1→pos2, or along pos1→posup on an up
        // swing, at spd.
        r.pos1 = Place(r.transform, 0, 0);
        r.pos2 = Place(r.transform, s, 0.25f);
        r.posup = Place(r.transform, s, 1.2f);
        r.spd = 12;
        r.playerno = left ? 1 : 2;
        r.scscript = shuttle;
        return (p, r);
    }

    // A point in the scene, placed at an offset from its parent.
    private static Transform Place(Transform parent, float x, float y)
    {
        // The position is the parent's current position plus (x, y), or plain (x, y) with no
        // parent. Because the parent is set first, the stored offset is exactly (x, y).
        var t = new GameObject("point").transform;
        t.parent = parent;
        t.position = (parent?.position ?? new Vector3(0, 0)) + new Vector3(x, y);
        return t;
    }

    // One frame, with the host's part: walls keep each player on its half, the swing clips run,
    // and the shuttle touches the ground or the net.
    public void Step()
    {
        // The x from before the engine step is kept, so a sign change against the new x means the
        // shuttle crossed x = 0 during this frame.
        float lastx = shuttle.transform.position.x;
        Engine.Step();
        // Each player is clamped to its own half: p1 to [-9, -1] and p2 to [1, 9], with y fixed at
        // 1. For example, p1 at x -0.5 is put back at -1.
        p1.transform.position = new Vector3(System.Math.Clamp(p1.transform.position.x, -Wall, -1), 1);
        p2.transform.position = new Vector3(System.Math.Clamp(p2.transform.position.x, 1, Wall), 1);
        Swing(p1, racket1, 0);
        Swing(p2, racket2, 1);
        var b = shuttle.transform.position;
        // The ground is tested first. A shuttle that both crosses low and reaches y ≤ 0 in one
        // frame counts as a ground touch, not a net touch.
        if (b.y <= 0) {
            shuttle.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(ground));
        }
        else if (shuttle.served && b.y < NetTop && (lastx < 0) != (b.x < 0)) {
            shuttle.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(net));
        }
    }

    // A swing clip of SwingTime seconds: a trigger starts a fresh swing of the racket, which touches
    // the shuttle within reach, and its last event is SwingEnd.
    private void Swing(PlayerController p, Racket r, int i)
    {
        // A new swing starts only when none is running. If both bools are set, swingup wins.
        if (swingLeft[i] <= 0) {
            bool up = p.swinganim.GetBool("swingup");
            if (!up && !p.swinganim.GetBool("swing")) {
                return;
            }
            // Clearing the consumed bool stops the same request from starting another swing.
            // Resetting r.hit lets the new swing hit again, since the tests expect a racket with
            // hit set to ignore the shuttle.
            p.swinganim.SetBool(up ? "swingup" : "swing", false);
            r.hit = false;
            r.swingup = up;
            // SwingTime of 0.3 s lasts about 15 default 0.02 s frames.
            swingLeft[i] = SwingTime;
        }
        var d = shuttle.transform.position - r.transform.position;
        // The squared distance is compared with Reach², giving a touch within 1 unit without a
        // square root. The touch is sent on every frame of the swing.
        if (d.x * d.x + d.y * d.y < Reach * Reach) {
            r.gameObject.SendMessage("OnTriggerEnter2D", shuttle.GetComponent<Collider2D>());
        }
        swingLeft[i] -= Time.deltaTime;
        if (swingLeft[i] <= 0) {
            // SwingEnd runs once, on the frame the timer reaches zero.
            p.SwingEnd();
        }
    }

    /// <summary>
    /// Seconds left in each player's swing, indexed 0 for p1 and 1 for p2. A value of zero or less
    /// means idle.
    /// </summary>
    private readonly float[] swingLeft = new float[2];
}
