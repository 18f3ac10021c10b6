/*
 * Fills one pooled rankings row with the rank, the player name or names, and the score read as an
 * integer.
 */
using TMPro;
using UnityEngine;

public class PlayScenario3WindowRankingEntryUI : AssetPoolItem
{
    public TextMeshProUGUI rankLbl;
    public TextMeshProUGUI nameLbl;
    public TextMeshProUGUI timeLbl;

    public int score { get; private set; }

    public void Init(int rank, HighScoreEntry entry)
    {
        rankLbl.text = rank.ToString();
        if (!string.IsNullOrEmpty(entry.Player2Name))
            nameLbl.text = $"{entry.PlayerName} & {entry.Player2Name}";
        else
            nameLbl.text = entry.PlayerName;

        var time = 0;
        int.TryParse(entry.Score, out time);
        score = time;

        // Scores above 2^30 - 1 show int.MaxValue minus the score after a "$" sign; for example,
        // 2147483000 shows "$647". Other scores are formatted as short game time.
        if (score > ((1<<30)-1))
            timeLbl.text = $"${(int.MaxValue - score).ToString()}";
        else
            timeLbl.text = score.FormatGameTimeShort();
    }
}
