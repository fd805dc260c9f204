// The start: builds the court and plays a short match on the stand-in, printing what changes.
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public static class Program
{
    public static int Main()
    {
        // A fixed seed makes Random.Range, and so the whole match, the same on every run.
        UnityEngine.Random.InitState(1);
        var court = new Court();
        court.p2.Bot(true);
        var shuttle = court.shuttle;
        for (int steps = 0; !court.score.winner.activeSelf; steps++) {
            // 50 × 600 frames of 0.02 s is 600 s, which is 10 minutes.
            if (steps > 50 * 600) {
                Console.WriteLine("no winner after 10 minutes of play");
                return 1;
            }
            // Only p1 is human here, so W is pressed only while p1 has an unserved shuttle.
            if (!shuttle.served && shuttle.p1serving) {
                Engine.Press("w");
            }
            string before = court.score.scoretxt.text;
            court.Step();
            if (court.score.scoretxt.text != before) {
                Console.WriteLine("score " + court.score.scoretxt.text);
            }
        }
        Console.WriteLine(court.score.winnertext.text + ", ad: " + Advertisement.shown[^1]);
        // 250 frames is 5 s. The tests expect the winner screen to clear and the next opponent to
        // come up after that.
        for (int i = 0; i < 50 * 5; i++) {
            court.Step();
        }
        Console.WriteLine("score " + court.score.scoretxt.text + ", " + court.p2.vstext.text.Replace("\n", " ") + ", botcleared " + PlayerPrefs.GetInt("botcleared"));
        // Hats are cycled until one shows as locked.
        do {
            court.p1.ChangeHat();
            Console.WriteLine(court.p1.locked.activeSelf ? "hat " + court.p1.hatnum + " locked: " + court.p1.unlocktxt.text : "hat " + court.p1.hatnum + " worn");
        } while (!court.p1.locked.activeSelf);
        // The press is seen by GetKeyDown only in the following step.
        Engine.Press("escape");
        court.Step();
        Console.WriteLine("back: menu " + (court.menu.activeSelf ? "shown" : "hidden") + ", court " + (court.court.activeSelf ? "shown" : "hidden"));
        return 0;
    }
}
