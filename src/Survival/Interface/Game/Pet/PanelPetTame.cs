/*
 * Shows the detail panel for one tameable pet: a rotatable 3D preview, name, HP, attack, colour
 * tiles, and the buy, revive, colour-purchase and call/dismiss actions. Set must run first,
 * because it stores the npc and chosen colour that every other method reads. It then picks the
 * preview colour, fills the texts and lets UpdateBtn choose between the tamed, dead and untamed
 * layouts. Preview models are cached in NpcPrefabs and colour tiles are pooled in childObject, so
 * switching pets reuses both. Purchases change MyPlayer's items, gold or pet collection, then ask
 * panelPet to refresh its list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
    public class PanelPetTame : MonoBehaviour
    {
        public Text txtName;
        public Transform NpcParent;
        /// <summary>
        /// Model currently active in the preview. SetColor compares its name against npc to decide
        /// whether to swap it.
        /// </summary>
        private GameObject CurrentNpc;
        public Camera PetUiCamera;
        public Text txtHP;
        public Text txtDamage;
        public GameObject panelPetWindow;
        public PanelPet panelPet;
        public PanelPetTameBuy panelPetTameBuy;
        public PanelPetInfo panelPetInfo;
        public PanelPetInfoPlace panelPetInfoPlace;
        public GameObject panelBuy;
        /// <summary>
        /// Preview models created by GetNpcPrefab and named after their npc. All of them are
        /// destroyed when the panel is disabled.
        /// </summary>
        public List<GameObject> NpcPrefabs = new List<GameObject>();
        public GameObject btnSelectPet;
        public GameObject btnUnSelectPet;
        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;
        public PanelPetResTimerPanel ResPanel;
        public PetPanelUITouch PetPanelTouch;
        public Button CallButton;
        public Button RecallButton;
        public Button TameButton;
        public Button InfoButton;
        private NPCTemplate npc;
        /// <summary>
        /// Colour being previewed. The colour tiles, the Call/Dismiss choice, BtnBuyColor and
        /// BtnSelectPet all read it.
        /// </summary>
        private NPCColorEnum color;
        /// <summary>
        /// Pool of colour tiles. It only grows, and tiles beyond the current pet's colour count
        /// stay hidden.
        /// </summary>
        private List<PanelPetTameColor> childObject = new List<PanelPetTameColor>();

        [Header("Для туториала")] public Transform _tameArrowPosition;
        public Transform _callArrowPosition;

        private void OnDisable()
        {
            PetUiCamera.enabled = false;
            // CurrentNpc is not reset here. Once the object is destroyed, Unity's overloaded ==
            // treats it as null, so the next SetColor loads a fresh model.
            foreach (var petPrefab in NpcPrefabs)
            {
                Destroy(petPrefab);
            }

            NpcPrefabs.Clear();
            panelPetTameBuy.Hide();
            HideColorImage();
        }

        private void OnEnable()
        {
            PetUiCamera.enabled = true;
        }

        public void Set(NPCTemplate npc)
        {
            panelPetWindow.SetActive(true);
            panelPetInfo.Hide();
            this.npc = npc;
            // The called pet previews in its current colour; any other pet starts at NORMAL.
            if (MyPlayer.instance.pet.id == npc.npc_id)
            {
                SetColor(MyPlayer.instance.pet.color);
            }
            else
            {
                SetColor(NPCColorEnum.NORMAL);
            }

            txtName.text = npc.GetNameLocalization();
            if (MyPlayer.instance.petCollection.isTame(npc.name))
            {
                // The cast truncates the stored HP, so 37.8 of 120 shows as "37/120". An untamed
                // pet shows only the maximum.
                int hp = (int) MyPlayer.instance.petCollection.GetHP(npc.name);
                txtHP.text = string.Format("{0}/{1}", hp, npc.stats.max_hp);
            }
            else
            {
                txtHP.text = string.Format("{0}", npc.stats.max_hp);
            }

            txtDamage.text = npc.stats.attack.ToString();
            // Runs last because SetColor above judged Call/Dismiss from panelBuy as the previous
            // pet left it. UpdateBtn sets panelBuy for this pet and re-evaluates the buttons.
            UpdateBtn();
        }

        /// <summary>
        /// There are three states. Tamed and alive hides the buy panel and shows the colour tiles.
        /// Tamed with HP of 0 or less shows the revive timer as well as the buy panel. Untamed shows
        /// the buy panel only.
        /// </summary>
        private void UpdateBtn()
        {
            if (MyPlayer.instance.petCollection.isTame(npc.name) &&
                MyPlayer.instance.petCollection.GetHP(npc.name) > 0)
            {
                panelPetTameBuy.Hide();
                panelBuy.SetActive(false);
                ResPanel.Hide();
                UpdateColorBtn();
                UpdateSelectPet();
            }
            else
            {
                panelBuy.SetActive(true);
                if (MyPlayer.instance.petCollection.isTame(npc.name) &&
                    !(MyPlayer.instance.petCollection.GetHP(npc.name) > 0))
                    ResPanel.Show(npc);
                else
                    ResPanel.Hide();
                // Fills the item icon and the held/required count for taming or reviving.
                panelPetTameBuy.Set(npc);
                HideColorImage();
                UpdateSelectPet();
            }
        }

        private void UpdateSelectPet()
        {
            // Both buttons hide while the buy panel is up or the current scene disallows pets.
            // Otherwise Dismiss shows only when this npc is the called pet in exactly the
            // previewed colour. For example, a called NORMAL pet previewed in another colour
            // offers Call instead.
            if (panelBuy.activeSelf == true)
            {
                btnSelectPet.SetActive(false);
                btnUnSelectPet.SetActive(false);
            }
            else
            {
                if (SceneIsland.instance.CurrentScene.usePet == false)
                {
                    btnSelectPet.SetActive(false);
                    btnUnSelectPet.SetActive(false);
                }
                else
                {
                    if (MyPlayer.instance.pet.id != npc.npc_id ||
                        (MyPlayer.instance.pet.id == npc.npc_id && MyPlayer.instance.pet.color != color))
                    {
                        btnSelectPet.SetActive(true);
                        btnUnSelectPet.SetActive(false);
                    }
                    else
                    {
                        btnSelectPet.SetActive(false);
                        btnUnSelectPet.SetActive(true);
                    }
                }
            }
        }

        private void UpdateColor()
        {
            // Moves only the tick; costs and icons stay as Set left them.
            for (int i = 0; i < npc.tame.colors.Length; i++)
            {
                GetChild(i).UpdateColor(color);
            }
        }

        /// <summary>
        /// A tile for each of the pet's colours, ticked on the selected one; spare tiles hide.
        /// </summary>
        private void UpdateColorBtn()
        {
            HideColorImage();
            for (int i = 0; i < npc.tame.colors.Length; i++)
            {
                GetChild(i).Set(npc, i, color);
            }
        }

        private void HideColorImage()
        {
            // The count is read first and every index stays below it, so GetChild never creates
            // tiles here.
            int i = 0;
            int count = childObject.Count;
            while (i < count)
            {
                PanelPetTameColor child = GetChild(i);
                child.Hide();
                i++;
            }
        }

        /// <summary>
        /// Keeps the colour for buying and calling, ticks its tile and refreshes Call/Dismiss. The
        /// preview model is swapped only when the shown one belongs to a different npc. If no
        /// prefab is found, CurrentNpc becomes null and no model stays visible.
        /// </summary>
        public void SetColor(NPCColorEnum color)
        {
            this.color = color;
            if (CurrentNpc == null || npc.name != CurrentNpc.name)
            {
                GameObject petPrefab = GetNpcPrefab(npc.name);
                if (petPrefab)
                {
                    petPrefab.SetActive(true);
                }

                if (CurrentNpc)
                {
                    CurrentNpc.SetActive(false);
                }

                CurrentNpc = petPrefab;
                // A new npc has its own colour list, so its tiles are rebuilt. For the same npc,
                // only the tick moves below.
                UpdateColorBtn();
            }
            UpdateColor();
            UpdateSelectPet();
        }

        /// <summary>
        /// Cached models are matched by their whole name, and new copies are renamed to
        /// npc_name so they are found next time. The rotation is reset to 135° so every preview
        /// starts at the same angle.
        /// </summary>
        private GameObject GetNpcPrefab(string npc_name)
        {
            GameObject npcPrefab = NpcPrefabs.Find(x => x.name == npc_name);

            if (npcPrefab != null)
            {
                // Also hands the model to the touch rotator, so drags turn the pet being shown.
                PetPanelTouch.CurrentPet = npcPrefab.transform;
                npcPrefab.transform.rotation = Quaternion.Euler(0f, 135f, 0f);
                return npcPrefab;
            }

            // On a cache miss the model loads from Resources. If the asset is missing, null is
            // returned and the rotator keeps its previous target.
            GameObject prefab = Resources.Load("prefab/NPC_UI/" + npc_name) as GameObject;
            if (prefab != null)
            {
                npcPrefab = Instantiate(prefab);
                npcPrefab.transform.SetParent(NpcParent);
                npcPrefab.name = npc_name;
                PetPanelTouch.CurrentPet = npcPrefab.transform;
                npcPrefab.transform.rotation = Quaternion.Euler(0f, 135f, 0f);
                NpcPrefabs.Add(npcPrefab);
            }

            return npcPrefab;
        }

        public void ShowInfo()
        {
            // Hides the tame window and opens the info panel for the same npc.
            panelPetWindow.SetActive(false);
            panelPetInfo.Show(npc);
        }

        public void BtnBuyClick()
        {
            // Taming costs tame.count of tame.item, and reviving costs tame.resurrect of it. For
            // example, needing 5 while holding 3 opens the item's source instead of spending
            // anything.
            bool tame = MyPlayer.instance.petCollection.isTame(npc.name);
            int count = !tame ? npc.tame.count : npc.tame.resurrect;
            int itemCount = MyPlayer.instance.items.GetItemCountByTemplateId(npc.tame.item);
            if (itemCount < count)
            {
                // The item's source decides the screen. Crystal gacha opens roulette page 1 and
                // gold gacha opens page 0. Offers opens the shop's special offers and logs a
                // page-view event. Egg laying opens the placement info, and any other source opens
                // roulette page 1.
                switch (npc.take)
                {
                    case NPCTakeEnum.crystal_gacha:
                        SceneRoulette.instance.panelRoulette.Show(1);
                        break;
                    case NPCTakeEnum.gold_gacha:
                        SceneRoulette.instance.panelRoulette.Show(0);
                        break;
                    case NPCTakeEnum.offers:
                        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
                        SceneOption.instance.panelShop.OpenSpecialOffer(SpectialOfferType.Special);
                        MyAnalytics.ShopPageView(
                            SceneOption.instance.panelShop.selectType, "OTHER_TAB",
                            SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
                        break;
                    case NPCTakeEnum.egg_laying:
                        panelPetInfoPlace.Show(npc);
                        break;
                    default:
                        SceneRoulette.instance.panelRoulette.Show(1);
                        break;
                }
            }
            else
            {
                // Items are taken before the pet is bought or revived, and a new pet always starts
                // in NORMAL.
                MyPlayer.instance.DeleteItem(npc.tame.item, count);
                if (!MyPlayer.instance.petCollection.isTame(npc.name))
                    MyPlayer.instance.petCollection.BuyPet(npc, NPCColorEnum.NORMAL);
                else
                {
                    // Reviving also hides the countdown and deletes its stored timer.
                    MyPlayer.instance.petCollection.Resurrect(npc);
                    ResPanel.Hide();
                    ResPanel.DeleteTimer();
                    panelPet.UpdateChild();
                }

                panelPet.UpdateChild();
                // During the taming tutorial step, the new pet is called at once, the step is
                // logged and the tutorial moves on to Close.
                if (TutorialController.instance.IsActive &&
                    TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.Tame)
                {
                    BtnSelectPet();
                    MyAnalytics.Tutorial(6);
                    TutorialController.instance.SetStep(TutorialController.TutorialSteps.Close);
                }
            }
        }

        /// <summary>
        /// A colour already bought is not sold again. If gold is short, the shop opens on the gold
        /// tab and nothing is spent. Otherwise gold is deducted here, before the colour is recorded.
        /// </summary>
        public void BtnBuyColor()
        {
            if (MyPlayer.instance.petCollection.isBuyColor(npc.name, color))
                return;
            var cost = npc.GetColorCost(color);
            if (cost > Balance.golds)
            {
                SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
                SceneOption.instance.panelShop.SetSelectType(ShopItemType.GOLD);
                return;
            }

            Balance.golds -= cost;
            MyPlayer.instance.petCollection.BuyColor(npc.name, color);

            // Redraws ticks and tiles so that the bought colour loses its cost label.
            UpdateColor();
            UpdateColorBtn();
        }

        public void BtnSelectPet()
        {
            // Calls this npc in the colour last set through SetColor, then refreshes the pet list.
            MyPlayer.instance.petCollection.CallPet(npc.name, color);
            panelPet.UpdateChild();
        }

        public void BtnDeselectPet()
        {
            // Removes whichever pet is currently called, not necessarily this npc.
            MyPlayer.instance.pet.PetRemove();
            panelPet.UpdateChild();
        }


        private PanelPetTameColor GetChild(int i)
        {
            // Grows the pool up to index i; asking for index 3 with one tile creates Item_1 to
            // Item_3. Each template copy is activated and put under the content panel. Its scale
            // is then reset, because SetParent keeps the world transform by default.
            while (i >= childObject.Count)
            {
                GameObject newChild = Instantiate(panelTemplateRectTransform.gameObject);
                RectTransform component = newChild.GetComponent<RectTransform>();
                newChild.SetActive(value: true);
                newChild.name = "Item_" + i;
                component.SetParent(panelContentRectTransform);
                newChild.transform.localScale = Vector3.one;
                PanelPetTameColor pictemplate = newChild.GetComponent<PanelPetTameColor>();
                childObject.Add(pictemplate);
            }

            return childObject[i];
        }

        public Transform GetButtonTameTransform()
        {
            return TameButton.transform;
        }

        public Transform GetButtonCallTransform()
        {
            return CallButton.transform;
        }
    }
}
