/*
 * Builds one button per booster in the current profile, keyed by booster type, and labels each
 * button with "x" plus its amount. A click reports the type to UIManager, calls UseBooster on the
 * profile, and then redraws only that button's label.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class BoostersPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject _boosterPrefab;

    /// <summary>
    /// Holds one entry per booster type, so the Add call in Start throws if the profile lists the
    /// same type twice.
    /// </summary>
    Dictionary<BoosterType, GameObject> boosterButtons;

    CanvasGroup _canvas;

    void Start()
    {
        _canvas = GetComponent<CanvasGroup>();

        boosterButtons = new Dictionary<BoosterType, GameObject>();

        List<Booster> boosters = ProfileManager.GetCurrentProfile().Boosters;

        foreach (var booster in boosters)
        {
            GameObject button = Instantiate(_boosterPrefab, transform);
            // Each loop pass captures its own booster variable, so every button reports its own
            // type.
            button.GetComponent<Button>().onClick.AddListener(() => OnBoosterClick(booster.type));
            boosterButtons.Add(booster.type, button);
        }

        RefreshAll();
    }

    void RefreshAll()
    {
        foreach(var entry in boosterButtons)
        {
            var booster = ProfileManager.GetCurrentProfile().Boosters.Find(x => x.type == entry.Key);
            entry.Value.GetComponentInChildren<TextMeshProUGUI>().SetText("x" + booster.amount);
        }
    }

    void Refresh(BoosterType type)
    {
        var booster = ProfileManager.GetCurrentProfile().Boosters.Find(x => x.type == type);
        // The type must be a key in the dictionary and must be present in the profile list. The
        // label shows the amount as read after UseBooster.
        boosterButtons[type].GetComponentInChildren<TextMeshProUGUI>().SetText("x" + booster.amount);
    }

    public void OnBoosterClick(BoosterType type)
    {
        Debug.Log("On booster click. Type: " + type);

        UIManager.Instance.OnBoosterClick(type);

        ProfileManager.GetCurrentProfile().UseBooster(type);

        Refresh(type);
    }

    /// <summary>
    /// _canvas is set in Start, so this works only after Start has run.
    /// </summary>
    public void Interactable(bool value)
    {
        _canvas.interactable = value;
    }
}
