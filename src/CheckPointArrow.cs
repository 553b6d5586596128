/*
 * Draws a pooled arrow for a target transform, placed in screen pixels each LateUpdate. The target
 * point (position plus offset) is projected and measured from the screen center; if it is in front
 * of the camera and inside a border rectangle of 80 percent of each half-extent, the arrow sits on
 * it, otherwise it is pinned to that rectangle's edge along the ray from the center. The label
 * shows the player's distance to the target in whole meters. Arrows come from and go back to the
 * MiniPullCheckArrow component, and pause panel activity hides or shows them.
 */
using System.Collections.Generic;
using PrilaVan;
using UnityEngine;

[RequireComponent(typeof(MiniPullCheckArrow))]
public class CheckPointArrow : MonoSingleton<CheckPointArrow>
{
	private class NodeCheckPointArrow
	{
		public Transform Target;

		public MasterArrow Arrow;

		public Vector3 Offset;

		/// <summary>
		/// Goes false once the target or the arrow object is destroyed; ArrowPositioning then
		/// returns the arrow and drops the node.
		/// </summary>
		public bool IsValid
		{
			get
			{
				if (!(Target == null))
				{
					return !(Arrow.Obj == null);
				}
				return false;
			}
		}

		public void SetLocation(Vector2 pos, Quaternion rot)
		{
			Arrow.Obj.rotation = rot;
			Arrow.Obj.position = pos;
		}
	}

	private Camera m_ViewCam;

	private NodeCheckPointArrow node;

	private List<NodeCheckPointArrow> targets = new List<NodeCheckPointArrow>();

	private Vector3 m_ScreenCenter = TransUtil.V3Zero;

	private Vector3 relPos;

	private Rect m_BordersRect;

	private Vector3 dirLocal;

	private MiniPullCheckArrow pullArrow;

	/// <summary>
	/// Example: on a 1920 by 1080 screen the center is 960, 540 and the rectangle spans x from -768
	/// to 768 and y from -432 to 432.
	/// </summary>
	private const float m_BorderNorm = 0.8f;

	/// <summary>
	/// Corner angles in radians from Atan2; for the example rectangle UR is about 0.51, UL about
	/// 2.63, DL about -2.63 and DR about -0.51, splitting directions into four edge sectors.
	/// </summary>
	private float m_AngleToCornerUL;

	private float m_AngleToCornerUR;

	private float m_AngleToCornerDL;

	private float m_AngleToCornerDR;

	public static bool Static_AddTarget(Transform target)
	{
		bool can = MonoSingleton<CheckPointArrow>.Can;
		if (can)
		{
			m_I.AddTarget(target);
		}
		return can;
	}

	public static bool Static_AddTarget(Transform target, Vector3 offset)
	{
		bool can = MonoSingleton<CheckPointArrow>.Can;
		if (can)
		{
			m_I.AddTarget(target, offset);
		}
		return can;
	}

	public static bool Static_Remove(Transform target)
	{
		bool can = MonoSingleton<CheckPointArrow>.Can;
		if (can)
		{
			m_I.Remove(target);
		}
		return can;
	}

	public static void Static_Clear()
	{
		if (MonoSingleton<CheckPointArrow>.Can)
		{
			m_I.Clear();
		}
	}

	public void SetText(int num, float dist)
	{
		if (targets.Count > num)
		{
			InnerSetText(targets[num], dist);
		}
	}

	private void InnerSetText(NodeCheckPointArrow arrow, float dist)
	{
		// The cast truncates, so 12.9 shows as 12m.
		arrow.Arrow.Text.text = (int)dist + "m";
	}

	public void AddTarget(Transform target)
	{
		// Clearing first means the list holds at most one target at a time.
		Clear();
		targets.Add(new NodeCheckPointArrow
		{
			Target = target,
			Arrow = new MasterArrow(pullArrow.Get()),
			Offset = TransUtil.V3Zero
		});
	}

	public void AddTarget(Transform target, Vector3 offset)
	{
		Clear();
		targets.Add(new NodeCheckPointArrow
		{
			Target = target,
			Arrow = new MasterArrow(pullArrow.Get()),
			Offset = offset
		});
	}

	public void Remove(Transform target)
	{
		// Walks backward so removing an entry does not skip the next one; every node with that
		// target is removed.
		for (int i = targets.Count - 1; i >= 0; i--)
		{
			node = targets[i];
			if (node.Target == target)
			{
				pullArrow.Return(node.Arrow.Obj);
				targets.Remove(node);
			}
		}
	}

	public void InActive()
	{
		pullArrow.ActivityUsedArrows(false);
	}

	public void Active()
	{
		pullArrow.ActivityUsedArrows(true);
	}

	public void Clear()
	{
		targets.Clear();
		pullArrow.ClearAll();
	}

	protected override void OnAwake()
	{
		pullArrow = GetComponent<MiniPullCheckArrow>();
		InitScreen();
	}

	private void Start()
	{
		m_ViewCam = CameraUtillity.GetMainCamera();
		UIPausePanel.I.Activity += OnActivityPause;
	}

	private void OnActivityPause(int id, bool status)
	{
		if (status)
		{
			InActive();
		}
		else
		{
			Active();
		}
	}

