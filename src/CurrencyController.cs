/*
 * Activates itself and shows the sprite paired with a currency type in the inspector list; a type
 * with no entry leaves the image without a sprite. Hide deactivates the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Shows the picture of a granted currency.
public class CurrencyController : MonoBehaviour
{
    [Serializable]
    public class CurrencySprite
    {
        public CurrencyType Type;
        public Sprite Sprite;
    }

    [SerializeField] private Image _image;
    [SerializeField] private List<CurrencySprite> _sprites = new List<CurrencySprite>();

    public void ShowCurrency(CurrencyType type)
    {
        gameObject.SetActive(true);
        CurrencySprite currency = _sprites.Find(x => x.Type == type);
        _image.sprite = currency != null ? currency.Sprite : null;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
