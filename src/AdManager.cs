// No ad network is connected here: every ad counts as watched and its callback runs on the next frame.
using System;
using System.Collections;
using UnityEngine;

public class AdManager : Singleton<AdManager>
{
    public void Init()
    {
        Debug.Log("@AdManager.Init");
    }

    public void ShowAd(Action onDone, string placement)
    {
        Debug.Log("@ShowAd: " + placement);
        StartCoroutine(FinishAd(onDone));
    }

    private IEnumerator FinishAd(Action onDone)
    {
        yield return null;

        if (onDone != null)
        {
            onDone();
        }
    }
}
