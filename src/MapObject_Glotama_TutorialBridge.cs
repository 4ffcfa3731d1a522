/*
 * Shows a tutorial bridge that opens when touched, if its path sits exactly at the unlock progress
 * and the action's required path has reached its required progress. The open animation plays, and
 * then the path advances. OnProgressionChange also starts a one-time check when progress lands
 * exactly on the unlock progress, forcing the advance if the main path has already gone past 12.
 */
using UnityEngine;
using System.Collections;

public class MapObject_Glotama_TutorialBridge : MapObjectRequiredAction
{

	private Animation m_animation = null;

	//初期から見えているなら使わない
	private bool checking = false;
	/// <summary>
	/// Cleared for good once progress is seen below the unlock progress; nothing in this class sets
	/// it back to true.
	/// </summary>
	private bool shouldCheck = true;

	public MapObject_Glotama_TutorialBridge(string[] data, WorldMap world) : base(data, world) { }

	public override GameObject CreateGameObject()
	{
		GameObject _obj = base.CreateGameObject();
		m_animation = _obj.GetComponent<Animation>();
		return _obj;
	}

	public override bool OnProgressionChange(int progress)
	{
		// ワールド更新前だったらここで終了
		if (m_world == null)
		{
			return false;
		}
		// だいぶ前から解放できている可能性があるのでチェックしない
		if (progress < GetUnlockProgress())
		{
			shouldCheck = false;
		}
		// The checking flag stops overlapping coroutines; CheckForProgress clears it when it
		// finishes.
		if (shouldCheck && progress == GetUnlockProgress() && !checking)
		{
			checking = true;
			m_world.Coroutine(CheckForProgress());
		}
		return base.OnProgressionChange(progress);
	}

	private IEnumerator CheckForProgress()
	{
		MapPath mainPath = null;
		// Waits frame by frame until path 0 exists.
		while (mainPath == null)
		{
			yield return new WaitForEndOfFrame();
			mainPath = m_world.GetPathByNumber(0);
		}
		// When the main path is past 12, the bridge's path is advanced with the flags shown and
		// the data is saved in the background.
		if (mainPath != null && mainPath.GetProgress() > 12)
		{
			//停止から来ているのに見つからなかったので、強制的にshiftする
			Debug.LogWarning("Path event not triggered, force advance");
			m_world.AdvancePathProgress(GetPath(), true, false);
			WorldMapDataManager.Instance.SaveDataInBackground();
		}
		checking = false;
	}

	private IEnumerator WaitForAnimation(float time, WorldMapAction action)
	{
		yield return new WaitForSeconds( time );
		// Hands map control back after the delay, matching the SetMapObjectControl(true) call in
		// OnTouch.
		m_world.SetMapObjectControl(false);
		m_world.AdvancePathProgress(GetPath(), true);
	}

	protected override void OnTouch()
	{
		WorldMapAction action = WorldMapDataManager.Instance.GetActionByID(m_id);
		if (action != null)
		{
			MapPath path = m_world.GetPathByNumber(action.RequiredPath);
			MapPath thisPath = m_world.GetPathByNumber(GetPath());
			if (thisPath.GetProgress() == m_unlockAtProgress && path != null)
			{
				if (path.GetProgress() >= action.RequiredProgress)
				{
					Debug.Log("Glotama-Locked door " + m_id + " open! (order : " + m_unlockAtProgress + ")");
					// The animation plays only when a clip exists and the component is enabled;
					// otherwise the path advances after a zero-second wait.
					if (m_animation.clip != null && m_animation.enabled)
					{
						m_animation.Play();
						m_world.Coroutine(WaitForAnimation(m_animation.clip.length, action));
					}
					else
					{
						m_world.Coroutine(WaitForAnimation(0.0f, action));
					}
					m_world.SetMapObjectControl(true);
				}
				else
				{
					Debug.Log("Glotama-Locked door - no key");
				}
			}
		}
	}
}
