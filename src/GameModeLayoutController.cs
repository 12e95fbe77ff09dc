/*
 * Hides and restores game-mode buttons in a radial layout one at a time, and can disable all of
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class GameModeLayoutController : MonoBehaviour
{
    public RadialLayout GameModeLayout;

	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    public void Next()
    {
        // Without the true argument only active buttons are returned. Reversing puts the last
        // active button first, and the break hides just that one, so a single remaining button is
        // never hidden.
        var buttons = GameModeLayout.GetComponentsInChildren<Button>();

        if (buttons.Length <= 1)
            return;

        System.Array.Reverse(buttons);

        foreach (var button in buttons)
        {
            button.gameObject.SetActive(false);
            break;
        }
    }

    public void Previous()
    {
        // Includes inactive buttons and reactivates the first hidden one in hierarchy order.
        var buttons = GameModeLayout.GetComponentsInChildren<Button>(true);

        foreach (var button in buttons)
        {
            if (button.gameObject.activeSelf == false)
            {
                button.gameObject.SetActive(true);
                break;
            }
        }   
    }

    public void DisableButtons()
    {
        var buttons = GameModeLayout.GetComponentsInChildren<Button>(true);

        foreach (var button in buttons)
        {
            button.interactable = false;
        }
    }
    
}
