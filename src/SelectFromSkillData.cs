/*
 * Holds the inspector references for a skill list (its item prefab, table, scroll view and item
 * controllers) and has no behavior of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectFromSkillData : MonoBehaviour
{
    public GameObject ListItemSkillPrefab;
    public UITable table;
    public List<ListItemSkillCtrl> ListItemSkills;
    public UIScrollView scrollView;

    public SelectFromSkillData()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
