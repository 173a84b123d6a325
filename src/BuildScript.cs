using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Build mode. The panel lists the building items in the bag with their counts; the picked one's
/// ghost goes where the ground is tapped, facing away from the camera, and Place builds it there. A
/// tap on a placed building selects it for Remove.
/// </summary>
public class BuildScript : MonoBehaviour
{
    public Transform ghost;
    public Transform content;
    public GameObject template;
    public Button btnPlace, btnRemove;

    ItemTemplate selectItem;
    BuildBlock selectBuilding;

    void OnEnable()
    {
        selectItem = null;
        selectBuilding = null;
        ghost.gameObject.SetActive(false);
        Refresh();
        Events.instance.AddListener<EventItemUpdateCount>(OnBagChange);
        Events.instance.AddListener<EventItemDelete>(OnBagChange);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<EventItemUpdateCount>(OnBagChange);
        Events.instance.RemoveListener<EventItemDelete>(OnBagChange);
    }

    // The rows and Place follow the bag, also when it changes in the bag panel over build mode.
    void OnBagChange(GameEvent e)
    {
        Refresh();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        RaycastHit hit;
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(eventData.position), out hit, Mathf.Infinity, LayerMask.GetMask("Terrain", "Buildings")))
            return;
        selectBuilding = hit.transform.GetComponent<BuildBlock>();
        if (selectItem != null && hit.transform.gameObject.layer == LayerMask.NameToLayer("Terrain"))
        {
            ghost.position = hit.point;
            ghost.rotation = Quaternion.Euler(0, Camera.main.transform.rotation.eulerAngles.y, 0);
            ghost.gameObject.SetActive(true);
        }
        Refresh();
    }

    public void Place()
    {
        MyPlayer.instance.BuildingSpawn(selectItem.itemId, NewId(), ghost.position, Mathf.RoundToInt(ghost.rotation.eulerAngles.y));
        ghost.gameObject.SetActive(false);
        Refresh();
    }

    public void Remove()
    {
        MyPlayer.instance.BuildingDespawn(selectBuilding.id);
        selectBuilding = null;
        Refresh();
    }

    void Select(ItemTemplate item)
    {
        selectItem = item;
        Refresh();
    }

    // One row a building item in the bag: its icon and how many.
    void Refresh()
    {
        var bag = MyPlayer.instance.items;
        if (selectItem != null && bag.GetItemCountByTemplateId(selectItem.itemId) == 0)
        {
            selectItem = null;
            ghost.gameObject.SetActive(false);
        }
        foreach (Transform row in content)
            Destroy(row.gameObject);
        foreach (var item in bag.Items.Select(i => i.itemInfo).Where(i => i.type == WeaponType.Building).Distinct())
        {
            var row = Instantiate(template, content);
            row.name = item.itemName;
            row.SetActive(true);
            row.transform.Find("Icon").GetComponent<Image>().sprite = item.GetIcon();
            row.transform.Find("Count").GetComponent<Text>().text = bag.GetItemCountByTemplateId(item.itemId).ToString();
            row.GetComponent<Button>().onClick.AddListener(() => Select(item));
        }
        btnPlace.interactable = selectItem != null && ghost.gameObject.activeSelf;
        btnRemove.interactable = selectBuilding != null;
    }

    // Past the scene's own chests and on from the builds so far, so that a new chest never shares
    // its box with a chest in another region.
    static int NewId()
    {
        var player = MyPlayer.instance;
        int id = 1000 + player.statistic.Builds;
        while (player.buildings.GetBuildings().ContainsKey(id) || player.playerChest.boxs.ContainsKey(id))
            id++;
        return id;
    }
}
