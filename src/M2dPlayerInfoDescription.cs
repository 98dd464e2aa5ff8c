/*
 * Fills the six stat labels with descriptive text from GameChecker, keyed by stat name, instead of
 * numbers. The name, age and score labels are left untouched, and the animated flag is ignored.
 */
using UnityEngine;

public class M2dPlayerInfoDescription : M2dPlayerInfo
{
    public override void UpdateValues(Player ins, bool animated = false)
    {
        var checker = GameChecker.Instance;

        // Each description is used as the format string itself, so any brace it contains is read
        // as a format item.
        tm_health.text = string.Format(checker.DescriptionValue("Health", ins.value.Health));
        tm_cash.text = string.Format(checker.DescriptionValue("Cash", ins.value.Cash));
        tm_social.text = string.Format(checker.DescriptionValue("SocialLife", ins.value.SocialLife));
        tm_emotion.text = string.Format(checker.DescriptionValue("Emotion", ins.value.Emotion));
        tm_career.text = string.Format(checker.DescriptionValue("Career", ins.value.Career));
        tm_reputation.text = string.Format(checker.DescriptionValue("Reputation", ins.value.Reputation));
    }
}
