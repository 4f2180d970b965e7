using System.Collections;
using UnityEngine;

/// <summary>
/// ホームに出るスライム (UserSlime, EventSlime, ScoutSlime).
/// </summary>
public interface MySlime
{
	int Ap { get; }
	int? Exp { get; }
	int Weight { get; }
	Slime Slime { get; }
	Hashtable DropItem();
	GameObject Init(GameObject parent, GameObject prefab);
	void Lockon(int partitionId);
}
