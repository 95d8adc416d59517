/*
 * Checks the main menu against files placed in the test's data folder before Start: worlds under
 * GttWorlds and the older Worlds folder, characters under GttCharacters and songs under GttMusic.
 * Each test clicks, types and waits through Run, then asserts on the lists built from those files,
 * on the popups that ask to confirm or to enter a name, and on what stays on disk. Further tests
 * cover the wiki search, the shop's purchase paths, popup layouts and the panel buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Returns the child names in sibling order, so that list order can be asserted.
    /// </summary>
    static string[] Children(string path)
    {
        Transform t = Find(path).transform;
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name).ToArray();
    }

    [Fact]
    public void Worlds_list_has_a_panel_per_saved_and_old_world_with_thumbnails_laid_out_and_new_last()
    {
        // Touch writes empty files unless it is given bytes. Only CASTLE gets a real 320 by 192
        // thumbnail, farm is named in lower case, and OLDONE lies in the older Worlds folder.
        Touch("GttWorlds/CASTLE.mrk");
        Touch("GttWorlds/CASTLE_thumb.png", new Texture2D(320, 192).EncodeToPNG());
        Touch("GttWorlds/farm.mrk");
        Touch("Worlds/OLDONE.mrk");
        Start();
        Run("click Canvas/Menu/Worlds", "wait 3");

        string[] names = Children("Canvas/Worlds/List");
        // The two saved worlds may come in either order, so they are sorted before the comparison.
        // Old worlds follow them and New is always last. The lower-case farm file is listed as
        // FARM.
        Assert.Equal(new[] { "CASTLE", "FARM" }, names.Take(2).OrderBy(n => n));
        Assert.Equal(new[] { "OLDONE", "New" }, names.Skip(2));
        Assert.Equal("FARM", Get<Text>("Canvas/Worlds/List/FARM/Name").text);
        // The thumbnail is loaded at its full 192 height, while FARM, which has no _thumb.png,
        // gets no texture.
        Assert.Equal(192, Get<RawImage>("Canvas/Worlds/List/CASTLE/Shot").texture.height);
        Assert.Null(Get<RawImage>("Canvas/Worlds/List/FARM/Shot").texture);
        // Worlds from the older folder cannot be renamed, so their Rename button is hidden.
        Assert.False(Find("Canvas/Worlds/List/OLDONE/Rename").activeSelf);
        RectTransform old = (RectTransform)Find("Canvas/Worlds/List/OLDONE").transform;
        // Layout figures for the third of the four entries and for the whole list.
        Assert.Equal((900f, -220f), (old.rect.width, old.anchoredPosition.y));
        Assert.Equal(430f, ((RectTransform)Find("Canvas/Worlds/List").transform).rect.height);
    }

    [Fact]
    public void Deleting_a_world_asks_first_and_yes_removes_its_files_no_keeps_them()
    {
        // CASTLE has its .mrk, its _thumb.png and its .png; all three must go on a confirmed
        // removal.
        foreach (string f in new[] { "GttWorlds/CASTLE.mrk", "GttWorlds/CASTLE_thumb.png", "GttWorlds/CASTLE.png", "Worlds/OLDONE.mrk" }) Touch(f);
        Start();
        Run("click Canvas/Menu/Worlds", "wait 3", "click Canvas/Worlds/List/CASTLE/Remove");
        Assert.Equal("Are you sure you want to remove the world, CASTLE?", Popup);

        // Second answers no: the popup closes and every file stays.
        Run("click Canvas/Popup/Window/Second");
        Assert.Null(Popup);
        Assert.True(System.IO.File.Exists(PathOf("GttWorlds/CASTLE.mrk")));

        Run("click Canvas/Worlds/List/CASTLE/Remove", "click Canvas/Popup/Window/First");
        // First answers yes: the GttWorlds folder is left empty and the CASTLE panel is gone from
        // the list.
        Assert.Empty(System.IO.Directory.GetFiles(PathOf("GttWorlds")));
        Assert.Null(Find("Canvas/Worlds/List/CASTLE"));

        // Worlds in the older folder are removed the same way.
        Run("click Canvas/Worlds/List/OLDONE/Remove", "click Canvas/Popup/Window/First");
        Assert.False(System.IO.File.Exists(PathOf("Worlds/OLDONE.mrk")));
    }

    [Fact]
    public void Renaming_a_world_refuses_an_empty_or_used_name_and_renames_all_its_files()
    {
        foreach (string f in new[] { "GttWorlds/CASTLE.mrk", "GttWorlds/CASTLE_thumb.png", "GttWorlds/CASTLE.png", "GttWorlds/FARM.mrk" }) Touch(f);
        Start();
        Run("click Canvas/Menu/Worlds", "wait 3");

        // The quoted pair types an empty string into the input.
        Rename("Worlds", "CASTLE", "\"\"");
        Assert.Equal("The world name has to be at least 1 character long.", Popup);
        // farm collides with FARM, so names are compared without regard to case, and the world
        // keeps its files.
        Rename("Worlds", "CASTLE", "farm");
        Assert.Equal("World name is already used. Try adding a number at the end to be more unique.", Popup);
        Assert.True(System.IO.File.Exists(PathOf("GttWorlds/CASTLE.mrk")));

        // A valid name is upper-cased and given to every file of the world.
        Rename("Worlds", "CASTLE", "lake");
        Assert.Null(Popup);
        // An ordinal sort puts '.' (0x2E) before '_' (0x5F), so LAKE.mrk and LAKE.png come before
        // LAKE_thumb.png, whatever the culture.
        Assert.Equal(new[] { "FARM.mrk", "LAKE.mrk", "LAKE.png", "LAKE_thumb.png" },
            System.IO.Directory.GetFiles(PathOf("GttWorlds")).Select(System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        Assert.Equal("LAKE", Get<Text>("Canvas/Worlds/List/LAKE/Name").text);
    }

    [Fact]
    public void Characters_list_delete_and_rename_their_files()
    {
        Touch("GttCharacters/HERO.mrk");
        Touch("GttCharacters/HERO_thumb.png", new Texture2D(320, 192).EncodeToPNG());
        Touch("GttCharacters/VILLAIN.mrk");
        Touch("GttCharacters/VILLAIN_thumb.png", new Texture2D(320, 192).EncodeToPNG());
        Start();
        Run("click Canvas/Menu/Characters", "wait 3");
        // As with worlds, the New entry is the last child.
        Assert.Equal("New", Children("Canvas/Characters/List").Last());
        Assert.NotNull(Get<RawImage>("Canvas/Characters/List/HERO/Shot").texture);

        Rename("Characters", "HERO", "\"\"");
        Assert.Equal("The character name has to be at least 1 character long.", Popup);
        Rename("Characters", "HERO", "villain");
        Assert.Equal("Character name is already used. Try adding a number at the end to be more unique.", Popup);
        Rename("Characters", "HERO", "knight");
        Assert.True(System.IO.File.Exists(PathOf("GttCharacters/KNIGHT_thumb.png")));

        // The renamed entry is reached under its new upper-cased name.
        Run("click Canvas/Characters/List/KNIGHT/Remove");
        Assert.Equal("Are you sure you want to remove the character desing, KNIGHT?", Popup);
        Run("click Canvas/Popup/Window/Second");
        Assert.True(System.IO.File.Exists(PathOf("GttCharacters/KNIGHT.mrk")));
        Run("click Canvas/Characters/List/KNIGHT/Remove", "click Canvas/Popup/Window/First");
        Assert.False(System.IO.File.Exists(PathOf("GttCharacters/KNIGHT.mrk")));
        Assert.False(System.IO.File.Exists(PathOf("GttCharacters/KNIGHT_thumb.png")));
        // Once KNIGHT is deleted the name is free again, so VILLAIN can take it and its thumbnail
        // is renamed with it.
        Rename("Characters", "VILLAIN", "knight");
        Assert.Null(Popup);
        Assert.Equal(new[] { "KNIGHT.mrk", "KNIGHT_thumb.png" },
            System.IO.Directory.GetFiles(PathOf("GttCharacters")).Select(System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
    }

    [Fact]
    public void Songs_list_delete_and_rename_their_files()
    {
        Touch("GttMusic/TUNE.mrk");
        Touch("GttMusic/SONG.mrk");
        Start();
        Run("click Canvas/Menu/Songs", "wait 3");
        // Songs are sorted before the comparison because their order in the list is not fixed;
        // only the first two children are songs.
        Assert.Equal(new[] { "SONG", "TUNE" }, Children("Canvas/Songs/List").Take(2).OrderBy(n => n));

        Rename("Songs", "TUNE", "\"\"");
        Assert.Equal("The song name has to be at least 1 character long.", Popup);
        Rename("Songs", "TUNE", "song");
        Assert.Equal("Song name is already used. Try adding a number at the end to be more unique.", Popup);
        Rename("Songs", "TUNE", "MELODY");
        Assert.True(System.IO.File.Exists(PathOf("GttMusic/MELODY.mrk")));

        // Answering no keeps MELODY.mrk; the next Remove shows the confirmation text before yes is
        // clicked.
        Run("click Canvas/Songs/List/MELODY/Remove", "click Canvas/Popup/Window/Second");
        Assert.True(System.IO.File.Exists(PathOf("GttMusic/MELODY.mrk")));
        Run("click Canvas/Songs/List/MELODY/Remove");
        Assert.Equal("Are you sure you want to remove the song, MELODY?", Popup);
        Run("click Canvas/Popup/Window/First");
        // Only SONG.mrk remains, so removing a song deletes its single file.
        Assert.Equal(new[] { "SONG.mrk" }, System.IO.Directory.GetFiles(PathOf("GttMusic")).Select(System.IO.Path.GetFileName));
    }

    [Fact]
    public void Wiki_lists_sorted_item_and_equipment_names_with_the_typed_prefix()
    {
        Start();
        Run("click Canvas/Menu/Wiki", "type Canvas/Wiki/Input w", "click Canvas/Wiki/Search");
        // The results mix item names with the equipment name Wings. The expected list is sorted
        // the same default way, and the result text joins the names with newlines.
        var expected = new List<string> { "Wooden Platform", "Wings", "Wooden Background", "Wood Block" };
        expected.Sort();
        Assert.Equal(string.Join("\n", expected), Get<Text>("Canvas/Wiki/Result").text);

        // Searching with an empty input leaves the earlier result in place; a real empty-prefix
        // search would list every name, Dirt among them.
        Run("type Canvas/Wiki/Input \"\"", "click Canvas/Wiki/Search");
        Assert.Equal(string.Join("\n", expected), Get<Text>("Canvas/Wiki/Result").text);

        // A prefix that matches nothing clears the result text.
        Run("type Canvas/Wiki/Input zzz", "click Canvas/Wiki/Search");
        Assert.Equal(string.Empty, Get<Text>("Canvas/Wiki/Result").text);
    }

    [Fact]
    public void Shop_purchases_answer_unpaid()
    {
        Start();
        // Without a store answer a purchase fails with the same popup for the full version and for
        // a donation, and the full version stays locked.
        Run("click Canvas/Menu/Shop", "click Canvas/Shop/FullVersion");
        Assert.Equal("Unfortunatelly the purchase was unsuccessfull.", Popup);
        Run("click Canvas/Popup/Window/First", "click Canvas/Shop/Donations/Donate3");
        Assert.Equal("Unfortunatelly the purchase was unsuccessfull.", Popup);
        Assert.False(IAP.IsFullVersion);
        Assert.False(Find("Canvas/Shop/Donation").activeSelf);
    }

    [Fact]
    public void Shop_before_billing_starts_or_with_a_piracy_app_installed_does_not_purchase()
    {
        Start();
        // Opening the shop by panel id, and not through the menu button, leaves billing unstarted,
        // so the purchase only prints a line and raises no popup.
        Assert.Contains("OpenIAB: Billing is not supported",
            Printed("call Canvas/Menu PanelManager.EnablePanelById 4", "click Canvas/Shop/FullVersion"));
        Assert.Null(Popup);

        // A listed package on the installed list blocks the upgrade with a popup that names that
        // app.
        AndroidPluginBridge.InstalledPackages.Add("cc.madkite.freedom");
        Run("click Canvas/Menu/Shop", "click Canvas/Shop/FullVersion");
        Assert.StartsWith("You can not upgrade this application while \"Freedom\"", Popup);

        // The package is swapped in place, and the earlier popup is closed first so that the new
        // message can be read.
        AndroidPluginBridge.InstalledPackages[0] = "com.android.vending.billing.InAppBillingService.LUCK";
        Run("click Canvas/Popup/Window/First", "click Canvas/Shop/FullVersion");
        Assert.StartsWith("You can not upgrade this application while \"Lucky Patcher\"", Popup);
    }

    [Fact]
    public void A_paid_full_version_shows_the_donation_button_and_loads_the_full_databases()
    {
        Start();
        Run("click Canvas/Menu/Shop", "click Canvas/Shop/FullVersion", "click Canvas/Popup/Window/First");
        // Only test code may make the billing stand-in answer paid.
        var paid = (Action<OnePF.Purchase>)typeof(OpenIABEventManager)
            .GetField("purchaseSucceededEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // Calling the private delegate acts as the store's success answer for the full version
        // product; the popup and IsFullVersion checked next follow from this one call.
        paid(new OnePF.Purchase("teljes_verzio"));

        Assert.StartsWith("You have successfully purchased the full version", Popup);
        Assert.True(IAP.IsFullVersion);
        // The shop panel is left and reopened so that it redraws: after the purchase the donation
        // button shows and the full version button hides.
        Run("click Canvas/Popup/Window/First", "click Canvas/Menu/Wiki", "click Canvas/Menu/Shop");
        Assert.True(Find("Canvas/Shop/Donation").activeSelf);
        Assert.False(Find("Canvas/Shop/FullVersion").activeSelf);

        // Creating a world loads the full item database, 23 items against the free 18; the
        // wardrobe grows from 15 buttons to 17 in the same way.
        Create("Worlds", "FULL");
        Assert.Equal(23, Items.instance.GetItemsCount());
        Run("click Canvas/Back", "wait 2");
        Create("Characters", "FULL");
        Assert.Equal(17, Find("Canvas/Wardrobe").transform.childCount);
    }

    [Fact]
    public void Popups_show_the_parts_of_their_type()
    {
        Touch("GttWorlds/CASTLE.mrk");
        Touch("GttWorlds/FARM.mrk");
        Start();
        // Calling RemovePopup directly raises the same confirmation as the Remove button, with
        // both answer buttons.
        Run("click Canvas/Menu/Worlds", "wait 3", "call Canvas/PopupManager UIPopupManager.RemovePopup CASTLE");
        Assert.Equal("Are you sure you want to remove the world, CASTLE?", Popup);
        Assert.True(Find("Canvas/Popup/Window/Second").activeSelf);
        // The content is 14 high, which is one text line times the default Text fontSize of 14.
        Assert.Equal(14f, ((RectTransform)Find("Canvas/Popup/Window/Content").transform).rect.height);
        Run("click Canvas/Popup/Window/First");
        Assert.False(System.IO.File.Exists(PathOf("GttWorlds/CASTLE.mrk")));
        Assert.Null(Popup);

        // The rename popup hides the message text and shows the input field together with its
        // First button.
        Run("click Canvas/Worlds/List/FARM/Rename");
        Assert.False(Find("Canvas/Popup/Window/Content/Text").activeSelf);
        Assert.True(Find("Canvas/Popup/Window/Input").activeSelf);
        Assert.True(Find("Canvas/Popup/Window/First").activeSelf);

        // A wait popup shows neither button. The next RemovePopup shows Second again, so each
        // popup sets which buttons are visible.
        Run("click Canvas/Popup/Window/Second", "call Canvas/PopupManager UIPopupManager.CreateWait \"Please wait\"");
        Assert.Equal("Please wait", Popup);
        Assert.False(Find("Canvas/Popup/Window/First").activeSelf);
        Assert.False(Find("Canvas/Popup/Window/Second").activeSelf);
        Run("call Canvas/PopupManager UIPopupManager.RemovePopup FARM");
        Assert.True(Find("Canvas/Popup/Window/Second").activeSelf);
    }

    [Fact]
    public void Menu_buttons_switch_panels_slide_flip_toggle_hide_load_and_exit()
    {
        Start();
        Run("click Canvas/Menu/Worlds", "click Canvas/Menu/Wiki");
        Assert.False(Find("Canvas/Worlds").activeSelf);
        Assert.True(Find("Canvas/Wiki").activeSelf);

        // Forty wait steps let the slide finish: the open panel sits at x 0 with its arrow
        // mirrored, and closing it returns the panel to -272.
        Run("click Canvas/Side/Toggle", "wait 40");
        Assert.Equal(0f, ((RectTransform)Find("Canvas/Side/Panel").transform).anchoredPosition.x);
        Assert.Equal(-1f, Find("Canvas/Side/Toggle/Arrow").transform.localScale.x);
        Run("click Canvas/Side/Toggle", "wait 40");
        Assert.Equal(-272f, ((RectTransform)Find("Canvas/Side/Panel").transform).anchoredPosition.x);

        Run("click Canvas/Buttons/LeftMenu", "wait 40");
        Assert.Equal(0f, Find("Canvas/LeftMenu").transform.position.x);
        Run("click Canvas/Buttons/Flip");
        Assert.Equal(-1f, Find("Canvas/Logo").transform.localScale.x);
        Run("click Canvas/Buttons/Toggle");
        Assert.False(Find("Canvas/Info").activeSelf);
        Run("click Canvas/Buttons/Panel");
        Assert.True(Find("Canvas/Info").activeSelf);
        // Particles turns off every child under Canvas/Particles.
        Run("click Canvas/Buttons/Close", "click Canvas/Buttons/Particles");
        Assert.False(Find("Canvas/Info").activeSelf);
        Assert.DoesNotContain(Children("Canvas/Particles"), n => Find("Canvas/Particles/" + n).activeSelf);

        Run("click Canvas/Menu/Songs", "type Canvas/Songs/List/New/Name TUNE");
        // The Create event is invoked directly, so the Loading popup can be read before the single
        // wait step after which MusicMaker is the loaded scene.
        Get<Button>("Canvas/Songs/List/New/Create").onClick.Invoke();
        Assert.Equal("Loading...", Popup);
        Run("wait 1");
        Assert.Equal("MusicMaker", Engine.LoadedScene);

        Run("click Canvas/Back", "wait 1", "click Canvas/Menu/Exit");
        // Exit ends in Application.Quit, which only sets Engine.QuitRequested.
        Assert.True(Engine.QuitRequested);
    }
}
