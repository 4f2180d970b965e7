// Stand-in for NGUI's layout and scrolling (UIGrid, UITable, UIScrollView, UICenterOnChild, drag helpers): no bounds are measured.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;
	public bool hideInactive;

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform) if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		return list;
	}

	public void Reposition() { Lay(GetChildList()); }

	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (!list.Remove(t)) return false;
		Lay(list);
		return true;
	}

	// 横並び、maxPerLine 個で折り返す
	void Lay(List<Transform> list)
	{
		// Horizontal only here; NGUI's UIGrid also honours an arrangement and a sorting setting.
		for (int i = 0; i < list.Count; ++i)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
			list[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, list[i].localPosition.z);
		}
	}
}

public class UITable : UIWidgetContainer
{
	public bool hideInactive = true;

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform) if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		return list;
	}

	/// <summary>
	/// Empty in this stub; NGUI's UITable lays children out by their measured bounds.
	/// </summary>
	public void Reposition() { }
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public UICenterOnChild centerOnChild;
	public Vector3 currentMomentum;
	public bool disableDragIfFits;
	public OnDragNotification onDragStarted, onDragFinished, onMomentumMove, onStoppedMoving;
	Vector3 mOrigin;
	bool mMoved;

	public void MoveRelative(Vector3 relative)
	{
		if (!mMoved) { mOrigin = transform.localPosition; mMoved = true; }
		transform.localPosition = transform.localPosition + relative;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset = p.clipOffset - new Vector2(relative.x, relative.y);
	}

	public void ResetPosition()
	{
		// Returns the view to where it stood before its first MoveRelative, while NGUI's moves it
		// to the start of its content bounds.
		if (mMoved) MoveRelative(mOrigin - transform.localPosition);
		currentMomentum = Vector3.zero;
	}

	/// <summary>
	/// These two do nothing here, unlike NGUI's.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars) { }
	public void UpdatePosition() { }
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;
	public GameObject centeredObject { get; private set; }

	// パネル中心 (スクロールビューの原点) に一番近い子に合わせる
	public void Recenter()
	{
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		Vector3 offset = transform.localPosition + (sv != null && sv.transform != transform ? sv.transform.localPosition : Vector3.zero);
		Transform best = null;
		float min = float.MaxValue;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.localPosition + offset).magnitude;
			if (d < min) { min = d; best = t; }
		}
		if (best == null) return;
		if (sv != null) { Vector3 p = best.localPosition + offset; sv.MoveRelative(new Vector3(-p.x, -p.y, 0f)); }
		centeredObject = best.gameObject;
		if (onCenter != null) onCenter(centeredObject);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}

public class UIDraggableCamera : MonoBehaviour { }
