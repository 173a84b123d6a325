using System.Collections.Generic;
using Survival.Interface.Game.Pet;
using UnityEngine;

/// <summary>
/// The pet tab: a list with a row (PanelPetTemplate, copied from template under content) for each
/// animal that can be tamed, and the tame panel showing the selected one.
/// </summary>
public class PanelPet : MonoBehaviour
{
    public PanelPetTame panelPetTame;
    public PanelPetTemplate template;
    public RectTransform content;

    List<PanelPetTemplate> childObject = new List<PanelPetTemplate>();
    int selectId;

    void OnEnable()
    {
        UpdateChild();
    }

    void OnDisable()
    {
        foreach (var child in childObject)
        {
            child.HideImage();
        }
    }

    /// <summary>
    /// Refreshes every row's status and shows the selected pet again.
    /// </summary>
    public void UpdateChild()
    {
        int i = 0;
        foreach (NPCTemplate npc in ParseObjects.instance.npcs.NPCs)
        {
            if (npc.tame.count <= 0)
            {
                continue;
            }
            PanelPetTemplate child = GetChild(i);
            child.name = "Pet" + npc.name;
            child.Set(i, npc);
            child.LoadImage();
            child.UpdateData();
            i++;
        }
        if (i > 0)
        {
            SelectSlot(selectId < i ? selectId : 0);
        }
    }

    public void SelectSlot(int id)
    {
        selectId = id;
        foreach (var child in childObject)
        {
            child.Select(child.id == id);
        }
        panelPetTame.Set(childObject[id].npc);
    }

    PanelPetTemplate GetChild(int i)
    {
        while (i >= childObject.Count)
        {
            PanelPetTemplate row = Instantiate(template, content);
            row.gameObject.SetActive(true);
            row.panelPet = this;
            childObject.Add(row);
        }
        return childObject[i];
    }
}
