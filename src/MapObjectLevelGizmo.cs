/*
 * Level-marker subtype of MapObjectGizmo that adds no members.
 */
using UnityEngine;

public class MapObjectLevelGizmo : MapObjectGizmo {
}
