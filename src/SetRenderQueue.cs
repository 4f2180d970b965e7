using UnityEngine;

/// <summary>
/// Override/set render queues on Renderer materials.
/// </summary>
[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
  [SerializeField]
  protected int[] m_queues = new int[] { 3000 };	// array of queue overrides

  protected void Awake()
  {

    // Queues map to materials by index. Extra entries on either side are ignored, and 3000 is
    // Unity's Transparent queue.
    Material[] materials = renderer.materials;
    for( int i = 0; i < materials.Length && i < m_queues.Length; ++ i )
    {
	  materials[i].renderQueue = m_queues[i];
    }
  }
}
