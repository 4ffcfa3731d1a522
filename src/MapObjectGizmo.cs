/*
 * Shows or hides marker objects on a world map object through their renderers, picked by index
 * into m_GizmoList. Challenge markers stay visible and swap between on and off star sprites from
 * the world map sprite map. Mana markers are simply shown or hidden. Reset hides every marker that
 * has a renderer, and out-of-range indices are ignored.
 */
using UnityEngine;

public class MapObjectGizmo : MonoBehaviour
{
	public GameObject[] m_GizmoList;

	public MapObjectGizmo()
	{
	}
	
	
	public void Reset()
	{
		if (this.m_GizmoList == null) {
			return;
		}
		for (int i = 0; i < this.m_GizmoList.Length; i++) {
			if (this.m_GizmoList[i].renderer != null) {
				this.m_GizmoList[i].renderer.enabled = false;
			}
		}
	}
	
	public void TurnOnOffGizmo(int index, bool onOff)
	{
		if (index < 0 || index >= this.m_GizmoList.Length) {
			return;
		}
		if (onOff) {
			this.TurnOn(index);
		} else {
			this.TurnOff(index);
		}
	}

	
	public void TurnOnOffMana(int index, bool onOff)
	{
		if (index < 0 || index >= this.m_GizmoList.Length) {
			return;
		}
		
		// Any progress up to and including Battle_End forces the mana marker hidden, whatever the
		// caller asked.
		if (TutorialManager.Instance.TutorialProgress <= TutorialManager.ISLAND_PROGRESS.Battle_End) {
			onOff = false;
		}
		
		if (this.m_GizmoList[index].renderer != null) {
			this.m_GizmoList[index].renderer.enabled = onOff;
		}
	}

	
	private void TurnOn(int index)
	{
		SpriteRenderer sp = this.m_GizmoList[index].transform.GetComponent<SpriteRenderer>();
		if (sp != null) {
			WorldMapSpriteMap spriteMap = WorldMapStaticInterface.GetWorldMapSpriteMap();
			sp.sprite = spriteMap.GetSprite("ChallengeStar_on");
		}
		if (this.m_GizmoList[index].renderer != null) {
			this.m_GizmoList[index].renderer.enabled = true;
		}
	}

	
	private void TurnOff(int index)
	{
		SpriteRenderer sp = this.m_GizmoList[index].transform.GetComponent<SpriteRenderer>();
		if (sp != null) {
			WorldMapSpriteMap spriteMap = WorldMapStaticInterface.GetWorldMapSpriteMap();
			sp.sprite = spriteMap.GetSprite("ChallengeStar_off");
		}
		// Turning off still enables the renderer, so the off star stays visible and only the
		// sprite changes.
		if (this.m_GizmoList[index].renderer != null) {
			this.m_GizmoList[index].renderer.enabled = true;
		}
	}
}
