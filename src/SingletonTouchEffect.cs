using UnityEngine;

/// <summary>
/// SingletonTouchEffect.cs
/// タッチエフェクト初期化処理
/// </summary>
public class SingletonTouchEffect : WhSingletonMonoBehaviour<SingletonTouchEffect>
{
}
