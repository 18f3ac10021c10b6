/*
 * Fills one medal row of a challenge panel: it checks whether the user holds the given
 * achievement, shows the achieved or the unachieved icon to match, tints the text, and sets the
 * grade title and time text from localisation keys built from the challenge and medal numbers.
 */
using TMPro;
using UnityEngine.UI;
using I2.Loc;

public class ChallengePanelUIChallengeAchievementRowUI : UnityEngine.MonoBehaviour
{
    public Image incompleteIconImg;
    public Image completeIconImg;
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI timeLbl;
    public UnityEngine.Color unachievedCol;

    public void Init(int challengeId, int medalId, AchievementID achievementId)
    {
        bool completed = ProjectRomeUser.me.HasAchievement(achievementId);

        // Both sprites are set every time and only one image is shown, so a later Init with a
        // different completion state switches icons correctly.
        incompleteIconImg.sprite = IconManager.instance.GetUnachievedSpriteIcon(achievementId);
        completeIconImg.sprite = IconManager.instance.GetAchievedSpriteIcon(achievementId);
        incompleteIconImg.gameObject.SetActive(!completed);
        completeIconImg.gameObject.SetActive(completed);

        // Completed rows use white text; unachieved rows use the colour set on the component.
        titleLbl.color = timeLbl.color = completed ? UnityEngine.Color.white : unachievedCol;

        titleLbl.text = ("Challenge_Grade_{0}".Loc(medalId));
        // The time text depends on both the challenge and the medal number, while the title
        // depends on the medal alone.
        timeLbl.text = ("Challenge_{0}_Time_{1}".Loc(challengeId, medalId));
    }
}
