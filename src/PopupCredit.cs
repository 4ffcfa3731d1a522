/*
 * Credits popup whose initialization only forwards the data and callback to UIWindow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupCredit : UIWindow
{
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
    }
}
