/*
 * A confirmation window: a skip tap runs the optional action stored under "skip", then closes, and
 * cancel only closes. IsButtonPressed lets only the first tap on either button act.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModalPassConfirm : UIWindow
{
    private bool IsButtonPressed { get; set; }

    private System.Action Skip { get { return GetData<System.Action>("skip", null); } }


    #region UnityEngine

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
        base.Initialize(data, cb);
    }

    public void OnTapSkip() {
        if(IsButtonPressed) return;
        IsButtonPressed = true;

        if(Skip != null) Skip();
        Hide();
    }

    public void OnTapCancel() {
        if(IsButtonPressed) return;
        IsButtonPressed = true;

        Hide();
    }

    #endregion
}
