/*
 * Spawns hit and death effect prefabs on a target and moves objects along a Bezier curve. Each
 * effect method loads its prefab by path, instantiates it and parents it to the target with zero
 * local offset and unit scale, so the effect follows the target. MoveAlongBezier is a coroutine
 * that, each frame, turns elapsed time into a curve parameter. GetPositionByBezier then reduces
 * the control points level by level to a single position.
 */
using UnityEngine;
using System.Collections;
using StructList = System.Collections.Generic.List<GuildEffectManager.Point>;
using IStructList = System.Collections.Generic.IList<GuildEffectManager.Point>;

public class GuildEffectManager : MonoBehaviour
{
	private static GuildEffectManager _Instance;
	public static GuildEffectManager Instance {
		get {
			if(_Instance == null) {
				_Instance = FindObjectOfType(typeof(GuildEffectManager)) as GuildEffectManager;
			}
			return _Instance;
		}
	}

	public bool IsTest;
	public int TestComboCount = 3;
	public float ADEAD_SKILL_FROM_CUTIN_SEC = 0.3f; // カットインから何秒で演出を出す？
	public float HideUIHosei;
	public float ComboCutinHosei;
	public float SkillCutinHosei;
	public float SkillCameraAnimationHosei;
	public float ShowUIHosei;

	public void DamagedPlayEffect(UITexture player)
	{
		GameObject effePrefab = ResourceUtil.LoadPrefab("Prefab/Guild/Effect/Skill/ef_HitAssaultP");
		GameObject effe = Instantiate(effePrefab) as GameObject;

		effe.transform.parent = player.transform;
		effe.transform.localPosition = new Vector3(0,0,0);
		effe.transform.localScale = new Vector3(1,1,1);
	}

	public void DiePlayEffect(UITexture player)
	{
		GameObject effePrefab = ResourceUtil.LoadPrefab("Prefab/Guild/Effect/Skill/ef_DiePly");
		GameObject effe = Instantiate(effePrefab) as GameObject;

		effe.transform.parent = player.transform;
		effe.transform.localPosition = new Vector3(0,0,0);
		effe.transform.localScale = new Vector3(1,1,1);
	}

	public void DamagedEneEffect(GameObject enemy)
	{
		GameObject effePrefab = ResourceUtil.LoadPrefab("Prefab/Guild/Effect/Skill/ef_HitAssaultE");
		GameObject effe = Instantiate(effePrefab) as GameObject;

		effe.transform.parent = enemy.transform;
		effe.transform.localPosition = new Vector3(0,0,0);
		effe.transform.localScale = new Vector3(1,1,1);
	}

	public void DieEneEffect(GameObject enemy)
	{
		GameObject effePrefab = ResourceUtil.LoadPrefab("Prefab/Guild/Effect/Skill/ef_DieEne");
		GameObject effe = Instantiate(effePrefab) as GameObject;

		effe.transform.parent = enemy.transform;
		effe.transform.localPosition = new Vector3(0,0,0);
		effe.transform.localScale = new Vector3(1,1,1);
	}

	/// <summary>
	/// Must be run with StartCoroutine. The parameter t is elapsed time over duration. Once t
	/// passes 1 the callback runs and the loop ends, so the last frame may stop short of the final
	/// point. Positions are local, with z set to 0.
	/// </summary>
	public IEnumerator MoveAlongBezier(GameObject obj, IStructList controlPoints, float duration, System.Action callback = null)
	{
		var currentTime = 0f;

		while(true)
		{
			currentTime += Time.deltaTime;
			var tmp = currentTime / duration;

			if(tmp > 1f)
			{
				if(callback != null)
				{
					callback();
				}
				yield break;
			}

			Point p = GetPositionByBezier(controlPoints, tmp);
			obj.transform.localPosition = new Vector3(p.x, p.y, 0);

			yield return 0;
		}
	}
		
	/// <summary>
	/// Splits p1 to p2 in the ratio m:n. With m = t and n = 1 - t the sum is 1, so (0,0) and (10,0)
	/// at t = 0.3 give (3,0).
	/// </summary>
	private Point innerPoint(Point p1, Point p2, float m, float n)
	{
		var x = (n * p1.x + m * p2.x) / (m + n);
		var y = (n * p1.y + m * p2.y) / (m + n);

		return new Point { x = x, y = y };
	}

	/// <summary>
	/// Needs at least one control point. Each pass replaces n points with n - 1 inner points until
	/// one remains. For example, (0,0), (10,0) and (10,10) at t = 0.5 give (5,0) and (10,5), then
	/// (7.5,2.5).
	/// </summary>
	public Point GetPositionByBezier(IStructList controlPoints, float t)
	{
		var m = t;
		var n = 1f - t;

		// 結果が出たら返すべ
		if(controlPoints.Count == 1)
		{
			return controlPoints[0];
		}

		// 内側の点を計算した結果を保存するリスト
		IStructList keisanPoints = new StructList();

		// 内側の点の計算
		for(var i = 0; i < controlPoints.Count - 1; i++)
		{
			keisanPoints.Add(innerPoint(controlPoints[i], controlPoints[i+1], m, n));
		}

		// それじゃもう一回計算しましょうね
		return GetPositionByBezier(keisanPoints, t);
	}
		
	public struct Point
	{
		public float x;
		public float y;
	}
}
