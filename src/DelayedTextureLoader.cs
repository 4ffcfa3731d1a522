/*
 * Loads a texture once a wait condition clears. It steps its own enumerator from Update instead of
 * using a coroutine. DelayLoadTexture clears the current texture and starts a new load, unless the
 * same id is already loading. A load whose id is no longer current finishes without assigning its
 * texture.
 */
using System;
using System.Collections;
using UnityEngine;

public class DelayedTextureLoader : MonoBehaviour
{
	[SerializeField]
	private UITexture m_texture;

	private IEnumerator m_recentEnumerator;

	private float m_timeout = 30f;

	private int m_loadingId = -1;

	private void Update()
	{
		// Advances the pending load by one step per frame and drops it when finished.
		if (this.m_recentEnumerator != null && !this.m_recentEnumerator.MoveNext())
		{
			this.m_recentEnumerator = null;
		}
	}

	private IEnumerator _DelayLoad(Func<bool> wait, Func<Texture> load, int id)
	{
		float elapsedTime = 0f;
		if (wait != null && load != null)
		{
			while (wait())
			{
				// Polls every frame. If still waiting after 30 seconds, it gives up and sets
				// no texture.
				yield return null;
				elapsedTime += Time.deltaTime;
				if (elapsedTime > this.m_timeout)
				{
					yield break;
				}
			}
			Texture tex = load();
			// Assigns only if the texture is still empty and this load's id is still the latest
			// requested.
			if (this.m_texture != null && this.m_texture.mainTexture == null && id == this.m_loadingId)
			{
				this.m_texture.mainTexture = tex;
			}
		}
		yield return null;
		yield break;
	}

	public void DelayLoadTexture(Func<bool> wait, Func<Texture> load, int id)
	{
		// A repeat request for the id already in progress is ignored, so its wait is not
		// restarted.
		if (this.m_recentEnumerator != null && id == this.m_loadingId)
		{
			return;
		}
		this.m_loadingId = id;
		if (this.m_texture != null)
		{
			this.m_texture.mainTexture = null;
		}
		this.m_recentEnumerator = this._DelayLoad(wait, load, id);
	}
}
