/*
 * Show copies the list and starts one coroutine. The coroutine puts each quest's text, with its
 * requirement in place of "#", in the title for ShowTime seconds and then hides the panel. A new
 * Show or HideImmiedietly stops any run still going.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

// Tells about each quest completed in the last match, one after another.
public class QuestCompleteInfoPanel : MonoBehaviour
{
    private const float ShowTime = 2.5f;

    [SerializeField] private TextMeshProUGUI _title;

    public void HideImmiedietly()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    public void Show(List<Quest> quests)
    {
        if (quests.Count == 0)
        {
            return;
        }

        gameObject.SetActive(true);
        StopAllCoroutines();
        // Working on a copy means later changes to the caller's list do not affect the sequence
        // that is running.
        StartCoroutine(ShowCoroutine(new List<Quest>(quests)));
    }

    private IEnumerator ShowCoroutine(List<Quest> quests)
    {
        foreach (Quest quest in quests)
        {
            string text = UIStrings.GetPopertyValue("CHALLENGE_" + quest.QuestType.ToString());
            _title.text = text.Replace("#", quest.requirements.ToString()).ToUpper();
            yield return new WaitForSeconds(ShowTime);
        }

        gameObject.SetActive(false);
    }
}
