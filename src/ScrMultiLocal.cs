/*
 * Local multiplayer screen whose back action simply passes through to the base screen behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ScrMultiLocal : Scr {

    #region REGION_MAIN_METHODS

    public override void OnBack() {
        base.OnBack();
    }
    #endregion

    #region REGION_UI_METHODS

    public void OnHost() {
        
    }
    public void OnJoin() {
        
    }
    #endregion
}
