using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DeckTests
{
    [Fact]
    public void Scratch()
    {
        var sb = new System.Text.StringBuilder();
        for (int seed = 1; seed <= 20; seed++)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            Play.StartAtMenu();
            Play.SeedMatch(seed);
            Play.Do("click ScrMain.OnSkirmish", "wait 6");
            int last = 0; int reshuffles = 0;
            System.Action hook = () =>
            {
                if (Gameplay.Instance == null) return;
                var q = (Queue<Card>)typeof(Gameplay).GetField("_cardDeck", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Gameplay.Instance);
                if (q != null) { if (last == 0 && q.Count > 0) reshuffles++; last = q.Count; }
            };
            EngineHost.OnFrame += hook;
            GameResult r = GameResult.Unknown;
            try { r = Play.PlayMatchToEnd(300); } catch (System.Exception) { }
            EngineHost.OnFrame -= hook;
            sb.AppendLine(seed + " " + r + " " + (reshuffles - 1) + " " + sw.ElapsedMilliseconds + " " + Play.Log.Split('\n').Count(l => l.Contains("Round:")) + " players " + PlayerManager.HowManyPlayers());
        }
        System.IO.File.WriteAllText("/tmp/campaign/deck.txt", sb.ToString());
    }
}
