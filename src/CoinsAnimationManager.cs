using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Throws a handful of coins that bounce at the source and fly to the destination, then calls
// back once the last one has landed.
public class CoinsAnimationManager : MonoBehaviour
{
    [SerializeField] private int _maxItems = 10;
    [SerializeField] private float _delayStep = 0.05f;

    // Coins not flying now; two animations at once use different coins.
    private Stack<ItemAnimation> _freeItems = new Stack<ItemAnimation>();

    public void PlayAnimation(Sprite sprite, int amount, Vector2 source, Vector2 destination, Action callback)
    {
        int count = Mathf.Clamp(amount, 1, _maxItems);
        List<ItemAnimation> items = new List<ItemAnimation>();
        for (int i = 0; i < count; i++)
        {
            items.Add(_freeItems.Count > 0 ? _freeItems.Pop() : CreateItem());
            items[i].OverrideSprite(sprite);
            items[i].Play(i * _delayStep, source, destination);
        }

        StartCoroutine(WaitForItems(items, (count - 1) * _delayStep, callback));
    }

    private IEnumerator WaitForItems(List<ItemAnimation> items, float lastDelay, Action callback)
    {
        // Each coin shows its image while it flies and hides it when it lands.
        yield return new WaitForSeconds(lastDelay);
        yield return null;
        yield return new WaitUntil(() => items.All(x => !x.GetComponent<Image>().enabled));

        foreach (ItemAnimation item in items)
        {
            _freeItems.Push(item);
        }

        if (callback != null)
        {
            callback();
        }
    }

    private ItemAnimation CreateItem()
    {
        GameObject coin = new GameObject("Coin");
        coin.transform.SetParent(transform, false);
        coin.AddComponent<Image>().enabled = false;
        return coin.AddComponent<ItemAnimation>();
    }
}
