/*
 * Fills one medal row of the challenge window in the same way as the panel's row: the user's
 * achievement state picks which icon is shown and the text tint, and the grade and time labels
 * come from localisation keys built from the challenge and medal numbers.
 */
using TMPro;
using UnityEngine.UI;
using I2.Loc;

public class ChallengeWindowChallengeAchievementRowUI : UnityEngine.MonoBehaviour
{
    public Image incompleteIconImg;
    public Image completeIconImg;
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI timeLbl;
    public UnityEngine.Color unachievedCol;

    public void Init(int challengeId, int medalId, AchievementID achievementId)
    {
        bool completed = ProjectRomeUser.me.HasAchievement(achievementId);

        // Both sprites are always assigned and only one image stays active, so reusing the row
        // with a changed completion state shows the right icon.
        incompleteIconImg.sprite = IconManager.instance.GetUnachievedSpriteIcon(achievementId);
        completeIconImg.sprite = IconManager.instance.GetAchievedSpriteIcon(achievementId);
        incompleteIconImg.gameObject.SetActive(!completed);
        completeIconImg.gameObject.SetActive(completed);

        // White marks a completed medal; unachievedCol, set on the component, marks one still to
        // earn.
        titleLbl.color = timeLbl.color = completed ? UnityEngine.Color.white : unachievedCol;

        titleLbl.text = ("Challenge_Grade_{0}".Loc(medalId));
        // Uses both the challenge number and the medal number, while the title above uses only the
        // medal number.
        timeLbl.text = ("Challenge_{0}_Time_{1}".Loc(challengeId, medalId));
    }
}
