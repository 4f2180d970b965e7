/*
 * Fills one row of a before-and-after list: a title, the starting value, and the resulting value.
 * The result is shown either with the up label and arrow or with the down label and arrow, chosen
 * by toNumColor.
 */
using UnityEngine;

public class ConfirmUseHomePointListItemCtrl : MonoBehaviour {

    public class Param {
        public string title;
        public string fromNumStr;
        public string toNumStr;
        public TO_NUM_COLOR toNumColor;
    }

    public enum TO_NUM_COLOR {
        Up,
        Down,
    }
    private Param listParam;
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UILabel fromNumLabel;
    [SerializeField] private UILabel toNumUpLabel;
    [SerializeField] private UILabel toNumDownLabel;
    [SerializeField] private GameObject arrowUp;
    [SerializeField] private GameObject arrowDown;

    void Start() {
    }

    void Update() {
    }

    public void Init(Param listParam) {
        this.listParam = listParam;
        this.titleLabel.text = listParam.title;
        this.fromNumLabel.text = listParam.fromNumStr;
        // Only the chosen pair is activated and nothing is deactivated, so the other pair keeps
        // whatever state the prefab gives it; a second Init with the other color would leave both
        // showing.
        if (listParam.toNumColor == TO_NUM_COLOR.Up) {
            this.toNumUpLabel.gameObject.SetActive(true);
            this.toNumUpLabel.text =  listParam.toNumStr;
            this.arrowUp.gameObject.SetActive(true);
        } else if (listParam.toNumColor == TO_NUM_COLOR.Down) {
            this.toNumDownLabel.gameObject.SetActive(true);
            this.toNumDownLabel.text = listParam.toNumStr;
            this.arrowDown.gameObject.SetActive(true);
        }
    }
}
