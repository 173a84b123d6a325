/*
 * Builds the pet tab and the pet timer system into a SceneKit: a PetTimerChecker root whose
 * installer is handed that checker, a PanelPet under the existing SceneOption with a hidden row
 * template, and the tame window. The row and colour tiles are hidden templates kept as references,
 * and the tame window gathers the preview, the buy and revive controls, call and dismiss buttons,
 * colour buying and two info popups. Visible labels come from Localization through L. MenuScene's
 * late page loop later reparents this PanelPet into the PagePet page.
 */
using Survival.Interface.Game.Pet;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The pet tab (a row per tameable animal, the tame window with the 3D preview, its buy, colour,
    /// call and info panels and the revive timer) under SceneOption, and the revive timers'
    /// checker with the installer that hands it to the panels.
    /// </summary>
    public static class PetScene
    {
        /// <summary>
        /// Shorthand for the localized text of a key, used for the button and timer labels.
        /// </summary>
        static string L(string key)
        {
            return Localization.GetText(key);
        }

        public static void Build(SceneKit kit)
        {
            var system = kit.Root("PetSystem");
            var checker = system.AddComponent<PetTimerChecker>();
            // The checker goes into the installer's "_petTimerChecker" member by name, so the
            // string has to match that member.
            kit.Set(system.AddComponent<PetInstaller>(), "_petTimerChecker", checker);

            // Relies on kit.Find returning the SceneOption that MenuScene.BuildOption creates; the
            // panel is parented to it.
            var panel = kit.Ui("PanelPet", kit.Find<SceneOption>().transform).AddComponent<PanelPet>();
            panel.content = kit.Ui("PetList", panel.transform).GetComponent<RectTransform>();

            var row = kit.Button(panel.transform, "PetRow");
            // The row is a button whose own object carries the template component, and
            // CraftScene.Wire connects the two with "Click".
            var template = row.gameObject.AddComponent<PanelPetTemplate>();
            CraftScene.Wire(row, template, "Click");
            template.panelPet = panel;
            template.imgIcon = kit.Image(row.transform, "Icon");
            template.txtName = kit.Text(row.transform, "Name");
            template.imgStatus = kit.Image(row.transform, "Status");
            template.objSelect = kit.Image(row.transform, "Selected", "UI/selected").gameObject;
            // The four status sprites are loaded from Resources paths; Resources.Load gives null
            // for a path it cannot find.
            template.spNotTame = Resources.Load<Sprite>("UI/pet_not_tame");
            template.spDie = Resources.Load<Sprite>("UI/pet_die");
            template.spCall = Resources.Load<Sprite>("UI/pet_call");
            template.spAlive = Resources.Load<Sprite>("UI/pet_alive");
            template.objSelect.SetActive(false);
            // The row is hidden because it serves only as the template kept in panel.template.
            row.gameObject.SetActive(false);
            panel.template = template;

            panel.panelPetTame = BuildTame(kit, panel);
        }

        static PanelPetTame BuildTame(SceneKit kit, PanelPet panel)
        {
            var tame = kit.Ui("PetTame", panel.transform).AddComponent<PanelPetTame>();
            tame.panelPet = panel;
            tame.panelPetWindow = kit.Ui("PetWindow", tame.transform);
            var w = tame.panelPetWindow.transform;
            tame.txtName = kit.Text(w, "PetName");
            tame.txtHP = kit.Text(w, "HP");
            tame.txtDamage = kit.Text(w, "Attack");

            // The preview: the model under NpcParent, seen by its own camera, turned by a finger.
            tame.PetPanelTouch = kit.Ui("Preview", w).AddComponent<PetPanelUITouch>();
            // The pet model is meant to sit under NpcParent, and the touch area turns that same
            // transform through CurrentPet.
            tame.NpcParent = kit.Obj("NpcParent", tame.PetPanelTouch.transform).transform;
            tame.PetPanelTouch.CurrentPet = tame.NpcParent;
            // The preview camera is a child of the touch area, next to NpcParent.
            tame.PetUiCamera = kit.Add<Camera>(tame.PetPanelTouch.transform, "PetUiCamera");
            tame.InfoButton = kit.Button(w, "BtnInfo", tame.ShowInfo, "i");

            // Tame or revive: the item cost, the button, and the timer of a dead pet.
            tame.panelBuy = kit.Ui("PanelBuy", w);
            tame.panelPetTameBuy = kit.Ui("PanelTameBuy", tame.panelBuy.transform).AddComponent<PanelPetTameBuy>();
            tame.panelPetTameBuy.iconItem = kit.Image(tame.panelPetTameBuy.transform, "TameItem");
            tame.panelPetTameBuy.textCount = kit.Text(tame.panelPetTameBuy.transform, "Have");
            tame.TameButton = kit.Button(tame.panelBuy.transform, "BtnTame", tame.BtnBuyClick);
            // The status text is placed inside the Tame button rather than the buy panel.
            tame.panelPetTameBuy.textStatus = kit.Text(tame.TameButton.transform, "Status");
            tame.ResPanel = kit.Ui("ResTimer", w).AddComponent<PanelPetResTimerPanel>();
            tame.ResPanel.panelPet = panel;
            kit.Text(tame.ResPanel.transform, "Label", L("#ResurrectIn"));
            tame.ResPanel.txtTime = kit.Text(tame.ResPanel.transform, "Time");
            // The revive timer panel starts hidden; its label is localized once, at build time.
            tame.ResPanel.gameObject.SetActive(false);

            tame.CallButton = kit.Button(w, "BtnSelectPet", tame.BtnSelectPet, L("#Call"));
            tame.btnSelectPet = tame.CallButton.gameObject;
            tame.RecallButton = kit.Button(w, "BtnUnSelectPet", tame.BtnDeselectPet, L("#Dismiss"));
            tame.btnUnSelectPet = tame.RecallButton.gameObject;
            // The arrow targets are the Tame and Call buttons' own transforms, so they follow
            // those buttons.
            tame._tameArrowPosition = tame.TameButton.transform;
            tame._callArrowPosition = tame.CallButton.transform;

            // Colour tiles (copies of the template) and the button that buys the chosen colour.
            tame.panelContentRectTransform = kit.Ui("Colors", w).GetComponent<RectTransform>();
            var tile = kit.Button(w, "ColorTemplate");
            var color = tile.gameObject.AddComponent<PanelPetTameColor>();
            CraftScene.Wire(tile, color, "Click");
            color.panelPetTame = tame;
            color.imgIcon = kit.Image(tile.transform, "Icon");
            color.textCost = kit.Text(tile.transform, "Cost");
            color.selectIcon = kit.Image(tile.transform, "Selected", "UI/selected").gameObject;
            tile.gameObject.SetActive(false);
            // The colour tile is hidden and kept only through its RectTransform, next to the
            // Colors content it belongs to.
            tame.panelTemplateRectTransform = tile.GetComponent<RectTransform>();
            kit.Button(w, "BtnBuyColor", tame.BtnBuyColor, L("#BuyColor"));

            var info = kit.Ui("PetInfo", tame.transform).AddComponent<PanelPetInfo>();
            tame.panelPetInfo = info;
            // The info popup gets the same pet window object as the tame panel, not a copy.
            info.panelPetWindow = tame.panelPetWindow;
            info.txtName = kit.Text(info.transform, "Name");
            info.imgIcon = kit.Image(info.transform, "Icon");
            info.txtInfo = kit.Text(info.transform, "Info");
            kit.Button(info.transform, "BtnClosePetInfo", info.Hide, "X");
            info.gameObject.SetActive(false);

            var place = kit.Ui("PetInfoPlace", tame.transform).AddComponent<PanelPetInfoPlace>();
            tame.panelPetInfoPlace = place;
            place.txtName = kit.Text(place.transform, "Name");
            place.imgIcon = kit.Image(place.transform, "Icon");
            place.txtInfo = kit.Text(place.transform, "Info");
            kit.Button(place.transform, "BtnClosePetInfoPlace", place.Hide, "X");
            // Both info popups start hidden, and each closes itself with its X button.
            place.gameObject.SetActive(false);
            return tame;
        }
    }
}
