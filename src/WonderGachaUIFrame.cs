/*
 * Drives the gacha frame UI. Plain setters write remaining counts to the labels, and the icon
 * setters choose a texture request by the prize object's runtime type (card, beast or item) and
 * run it as a coroutine. StartAnimation enables and plays the frame's own animator, which Start
 * disables. Each label animation swells the label, swaps in the new number at the swell's peak,
 * then shrinks it back.
 */
using UnityEngine;
using System.Collections;

public class WonderGachaUIFrame : MonoBehaviour
{
    //残り数
    [SerializeField]
    private UILabel m_LabelRemainAll;

    //当たり数
    [SerializeField]
    private UILabel m_LabelRemainSpecial;

    //当たり数
    [SerializeField]
    private UILabel m_LabelRemainFirst;


    //アイテム画像
    [SerializeField]
    private UITexture m_TextureFirstIcon;
    [SerializeField]
    private UITexture m_TextureSpecialIcon;

    //Remainリマインド全体の数値アニメーションは各メソッドで行う


    [SerializeField]
    private Animator m_AnimatorSpecialLabel;
    [SerializeField]
    private Animator m_AnimatorFirstLabel;
    [SerializeField]
    private Animator m_AnimatorRemainAllLabel;

    /// <summary>
    /// Clip names played on the frame animator and on the three label animators.
    /// </summary>
    readonly string m_AnimName_FlameEnter = "WonderUIFlameEnter";
    readonly string m_AnimName_Label_NumSwell = "WonderUIFlameNumSwell";
    readonly string m_AnimName_Label_NumShrivel = "WonderUIFlameNumShrivel";



    Animator m_Animator;

    void Start()
    {
        //初回はオフ
        m_Animator = gameObject.GetComponent<Animator>();
        // With the animator disabled, the frame holds its initial pose until StartAnimation
        // enables it.
        m_Animator.enabled = false;

    }

    // Update is called once per frame
    void Update()
    {

    }


    //UI数値セット
    public void SetRemainAll(int num)
    {
        m_LabelRemainAll.text = num.ToString();
    }

    public void SetRemainSepecial(int num)
    {
        m_LabelRemainSpecial.text = num.ToString();
    }  
    public void SetRemainFirst(int num)
    {
        m_LabelRemainFirst.text = num.ToString();
    }


    /// <summary>
    /// The type test is an exact match, so a subclass of Card, Beast or Item gets no icon; null or
    /// any other type leaves the texture unchanged.
    /// </summary>
    public void SetTextureSpecialIcon(object obj)
    {

        if (obj == null) return;
        var type = obj.GetType();
        Debug.Log("Special Type:" + type);
        if (type == typeof(Card))
        {
            var unit = (Card)obj;
            StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(unit, CARD_PING_TYPE.Combined, m_TextureSpecialIcon));
        }
        else if (type == typeof(Beast))
        {
            var unit = (Beast)obj;
            StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(unit, BEAST_PING_TYPE.Combined, m_TextureSpecialIcon));

        }
        else if (type == typeof(Item))
        {
            var unit = (Item)obj;
            StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(unit, ICON_PING_TYPE.Small, m_TextureSpecialIcon));

        }

    }

    /// <summary>
    /// Same dispatch as SetTextureSpecialIcon, but it loads into the first-rarity texture.
    /// </summary>
    public void SetTextureFirstIcon(object obj)
    {
        if (obj == null) return;
        var type = obj.GetType();
        Debug.Log("Special Type:" + type);
        if (type == typeof(Card))
        {
            var unit = (Card)obj;
            StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(unit, CARD_PING_TYPE.Combined, m_TextureFirstIcon));
        }
        else if (type == typeof(Beast))
        {
            var unit = (Beast)obj;
            StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(unit, BEAST_PING_TYPE.Combined, m_TextureFirstIcon));

        }
        else if (type == typeof(Item))
        {
            var unit = (Item)obj;
            StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(unit, ICON_PING_TYPE.Small, m_TextureFirstIcon));

        }
    }

    public void StartAnimation()
    {
        m_Animator.enabled = true;
        m_Animator.Play(m_AnimName_FlameEnter);
    }


    public void StartAnimationSpecialLabel(int num)
    {
        StartCoroutine(specialLabelAnimationSeq(num));
    }


    /// <summary>
    /// The number changes 0.35 s into the swell, while the label is enlarged; the whole sequence
    /// takes 0.7 s, inside the 1.5 s the manager waits before ending.
    /// </summary>
    IEnumerator specialLabelAnimationSeq(int num)
    {
        m_AnimatorSpecialLabel.enabled = true;
        m_AnimatorSpecialLabel.Play(m_AnimName_Label_NumSwell);
        yield return new WaitForSeconds(0.35f);
        m_LabelRemainSpecial.text = num.ToString();

        m_AnimatorSpecialLabel.Play(m_AnimName_Label_NumShrivel);
        yield return new WaitForSeconds(0.35f);
    }

    public void StartAnimationFirstLabel(int num)
    {
        StartCoroutine(firstLabelAnimationSeq(num));
    }


    /// <summary>
    /// Same swell, swap and shrink timing as the special label.
    /// </summary>
    IEnumerator firstLabelAnimationSeq(int num)
    {
        m_AnimatorFirstLabel.enabled = true;
        m_AnimatorFirstLabel.Play(m_AnimName_Label_NumSwell);
        yield return new WaitForSeconds(0.35f);
        m_LabelRemainFirst.text = num.ToString();
        m_AnimatorFirstLabel.Play(m_AnimName_Label_NumShrivel);
        yield return new WaitForSeconds(0.35f);
    }


    public void StartAnimationRemainAllLabel(int num)
    {
        StartCoroutine(remainALLLabelAnimationSeq(num));
    }
    

    /// <summary>
    /// Same timing again, applied to the overall remaining label.
    /// </summary>
    IEnumerator remainALLLabelAnimationSeq(int num)
    {
        m_AnimatorRemainAllLabel.enabled = true;
        m_AnimatorRemainAllLabel.Play(m_AnimName_Label_NumSwell);
        yield return new WaitForSeconds(0.35f);
        m_LabelRemainAll.text = num.ToString();
        m_AnimatorRemainAllLabel.Play(m_AnimName_Label_NumShrivel);
        yield return new WaitForSeconds(0.35f);
    }
}
