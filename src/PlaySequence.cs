/*
 * Spawns prefabs one after another by taking each paired delay and prefab from the front of the
 * lists and rescheduling itself through Invoke.
 */
using UnityEngine;
using System.Collections.Generic;

//指定したdelayで指定したGameObject(Particle)を生成するスクリプト
public class PlaySequence : MonoBehaviour {

    public List<GameObject> EffectPrefabs;
    public List<float> DelayTimes;

    private GameObject effectPrefab;

	// Use this for initialization
	void Start () {
        PrepareInvoke();
	}
	
	private void Play()
    {
        // Instantiates the prefab picked by the last PrepareInvoke, then queues the next one.
        GameObject.Instantiate(effectPrefab);
        PrepareInvoke();
    }

    private void PrepareInvoke()
    {
        if (DelayTimes.Count > 0)
        {
            // Delays count from the previous spawn: delays 1 and 2 spawn at 1 s and 3 s, and the
            // drained lists make the sequence run once.
            var time = DelayTimes[0];
            effectPrefab = EffectPrefabs[0];
            DelayTimes.RemoveAt(0);
            EffectPrefabs.RemoveAt(0);
            Invoke("Play", time);
        }
    }
}
