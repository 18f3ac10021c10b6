/*
 * Fills one row of the challenge time list with a grade title, one achievement icon and the time
 * target. The grade decides which of the three icons shows and which entry of the current
 * scenario's achievement list it uses. That icon gets the achieved or unachieved sprite according
 * to the user's record.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioPanelChallengeLevelRowUI : MonoBehaviour
{
    public Image icon0Img;
    public Image icon1Img;
    public Image icon2Img;
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI timeLbl;

    /// <summary>
    /// Hiding all three icons first lets a reused row show only the matching one. A level outside 0
    /// to 2 shows no icon and keeps the old title.
    /// </summary>
    public void Init(int challengeLevel, int ticks)
    {
        icon0Img.gameObject.SetActive(false);
        icon1Img.gameObject.SetActive(false);
        icon2Img.gameObject.SetActive(false);

        // The scenario needs an entry in scenarioChallengeDict, and its challenge type needs a
        // list in challengeAchievementDict with at least level+1 ids; otherwise the lookups throw.
        ScenarioID scenarioId = Game.instance.scenarioData.scenarioId;
        int challengeTypeId = ChallengeData.scenarioChallengeDict[scenarioId];
        List<AchievementID> achievementIds = ChallengeData.challengeAchievementDict[challengeTypeId];

        switch (challengeLevel)
        {
            case 0:
                // The translation is lowercased and then passed through ToFirstUpper before
                // display.
                titleLbl.text = LocalizationManager.GetTranslation("Challenge_Grade_0").ToLower().ToFirstUpper();
                icon0Img.sprite = ProjectRomeUser.me.HasAchievement(ChallengeData.challengeAchievementDict[challengeTypeId][0])
                    ? IconManager.instance.GetAchievedSpriteIcon(achievementIds[0])
                    : IconManager.instance.GetUnachievedSpriteIcon(achievementIds[0]);
                icon0Img.gameObject.SetActive(true);
                break;
            case 1:
                titleLbl.text = LocalizationManager.GetTranslation("Challenge_Grade_1").ToLower().ToFirstUpper();
                icon1Img.sprite = IconManager.instance.GetUnachievedSpriteIcon(achievementIds[1]);
                icon1Img.sprite = ProjectRomeUser.me.HasAchievement(ChallengeData.challengeAchievementDict[challengeTypeId][1])
                    ? IconManager.instance.GetAchievedSpriteIcon(achievementIds[1])
                    : IconManager.instance.GetUnachievedSpriteIcon(achievementIds[1]);
                icon1Img.gameObject.SetActive(true);
                break;
            case 2:
                titleLbl.text = LocalizationManager.GetTranslation("Challenge_Grade_2").ToLower().ToFirstUpper();
                icon2Img.sprite = ProjectRomeUser.me.HasAchievement(ChallengeData.challengeAchievementDict[challengeTypeId][2])
                    ? IconManager.instance.GetAchievedSpriteIcon(achievementIds[2])
                    : IconManager.instance.GetUnachievedSpriteIcon(achievementIds[2]);
                icon2Img.gameObject.SetActive(true);
                break;
        }

        timeLbl.text = ticks.FormatGameTimeRoundedWordy();
    }
}
