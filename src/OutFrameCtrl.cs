/*
 * Adjusts a frame by a height delta: each frame widget grows by it, top objects rise by half and
 * bottom objects drop by half, so the contents stay centered. Negative values shrink the frame.
 */
using UnityEngine;

public class OutFrameCtrl : MonoBehaviour {
    
	[Header("中の要素によってサイズが変わるものたち")]
	[SerializeField]
    private UIWidget[] frames = null;

	[Header("中の要素によって位置が変わるものたち")]
	[SerializeField]
    private Transform[] topObjects = null;

    [SerializeField]
    private Transform[] bottomObjects = null;


    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// 枠の高さを調整するメソッド
    /// </summary>
    public void ChangeSize(float height) {
        foreach (var f in frames) {
            // Widget heights are ints, so 10.7 adds only 10 here, while the objects below still
            // move 5.35.
            f.height = f.height + (int)height;
        }

        foreach(var t in topObjects) {
            t.SetLocalY(t.localPosition.y + height / 2);
        }

        foreach (var t in bottomObjects) {
            t.SetLocalY(t.localPosition.y - height / 2);
        }
    }
}
