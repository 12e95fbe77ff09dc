/*
 * Pairs a screen type with its Scr object for serialized setup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class UIPanel
{

    public ScrType Type;

    public Scr Screen;
}
