// Builds the Menu scene: the worlds, characters and songs lists, the wiki, the shop and the menu buttons.
using System;
using UnityEngine;
using UnityEngine.UI;

static class MenuScene
{
    public static void Build()
    {
        Transform canvas = Make.UI("Canvas", null, 1280, 720, typeof(Canvas)).transform;
        ButtonManager bm = Make.Common(canvas);

        GameObject worlds = ListPanel(canvas, "Worlds", out RectTransform worldList, out Text worldName, out Button createWorld);
        WorldCreator wc = Make.Obj("WorldCreator", worlds.transform, typeof(WorldCreator)).GetComponent<WorldCreator>();
        wc.savedWorldsParent = worldList;
        wc.worldNameInput = worldName;
        wc.oldWorldButtonColor = new Color32(200, 160, 120, 255);
        Make.Set(wc, "savedWorldPanel", SavedPanel("SavedWorld"));
        Make.Set(wc, "oldSavedWorldPanel", SavedPanel("OldSavedWorld"));
        createWorld.onClick.AddPersistentListener(wc, nameof(WorldCreator.CreateWorld));

        GameObject characters = ListPanel(canvas, "Characters", out RectTransform characterList, out Text characterName, out Button createCharacter);
        CharacterCreator cc = Make.Obj("CharacterCreator", characters.transform, typeof(CharacterCreator)).GetComponent<CharacterCreator>();
        Make.Set(cc, "_savedCharacterParent", characterList);
        Make.Set(cc, "_savedCharacterPanel", SavedPanel("SavedCharacter"));
        Make.Set(cc, "_characterNameInput", characterName);
        createCharacter.onClick.AddPersistentListener(cc, nameof(CharacterCreator.CreateCharacter));

        GameObject songs = ListPanel(canvas, "Songs", out RectTransform songList, out Text songName, out Button createSong);
        SongCreator sc = Make.Obj("SongCreator", songs.transform, typeof(SongCreator)).GetComponent<SongCreator>();
        Make.Set(sc, "_savedSongsParent", songList);
        Make.Set(sc, "_savedSongPanel", SavedPanel("SavedSong"));
        Make.Set(sc, "_songNameInput", songName);
        createSong.onClick.AddPersistentListener(sc, nameof(SongCreator.CreateSong));

        GameObject wikiPanel = Make.UI("Wiki", canvas, 1000, 600, typeof(Wiki));
        Wiki wiki = wikiPanel.GetComponent<Wiki>();
        Make.Set(wiki, "_fittingRoomDatabase", Make.Data("equipment.txt"));
        Make.Set(wiki, "_worldPlannerDatabase", Make.Data("items.txt"));
        Make.Set(wiki, "_inputField", Make.Input("Input", wikiPanel.transform));
        Make.Button("Search", wikiPanel.transform, wiki, nameof(Wiki.GetInfo));
        Make.Set(wiki, "allItems", Make.Text("Result", wikiPanel.transform, string.Empty));

        GameObject shop = Make.UI("Shop", canvas, 1000, 600, typeof(IAP), typeof(AndroidPluginBridge));
        IAP iap = shop.GetComponent<IAP>();
        Make.Set(iap, "apb", shop.GetComponent<AndroidPluginBridge>());
        Make.Set(iap, "fullVersionButton", Make.Button("FullVersion", shop.transform, iap, nameof(IAP.PurchaseFullVersion)).gameObject);
        GameObject donations = Make.UI("Donations", shop.transform, 600, 100);
        for (int i = 1; i <= 5; i++) Make.Button("Donate" + i, donations.transform, iap, "Donate" + i);
        Button donation = Make.Button("Donation", shop.transform, bm, nameof(ButtonManager.ToggleActivity), donations);
        donation.gameObject.SetActive(false);
        Make.Set(iap, "donationButton", donation.gameObject);

        GameObject[] panels = { worlds, characters, songs, wikiPanel, shop };
        GameObject menu = Make.UI("Menu", canvas, 200, 720, typeof(PanelManager));
        PanelManager pm = menu.GetComponent<PanelManager>();
        pm.panels = panels;
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetActive(false);
            Make.Button(panels[i].name, menu.transform, pm, nameof(PanelManager.EnablePanelById), i);
        }
        Engine.Find("Canvas/Menu/Shop").GetComponent<Button>().onClick.AddPersistentListener(iap, nameof(IAP.InitializeOpenIAB));
        Make.Button("Exit", menu.transform, bm, nameof(ButtonManager.ExitApp));

