using UnityEngine;

/// <summary>
/// シングルトンを子に持つルートオブジェクト.
/// </summary>
public class WhSingletonRoot : MonoBehaviour
{
}
