/*
 * Shows the score and ends a match at 7: a banner, confetti and an ad appear, and five seconds
 * later Winnersetfalse moves the bot opponent and zeroes both scores.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    public void scoreUpdate() {
        // si alguno de los jugadores llega a 7 invocar una funcion para resetear
        scoretxt.text = p1.ToString() + ":" + p2.ToString();
        // Active confetti marks a win already under way, so score updates during those 5 seconds
        // do not repeat it.
        if (p1 >= 7 && !confetti.activeSelf) {
            confetti.SetActive(true);
            winner.SetActive(true);
            winnertext.text = "player 1 wins!";
            // Invoke finds the method by name, so renaming Winnersetfalse breaks this silently.
            Invoke("Winnersetfalse", 5);
            AdShow();
            
        }
        else if (p2 >= 7 && !confetti.activeSelf)
        {
            confetti.SetActive(true);
            winner.SetActive(true);
            winnertext.text = "player 2 wins!";
            Invoke("Winnersetfalse", 5);
            AdShow();
            
        }
    }

    public void AdShow() {
        ad.showInterstitialAd();
    }

    public void Winnersetfalse() {
        // actualiza el bot para dar proxima dificultad y resetea el score
        if (winnertext.text == "player 2 wins!") {
            bot.ResetBot();
        }
        else {
            bot.ChangeBot();
        }
        confetti.SetActive(false);
        winner.SetActive(false);
        p1 = 0;
        p2 = 0;
        scoreUpdate();
    }

    private void Start() {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public GameObject shuttlecock;
    public GameObject winner;
    public GameObject confetti;
    public Text scoretxt;
    public Text winnertext;
    public Text vstxt;
    public int p1;
    public int p2;
    public PlayerController bot;
    public AdScript ad;

}
