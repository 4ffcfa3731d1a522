/*
 * Base for shared widgets: UpdateData is sealed, so subclasses cannot override it; it forwards to
 * UIBase.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICommonWidget : UIBase {

    // 共通部品機能のUpdateDataは禁止
    public sealed override void UpdateData(Dictionary<string, object> data = null, System.Action<Dictionary<string, object>> callback = null)
    {
        base.UpdateData(data, callback);
    }

}
