/*
 * Plays a reward box opening and then passes the rewarded currencies to the currencies popup. Show
 * activates the box and starts ShowCoroutine. The coroutine waits, fires the Open trigger, waits
 * for the current animation's length plus 1.5 seconds, then hides the popup and resets the box so
 * it can be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardBoxPopup : Popup {
    [SerializeField]
    private Animator _rewardBoxAnim;
    public RewardBoxPopup() {
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public override PopupType GetPopupType() {
        return PopupType.RewardBox;
    }

    public void Show(Dictionary<CurrencyType, int> currencies) {
        base.Show();
        _rewardBoxAnim.gameObject.SetActive(true);
        StartCoroutine(ShowCoroutine(currencies));
    }

    public IEnumerator ShowCoroutine(Dictionary<CurrencyType, int> currencies) {
        yield return new WaitForSeconds(0.6f);
        _rewardBoxAnim.SetTrigger("Open");
        yield return new WaitForSeconds(_rewardBoxAnim.GetCurrentAnimatorStateInfo(0).length + 1.5f);
        Singleton<PopUpManager>.Instance.ShowCurrenciesPopup(currencies);
        Hide();
        _rewardBoxAnim.Rebind();
        _rewardBoxAnim.gameObject.SetActive(false);
    }

}