	/// <summary>
	/// Skipped while the camera is missing or inactive, so arrows keep their last place.
	/// </summary>
	private void LateUpdate()
	{
		if (m_ViewCam != null && m_ViewCam.isActiveAndEnabled)
		{
			ArrowPositioning();
		}
	}

	private void CheckDistance(NodeCheckPointArrow target, Vector3 targetpos)
	{
		Vector3 position = target.Target.position;
		// Straight-line distance from the given point to the target's position, without the
		// offset.
		float dist = (float)System.Math.Sqrt((targetpos.x - position.x) * (targetpos.x - position.x) + (targetpos.y - position.y) * (targetpos.y - position.y) + (targetpos.z - position.z) * (targetpos.z - position.z));
		InnerSetText(target, dist);
	}

	private void InitScreen()
	{
		m_ScreenCenter.x = UnityEngine.Screen.width / 2f;
		m_ScreenCenter.y = UnityEngine.Screen.height / 2f;
		m_BordersRect.xMin = (0f - m_ScreenCenter.x) * m_BorderNorm;
		m_BordersRect.xMax = m_ScreenCenter.x * m_BorderNorm;
		m_BordersRect.yMin = (0f - m_ScreenCenter.y) * m_BorderNorm;
		m_BordersRect.yMax = m_ScreenCenter.y * m_BorderNorm;
		m_AngleToCornerUL = Mathf.Atan2(m_BordersRect.yMax, m_BordersRect.xMin);
		m_AngleToCornerUR = Mathf.Atan2(m_BordersRect.yMax, m_BordersRect.xMax);
		m_AngleToCornerDL = Mathf.Atan2(m_BordersRect.yMin, m_BordersRect.xMin);
		m_AngleToCornerDR = Mathf.Atan2(m_BordersRect.yMin, m_BordersRect.xMax);
	}

	private Vector2 LineIntersection(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
	{
		return MathUtils.LineIntersection2D(a1, a2, b1, b2);
	}

	private void ArrowPositioning()
	{
		for (int num = targets.Count - 1; num >= 0; num--)
		{
			node = targets[num];
			if (!node.IsValid)
			{
				if (node.Arrow.Obj != null)
				{
					pullArrow.Return(node.Arrow.Obj);
				}
				targets.RemoveAt(num);
				continue;
			}
			CheckDistance(node, Player.CurrentObjectPlayerControl.position);
			// WorldToScreenPoint gives pixels from the bottom-left with depth in z; subtracting
			// the center makes the point relative to it, matching m_BordersRect.
			relPos = m_ViewCam.WorldToScreenPoint(node.Target.position + node.Offset);
			relPos -= m_ScreenCenter;
			// A point behind the camera has negative z and projects mirrored, so x and y are
			// flipped to point the arrow the right way, and such a point always goes to the edge.
			bool flag = relPos.z < 0f;
			if (flag)
			{
				relPos.x = 0f - relPos.x;
				relPos.y = 0f - relPos.y;
			}
			if (!flag && m_BordersRect.Contains(relPos))
			{
				relPos += m_ScreenCenter;
				node.SetLocation(new Vector2(relPos.x, relPos.y), Quaternion.identity);
				continue;
			}
			Vector2 v;
			float num2 = Mathf.Atan2(relPos.y, relPos.x);
			// Example on the 1920 by 1080 screen: a relative point of 2000, 100 has angle about
			// 0.05, inside the right sector, so the arrow lands where the right edge meets the
			// ray, about 768, 38.4, or 1728, 578.4 once the center is added back.
			if (num2 <= m_AngleToCornerUR && num2 >= m_AngleToCornerDR)
			{
				v = LineIntersection(new Vector2(m_BordersRect.xMax, m_BordersRect.yMin), new Vector2(m_BordersRect.xMax, m_BordersRect.yMax), TransUtil.V2Zero, new Vector2(1000f * Mathf.Cos(num2), 1000f * Mathf.Sin(num2)));
			}
			else if (num2 <= m_AngleToCornerUL && num2 > m_AngleToCornerUR)
			{
				v = LineIntersection(new Vector2(m_BordersRect.xMin, m_BordersRect.yMax), new Vector2(m_BordersRect.xMax, m_BordersRect.yMax), TransUtil.V2Zero, new Vector2(1000f * Mathf.Cos(num2), 1000f * Mathf.Sin(num2)));
			}
			else if (num2 >= m_AngleToCornerDL && num2 < m_AngleToCornerDR)
			{
				v = LineIntersection(new Vector2(m_BordersRect.xMin, m_BordersRect.yMin), new Vector2(m_BordersRect.xMax, m_BordersRect.yMin), TransUtil.V2Zero, new Vector2(1000f * Mathf.Cos(num2), 1000f * Mathf.Sin(num2)));
			}
			else
			{
				v = MathUtils.LineIntersection2D(new Vector2(m_BordersRect.xMin, m_BordersRect.yMin), new Vector2(m_BordersRect.xMin, m_BordersRect.yMax), TransUtil.V2Zero, new Vector2(1000f * Mathf.Cos(num2), 1000f * Mathf.Sin(num2)));
			}
			v.x += m_ScreenCenter.x;
			v.y += m_ScreenCenter.y;
			node.SetLocation(v, Quaternion.identity);
		}
	}
}
