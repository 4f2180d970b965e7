using UnityEngine;
using System.Collections.Generic;
using System;

public static class TransformExt
{
		
	 /// <summary>
	 /// Set the localPosition x.
	 /// </summary>
	 /// <param name="transform">Transform.</param>
	 /// <param name="x">The x coordinate.</param>	
	 public static void SetLocalX(this Transform transform, float x) {
	 	Vector3 v = new Vector3( x, transform.localPosition.y, transform.localPosition.z );
		transform.localPosition = v;
	 }
	
	 /// <summary>
	 /// Set the localPosition y.
	 /// </summary>
	 /// <param name="transform">Transform.</param>
	 /// <param name="y">The y coordinate.</param>	
	 public static void SetLocalY(this Transform transform, float y) {
	 	Vector3 v;
		v = new Vector3( transform.localPosition.x, y, transform.localPosition.z );
		transform.localPosition = v;
	 }
	
	 /// <summary>
	 /// Set the localPosition z.
	 /// </summary>
	 /// <param name="transform">Transform.</param>
	 /// <param name="z">The z coordinate.</param>	
	 public static void SetLocalZ(this Transform transform, float z) {
	 	Vector3 v;
		v = new Vector3( transform.localPosition.x, transform.localPosition.y, z );
		transform.localPosition = v;
	 }
	 /// <summary>
	 /// Set the localRotation eulerAngle x.
	 /// </summary>
	 /// <param name="transform">Transform.</param>
	 /// <param name="x">The x euler angle.</param>		
	 public static void SetLocalEulerAngleX(this Transform transform, float x) {
	 	Vector3 v = new Vector3( x, transform.localEulerAngles.y, transform.localEulerAngles.z );
		transform.localEulerAngles = v;
	 }
	
	 /// <summary>
	 /// Set the localRotation eulerAngle y.
	 /// </summary>
	 /// <param name="transform">Transform.</param>
	 /// <param name="y">The y euler angle.</param>		
	 public static void SetLocalEulerAngleY( this Transform transform, float y) {
	 	Vector3 v;
		v = new Vector3( transform.localEulerAngles.x, y, transform.localEulerAngles.z );
		transform.localEulerAngles = v;
	 }
	
	 /// <summary>
	 /// Set the localRotation eulerAngle z.
	 /// </summary>
	 /// <param name="transform">Transform.</param>
	 /// <param name="z">The z euler angle.</param>		
	 public static void SetLocalEulerAngleZ( this Transform transform, float z) {
	 	Vector3 v;
		v = new Vector3( transform.localEulerAngles.x, transform.localEulerAngles.y, z );
		transform.localEulerAngles = v;
	 }
	 /// <summary>
	 /// Set the localScale x.
	 /// </summary>
	 /// <param name="transform">Transform.</param>
	 /// <param name="x">The x Scale.</param>
	 public static void SetLocalScaleX(this Transform transform, float x) {
	 	Vector3 v = new Vector3( x, transform.localScale.y, transform.localScale.z );
		transform.localScale = v;
	 }
	
	 /// <summary>
	 /// Set the localScale y.
	 /// </summary>
	 /// <param name="transform">Transform.</param>
	 /// <param name="y">The y Scale.</param>
	 public static void SetLocalScaleY( this Transform transform, float y) {
	 	Vector3 v;
		v = new Vector3( transform.localScale.x, y, transform.localScale.z );
		transform.localScale = v;
	 }
	
	 /// <summary>
	 /// Set the localScale z.
	 /// </summary>
	 /// <param name="transform">Transform.</param>
	 /// <param name="z">The z Scale.</param>
	 public static void SetLocalScaleZ (this Transform transform, float z) {
	 	Vector3 v;
		v = new Vector3( transform.localScale.x, transform.localScale.y, z );
		transform.localScale = v;
	 }
	
	/// <summary>
	/// ソート済みの子を取得
	/// </summary>
	/// <returns>The children.</returns>
	/// <param name="transform">Transform.</param>
	/// <param name="asc">ソートが昇順か降順か</param>
	public static List<Transform> GetChildren(this Transform transform, bool asc = true)
	{
		var ret = new List<Transform>();
		foreach( var c in transform){
			ret.Add((c as Transform));
		}
		if(asc){
			// The names are compared as strings, so "10" sorts before "2".
			return ret.SortBy( a => a.name );
		}
		ret = ret.SortBy( a => a.name );
		// Reverse works in place on the sorted copy.
		ret.Reverse();
		return ret;
	}

}
