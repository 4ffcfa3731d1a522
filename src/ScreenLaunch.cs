/*
 * Launch screen that shows a footer window when initialized; NextScreen switches to the world map,
 * and the _Next coroutine does the same after waiting 1.5 seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScreenLaunch : UIScreen {

    #region Init
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb) {
        base.Initialize(data, cb);
        UIManager.ShowCommonWindow("WindowFooterEXAMPLE");
    }

    IEnumerator _Next() {
        yield return new WaitForSeconds(1.5f);
        NextScreen();
    }

    public void NextScreen() {
        UIManager.ChangeScreen("ScreenWorldMap");
    }
    #endregion
}
