/*
 * Shows floating UI views for taken items: callers pass a ParamsTakenFlyView to the static Add,
 * and the spawner takes a view from a pool, fills in its text, sprite and optional colours, places
 * it at the screen projection of a world point and activates it. The manager keeps each live view
 * in m_ActiveObjs and ticks them itself in Update. Finished views are reset and handed back to the
 * pool, and views that were destroyed are dropped from the list. The static entry points do
 * nothing while Can is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagerTakenFlyView : MonoSingleton<ManagerTakenFlyView>
{
	public class ParamsTakenFlyView
	{
		public string Text;
		public bool IsTextColor;
		public Color TextColor;
		public Sprite Sprite;
		public bool IsSpriteColor;
		public Color SpriteColor;
		public bool Positiv;
		public Vector3 Position;
	}

	private class SpawnerTakenFlyView
	{
		private ObjectsPool<UITakenFlyView> m_Pool;
		private GameObject m_Prefab;
		private Transform m_ParentTakenFlyView;

		public SpawnerTakenFlyView(Transform ParentTakenFlyView)
		{
			m_ParentTakenFlyView = ParentTakenFlyView;
			m_Prefab = PrefabsData.Get("TakenFlyView");
			m_Pool = new ObjectsPool<UITakenFlyView>(Factory, 30);
		}

		/// <summary>
		/// Pool factory: returns false when the prefab has no UITakenFlyView, and resets localScale
		/// after parenting so the view keeps unit scale under the parent.
		/// </summary>
		private bool Factory(out UITakenFlyView obj)
		{
			obj = Instantiate(m_Prefab).GetComponent<UITakenFlyView>();
			if(obj == null)
				return false;

			Transform tr = obj.transform;
			tr.SetParent(m_ParentTakenFlyView);
			tr.localScale = TransUtil.V3One;
			return true;
		}

		public UITakenFlyView Get(ParamsTakenFlyView prms)
		{
			UITakenFlyView view = m_Pool.Get();
			if(view == null)
				return null;

			// The component is disabled here because the manager's Update calls the view's Update
			// directly.
			view.enabled = false;
			view.SetText(prms.Text, prms.Positiv);
			if(prms.IsTextColor)
				view.SetColorText(prms.TextColor);

			view.SetSprite(prms.Sprite);
			if(prms.IsSpriteColor)
				view.SetColorImage(prms.SpriteColor);

			// The screen position is computed once, at spawn, from the world point in the params.
			view.Position = CameraUtillity.MainWorldToScreenPoint(prms.Position);

			view.Active(true);

			return view;
		}

		/// <summary>
		/// Order matters: the view is hidden and reset before it goes back, so the next Get starts
		/// from defaults.
		/// </summary>
		public void Return(UITakenFlyView obj)
		{
			obj.Active(false);
			obj.SetDefault();
			m_Pool.Return(obj);
		}
	}

	[SerializeField]
	private Transform m_ParentTakenFlyView;
	private SpawnerTakenFlyView m_Spawner;
	private List<UITakenFlyView> m_ActiveObjs = new List<UITakenFlyView>(30);

	public static void Static_Add(ParamsTakenFlyView prms)
	{
		if(Can) m_I.Add(prms);
	}

	public static void StaticClear()
	{
		if(Can) m_I.Clear();
	}

	protected override void OnAwake()
	{
		m_Spawner = new SpawnerTakenFlyView(m_ParentTakenFlyView);
	}

	public void Add(ParamsTakenFlyView prms)
	{
		UITakenFlyView view = m_Spawner.Get(prms);
		if(view != null)
			m_ActiveObjs.Add(view);
	}

	public void Clear()
	{
		UITakenFlyView obj;
		// Walks backwards so RemoveAt does not shift entries that have not been visited yet;
		// destroyed entries are only removed, not pooled.
		for(int i = m_ActiveObjs.Count-1; i >= 0; --i)
		{
			obj = m_ActiveObjs[i];
			m_ActiveObjs.RemoveAt(i);

			if(obj == null)
				continue;
			m_Spawner.Return(obj);
		}
	}

	private void Update() 
	{
		UITakenFlyView obj;
		// Same reverse walk as Clear; a view that reports IsEnd is returned in the frame it is
		// seen.
		for(int i = m_ActiveObjs.Count-1; i >= 0; --i)
		{
			obj = m_ActiveObjs[i];
			if(obj == null)
				m_ActiveObjs.RemoveAt(i);
			else if(obj.IsEnd)
			{
				m_ActiveObjs.RemoveAt(i);
				m_Spawner.Return(obj);
			}
			else
				m_ActiveObjs[i].Update();
		}
	}
}
