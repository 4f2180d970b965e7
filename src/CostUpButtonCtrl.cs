/*
 * Shows a cost on its label, can hide itself, and opens the status allocation page when asked.
 */
using System.Collections;
using UnityEngine;

public class CostUpButtonCtrl : MonoBehaviour
{
  public UILabel CostLabel;

  public void Init(int cost)
  {
    this.CostLabel.text = cost.ToString();
  }

  public void Hide()
  {
    this.gameObject.SetActive(false);
  }

  public void GoCostUp()
  {
    WhSingletonMonoBehaviour<PageManager>.Instance.Go("Prefab/Page/StatusAllocatePage", PageManager.ANIME.Black, (Hashtable) null, PageManager.REFRESH_TYPE.Force, false, true);
  }
}
