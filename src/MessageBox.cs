/*
 * Unity component that shows a message in a TextMeshPro label; Start turns the label's object off
 * and on again.
 */
using UnityEngine;
using TMPro;

public class MessageBox : MonoBehaviour
{
    public TextMeshProUGUI text;

    public void Start()
    {
        text.gameObject.SetActive(false);
        text.gameObject.SetActive(true);
    }

    public void OnSetMessage(string message)
    {
        text.SetText(message);
    }
}
