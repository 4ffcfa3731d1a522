/*
 * Localizes this GameObject once, when Start runs, through UIUtil.LocalizeObject.
 */
using UnityEngine;

public class UpdateLocalizeKey : MonoBehaviour {

    void Start()
    {
        UIUtil.LocalizeObject(gameObject);
    }
}
