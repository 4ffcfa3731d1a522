/*
 * Positions the player's artifact objects, and in arena mode the enemy's, in rows centred on x =
 * 0, hides the unused ones, and plays one artifact's particle effect on request. ActivateArtifacts
 * hides each shown artifact's Effect child, so StartArtifactEffectAnimation can later reveal and
 * restart it. EndArtifactAnime drops both sets' textures and materials, and SkipTo jumps the
 * playing legacy animation to a chosen point.
 */
using UnityEngine;

public class ActiveArtifactAnimation : MonoBehaviour {
	[SerializeField]
	private GameObject[] m_artifacts;
	[SerializeField]
	private GameObject[] m_enemyArtifacts;

	/// <summary>
	/// Horizontal spacing, in local units, between neighbouring artifacts in a row.
	/// </summary>
	float m_interval = 140;

	public GameObject[] Artifacts
	{
		get { return m_artifacts;}
	}
	public GameObject[] EnemyArtifacts
	{
		get { return m_enemyArtifacts;}
	}

	public void ActivateArtifacts(int activeCount = 0)
	{
		for(int i = 0; i < activeCount; ++i)
		{
			if(m_artifacts[i] == null)
			{
				continue;
			}
			Vector3 localPos = m_artifacts[i].transform.localPosition;
			// Centres the row on x = 0. With activeCount 3 and interval 140, indices 0, 1 and 2
			// land at -140, 0 and 140, and a single artifact sits at 0.
			m_artifacts[i].transform.localPosition = new Vector3(i*m_interval - (activeCount-1)*m_interval/2.0f , localPos.y , localPos.z);
			m_artifacts[i].SetActive(true);
			ParticleSystem ps = m_artifacts[i].transform.FindChild("Effect").gameObject.GetComponent<ParticleSystem>();
			if(ps != null)
			{
				ps.gameObject.SetActive(false);
			}
		}
		// Hides every slot from activeCount up. The loop above indexes m_artifacts directly, so
		// activeCount is bounded by its length.
		for(int disableIndex = activeCount; disableIndex < m_artifacts.Length; ++disableIndex)
		{
			m_artifacts[disableIndex].SetActive(false);
		}

		// In player-only mode every enemy artifact is hidden, whatever activeCount is.
		for(int disableEnemyIndex = 0; disableEnemyIndex < m_enemyArtifacts.Length ; ++disableEnemyIndex)
		{
			m_enemyArtifacts[disableEnemyIndex].SetActive(false);
		}

	}

	/// <summary>
	/// Uses the same centred layout for each side, but each row's width comes from its own count,
	/// and the Effect children are left untouched.
	/// </summary>
	public void ActivateArenaArtifacts( int playerActiveCount = 0, int enemyActiveCount = 0)
	{
		for(int i = 0; i < playerActiveCount; ++i)
		{
			if(m_artifacts[i] == null)
			{
				continue;
			}
			Vector3 localPos = m_artifacts[i].transform.localPosition;
			m_artifacts[i].transform.localPosition = new Vector3(i*m_interval - (playerActiveCount-1)*m_interval/2.0f , localPos.y , localPos.z);
			m_artifacts[i].SetActive(true);
		}
		
		for(int disableIndex = playerActiveCount; disableIndex < m_artifacts.Length; ++disableIndex)
		{
			m_artifacts[disableIndex].SetActive(false);
		}

		for(int enemyIndex = 0; enemyIndex < enemyActiveCount ; ++enemyIndex)
		{
			if(m_enemyArtifacts[enemyIndex] == null)
			{
				continue;
			}
			Vector3 localPos = m_enemyArtifacts[enemyIndex].transform.localPosition;
			m_enemyArtifacts[enemyIndex].transform.localPosition = new Vector3(enemyIndex*m_interval - (enemyActiveCount-1)*m_interval/2.0f , localPos.y , localPos.z);
			m_enemyArtifacts[enemyIndex].SetActive(true);
		}
		for(int disableIndex = enemyActiveCount; disableIndex < m_enemyArtifacts.Length ; ++disableIndex)
		{
			m_enemyArtifacts[disableIndex].SetActive(false);
		}
	}

	public void StartArtifactEffectAnimation(int _artifactIndex = 0)
	{
		if(_artifactIndex >= m_artifacts.Length)
		{
			return;
		}
		ParticleSystem ps = m_artifacts[_artifactIndex].transform.FindChild("Effect").gameObject.GetComponent<ParticleSystem>();
		if(ps != null)
		{
			ps.gameObject.SetActive(true);
			// Stop and Clear empty any particles left from an earlier run, so Play starts the
			// burst from nothing each time.
			ps.Stop();
			ps.Clear();
			ps.Play();
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_REBIRTH_HERO_FLASH,false,false,GameSoundManager._SOUND_SE_PRIORITY._SOUND_SE_PRIORITY_HIGHEST);
		}

	}
	/// <summary>
	/// 聖痕起動演出から抜ける際に読み込んでいた画像を解放するための関数
	/// </summary>
	public void EndArtifactAnime()
	{
		for(int i = 0; i < m_artifacts.Length; ++i)
		{
			if(m_artifacts[i] == null)
			{
				continue;
			}
			m_artifacts[i].GetComponent<UITexture>().mainTexture = null;
			m_artifacts[i].GetComponent<UITexture>().material = null;
		}

		
		for(int i = 0; i < m_enemyArtifacts.Length; ++i)
		{
			if(m_enemyArtifacts[i] == null)
			{
				continue;
			}
			m_enemyArtifacts[i].GetComponent<UITexture>().mainTexture = null;
			m_enemyArtifacts[i].GetComponent<UITexture>().material = null;
		}
	}

	/// <summary>
	/// 指定した地点に遷移する
	/// </summary>
	public void SkipTo(float normalizedTime = 1.0f)
	{
		// 現在のアニメーション名を保存しておく
		string animationName = string.Empty;

		//For this component
		foreach (AnimationState state in animation)
		{
		    // Takes the first playing state of the attached legacy Animation and moves only that
		    // one; a normalizedTime of 1.0 puts it at its end.
		    if(animation.IsPlaying(state.name)) 
		    {
		    	animationName = state.name;
		    	break;
		    }
		}

		// 現在再生しているアニメーションが無い場合は処理しない
		if(animationName == string.Empty) return;

		// 指定のタイミングに移動させる
		animation[animationName].normalizedTime = normalizedTime;
	}
}
