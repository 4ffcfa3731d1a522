/*
 * Keeps the render queue of particle renderers just above an NGUI widget's draw call, so the
 * particles draw relative to that UI. It also copies the widget panel's sorting order and layer.
 * LateUpdate recomputes the target queue every frame but writes materials only when that target
 * changes. m_renderQueue holds the last value written; its default of 3000 marks a pending write,
 * and SetBaseWidgetAndOffset and AddChild restore it.
 */
using UnityEngine;
using System.Collections.Generic;

[SELLEVIK.Zenbevan.Script.CpLuaClass()]
public class ParticleRenderQueueByNGUI : MonoBehaviour {

	const int NGUI_DEFAULT_RENDER_QUEUE = 3000;

	[SerializeField] UIWidget m_baseWidget;
	[SerializeField] bool m_shared;
	[SerializeField] int m_offset = 1;
	[HideInInspector]
	public ParticleSystem[] m_targetParticles;
	public bool m_isAllChildren = true;

	int m_renderQueue = NGUI_DEFAULT_RENDER_QUEUE;

	void LateUpdate () {
		if (m_baseWidget == null)
			return;
		if (m_baseWidget.drawCall == null) {
			// With no draw call yet, queue 0 is written once, and later frames return until a draw
			// call appears.
			if (m_renderQueue == NGUI_DEFAULT_RENDER_QUEUE) {
				m_renderQueue = 0;
			}
			else {
				return;
			}
		}
		else {
			// Example: a draw call queue of 3001 with offset 1 gives 3002; while the target stays
			// 3002, nothing is rewritten.
			if (m_renderQueue == m_baseWidget.drawCall.renderQueue + m_offset)
				return;
			m_renderQueue = m_baseWidget.drawCall.renderQueue + m_offset;
		}

		// Uses either every child particle system, inactive ones included, or only the explicit
		// list.
		var psarray = m_isAllChildren?GetComponentsInChildren<ParticleSystem>(true):m_targetParticles;
		if (psarray == null) return;

		for (int i = 0; i < psarray.Length; i++) {
			if (psarray[i] == null || psarray[i].renderer == null || psarray[i].renderer.material == null)
				continue;
			// Writing sharedMaterial affects every renderer using that material; .material gives
			// this renderer its own instance instead.
			if (m_shared && psarray[i].renderer.sharedMaterial != null)
				psarray[i].renderer.sharedMaterial.renderQueue = m_renderQueue;
			else
				psarray[i].renderer.material.renderQueue = m_renderQueue;

			if (m_baseWidget.panel != null) {
				psarray[i].renderer.sortingOrder = m_baseWidget.panel.sortingOrder;
				psarray[i].renderer.sortingLayerName = m_baseWidget.panel.sortingLayer;
			}
		}
	}
	public void SetBaseWidgetAndOffset(UIWidget widget, int offset)
	{
		m_baseWidget = widget;
		m_offset = offset;
		m_renderQueue = NGUI_DEFAULT_RENDER_QUEUE;
	}

	public void AddChild(GameObject gobj)
	{
		var p = gobj.GetComponent<ParticleSystem>();
		if (p != null) {
			List<ParticleSystem> ret = new List<ParticleSystem>();
			foreach (var e in m_targetParticles) {
				ret.Add(e);
			}
			ret.Add(p);
			m_targetParticles = ret.ToArray();

			m_renderQueue = NGUI_DEFAULT_RENDER_QUEUE;
		}
	}
}
