/*
 * Singleton helper that runs timing and motion work for other code: delayed callbacks through
 * spawned prefab objects, waiting on a list of coroutines, and frame-by-frame linear movement or
 * value stepping. The coroutines run on this object, and the returned Coroutine handles can be
 * yielded by callers.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class AsyncManager : WhSingletonMonoBehaviour<AsyncManager>
{

	public GameObject callbackObjectPrefab;

	/// <summary>
	/// 一定時間待機したあとにコールバックを返す
	/// </summary>
	/// <param name="delayTime">時間(s)</param>
	/// <param name="callback">時間見たら呼ばれるやつ</param>
	public void Delay(float delayTime, Action callback)
	{
        // Each call spawns a new object under a shared "callbacks" parent, which is found by name
        // or created from "Prefab/Empty". The delay and callback are then handed to its
        // CallbackObject.
        var go = Instantiate(callbackObjectPrefab) as GameObject;

        var callbacks = GameObject.Find("callbacks");
        if (callbacks == null)
        {
            var emptyPrefab = ResourceUtil.LoadPrefab("Prefab/Empty");
            callbacks = Instantiate(emptyPrefab) as GameObject;
            callbacks.name = "callbacks";
        }

        go.transform.parent = callbacks.transform;
        go.GetComponent<CallbackObject>().delaytime = delayTime;
        go.GetComponent<CallbackObject>().callback = callback;
	}

	/// <summary>
	/// コルーチンのリストをすべて待つコルーチンを作りだす
	/// </summary>
	/// <returns>The coroutines.</returns>
	/// <param name="coroutines">Coroutines.</param>
	public Coroutine StartWaitCoroutines(List<Coroutine> coroutines)
	{

		return StartCoroutine(WaitCoroutines(coroutines));
	}

	/// <summary>
	/// すべてのコルーチンが終了するのを待つ
	/// </summary>
	/// <returns>The coroutines.</returns>
	/// <param name="coroutines">Coroutines.</param>
	IEnumerator WaitCoroutines(List<Coroutine> coroutines)
	{
		// Waits on each coroutine in list order. Since they already run at the same time, this
		// ends once all of them have finished.
		foreach (var coroutine in coroutines)
		{
			yield return coroutine;
		}
	}

	// ------- 移動系 ---------
	public Coroutine StartToWorldPosition(GameObject obj, float duration, Vector3 to)
	{
		return StartCoroutine(ToWorldPosition(obj, duration, to));
	}

	/// <summary>
	/// オブジェクトを指定時間かけてワールド座標の指定位置まで移動させる
	/// </summary>
	/// <param name="obj">移動させるオブジェクト.</param>
	/// <param name="duration">時間(s).</param>
	/// <param name="to">移動先.</param>
	public IEnumerator ToWorldPosition(GameObject obj, float duration, Vector3 to)
	{
		var elapsedDuration = 0f;
		var initPos = obj.transform.position;
		// Moves along a straight line by the fraction of elapsed time. With duration 1 and frames
		// of 0.3 s, the fractions are 0, 0.3, 0.6 and 0.9, and the line after the loop then snaps
		// to the target.
		while (elapsedDuration <= duration)
		{
			obj.transform.position = initPos + ((to - initPos) * (elapsedDuration / duration));
			elapsedDuration += Time.deltaTime;
			yield return null;
		}

		obj.transform.position = to;
	}

	public Coroutine StartToPosition(GameObject obj, float duration, Vector3 to)
	{
		return StartCoroutine(ToPosition(obj, duration, to));
	}

	/// <summary>
	/// オブジェクトを指定時間かけてローカル座標の指定位置まで移動させる
	/// </summary>
	/// <param name="obj">移動させるオブジェクト.</param>
	/// <param name="duration">時間(s).</param>
	/// <param name="to">移動先.</param>
	public IEnumerator ToPosition(GameObject obj, float duration, Vector3 to)
	{
		var elapsedDuration = 0f;
		var initPos = obj.transform.localPosition;
		while (elapsedDuration <= duration)
		{
      // The local variant stops silently if the object is destroyed mid-move, leaving it wherever
      // it was.
      if(obj == null){
        yield break;
      }
			obj.transform.localPosition = initPos + ((to - initPos) * (elapsedDuration / duration));
			elapsedDuration += Time.deltaTime;
			yield return null;
		}

		obj.transform.localPosition = to;
	}

	private Coroutine to(float duration, float from, float to, Action<float> callback){
		return StartCoroutine(toImpl(duration, from, to, callback));
	}

	private IEnumerator toImpl(float duration, float from, float to, Action<float> callback){
		var elapsedDuration = 0f;
		while (elapsedDuration <= duration)
		{
			// Passes the distance covered so far, |to − from| × fraction, not a value between from
			// and to. For from 10, to 4 at halfway, it passes 3. There is no final call at the
			// full amount.
			callback( Mathf.Abs( to - from ) * (elapsedDuration / duration));
			elapsedDuration += Time.deltaTime;
			yield return null;
		}
	}
}