        Make.SidePanel(canvas);

        RectTransform leftMenu = (RectTransform)Make.UI("LeftMenu", canvas, 400, 720).transform;
        leftMenu.position = new Vector3(-272, 360, 0);
        GameObject logo = Make.UI("Logo", canvas, 300, 100, typeof(Image));
        GameObject info = Make.UI("Info", canvas, 600, 400);
        Make.Text("About", info.transform, "World Planner, Fitting Room and Music Maker");
        GameObject particles = Make.UI("Particles", canvas, 10, 10);
        for (int i = 0; i < 3; i++) Make.Obj("Particle" + i, particles.transform);
        Transform buttons = Make.UI("Buttons", canvas, 200, 400).transform;
        Make.Button("LeftMenu", buttons, bm, nameof(ButtonManager.ToggleLeftMenu), leftMenu);
        Make.Button("Flip", buttons, bm, nameof(ButtonManager.RotateHorizontally), logo.transform);
        Make.Button("Toggle", buttons, bm, nameof(ButtonManager.ToggleActivity), info);
        Make.Button("Panel", buttons, bm, nameof(ButtonManager.TogglePanel), info.transform);
        Make.Button("Close", buttons, bm, nameof(ButtonManager.DisableGameObject), info);
        Make.Button("Particles", buttons, bm, nameof(ButtonManager.SetChildsInactive), particles.transform);
    }

    /// <summary>A list panel: the list, laid out two frames after it is shown, with its "new" entry first.</summary>
    static GameObject ListPanel(Transform canvas, string name, out RectTransform list, out Text nameInput, out Button create)
    {
        GameObject panel = Make.UI(name, canvas, 1000, 600);
        GameObject listObject = Make.UI("List", panel.transform, 900, 0, typeof(UILayoutGroup), typeof(UIContentSizeFitter), typeof(UILoadUp));
        UILayoutGroup layout = listObject.GetComponent<UILayoutGroup>();
        layout.direction = UILayoutGroup.Direction.vertical;
        layout.spacing = 10;
        layout.enabled = false;
        UIContentSizeFitter fitter = listObject.GetComponent<UIContentSizeFitter>();
        Make.Set(fitter, "direction", UIContentSizeFitter.Direction.vertical);
        Make.Set(fitter, "determineBy", UIContentSizeFitter.DetermineBy.children);
        Make.Set(fitter, "type", UIContentSizeFitter.Type.normal);
        Make.Set(fitter, "IsUILayoutGroup", true);
        fitter.enabled = false;
        Make.Set(listObject.GetComponent<UILoadUp>(), "uIContentSizeFitter", true);
        Make.Set(listObject.GetComponent<UILoadUp>(), "uILayoutGroup", true);
        GameObject entry = Make.UI("New", listObject.transform, 900, 100);
        nameInput = Make.Text("Name", entry.transform, string.Empty);
        create = Make.Button("Create", entry.transform);
        list = (RectTransform)listObject.transform;
        return panel;
    }

    /// <summary>The template of a saved file's panel: inactive, it takes the list's width when shown.</summary>
    static GameObject SavedPanel(string name)
    {
        GameObject panel = Make.Prefab(Make.UI(name, null, 300, 100, typeof(Image), typeof(Button), typeof(LoadPanel), typeof(UIStrecher)));
        LoadPanel lp = panel.GetComponent<LoadPanel>();
        Make.Set(lp, "label", Make.Text("Name", panel.transform, string.Empty));
        Make.Set(lp, "shot", Make.UI("Shot", panel.transform, 160, 96, typeof(RawImage)).GetComponent<RawImage>());
        Make.Set(lp, "removeButton", Make.Button("Remove", panel.transform));
        Make.Set(lp, "renameButton", Make.Button("Rename", panel.transform));
        panel.SetActive(false);
        return panel;
    }
}
