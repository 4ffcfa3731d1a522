/*
 * Declares an empty screen type deriving from UIScreen, adding no members.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using Random = UnityEngine.Random;

public class ScreenMonsterEvolution : UIScreen {
}
