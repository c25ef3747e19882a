/*
 * Drives the login scene, the menu scene's sync page and a few network calls, then checks both the
 * UI panels and what reached storage or the server. Each test builds its scene objects and calls
 * the handlers that a player's clicks would call. It then uses Wait or FrameDriver to let replies
 * arrive before asserting. Accounts are read back from the "Account" entry in PlayerPrefs, and
 * requests from Server.Received, keyed by method and path. Relaunch splits a test into two
 * launches that share only what was stored.
 */
using System.Collections.Generic;
using System.Linq;
using Assets._Assets_.Scripts.Server;
using belranex.UI;
using LitJson;
using UnityEngine;
using Xunit;

public class ServerTests : EngineTest
{
    /// <summary>
    /// Parses the account history, which the game stores as a JSON list under "Account". The tests
    /// apply Assert.Single to it to show that a repeat login or a binding rewrites the entry
    /// instead of adding a second one.
    /// </summary>
    static List<Account> StoredAccounts()
    {
        return JsonMapper.ToObject<List<Account>>(PlayerPrefs.GetString("Account"));
    }

    [Fact]
    public void RegisterLogInWithTheCodeStepAndPickAnAccountFromTheHistory()
    {
        var ui = LoginScene();
        Assert.True(ui.loginPanel.activeSelf);
        Assert.False(ui.coverPage.activeSelf);

        ui.showRegistView();
        Fill("UI_Regist/regist_bg", "alice", "secret");
        ui.commitRegist();
        // The cover page comes up as soon as the register request is sent, and it hides once the
        // reply has moved the UI on to the server panel.
        Assert.True(ui.coverPage.activeSelf);
        Wait(() => ui.serverPanel.activeSelf);

        Assert.False(ui.coverPage.activeSelf);
        // The server gets the GetMd5_16 hash of the password, not the typed "secret" itself.
        Assert.Equal(StringEncryption.GetMd5_16("secret"), (string)Server.Received["POST auth/regist"]["password"]);
        Account alice = Assert.Single(StoredAccounts());
        Assert.Equal("alice", alice.userName);
        Assert.NotNull(alice.token);

        // Next launch: the history lists alice; choosing her logs in with her id and token.
        Relaunch();
        ui = LoginScene();
        UIPopupList list = GameObject.Find("User_list").GetComponent<UIPopupList>();
        list.value = "alice";
        ui.onLoginClick();
        Wait(() => ui.serverPanel.activeSelf);
        Account again = Assert.Single(StoredAccounts());
        Assert.Equal(alice.id, again.id);
        // A history login keeps the id but gets a new token, and the stored list still holds one
        // entry, so the entry is rewritten in place.
        Assert.NotEqual(alice.token, again.token);

        // Another account: a wrong password is refused, the right one logs in.
        list.value = "其他账号";
        Assert.True(ui.otherPanel.activeSelf);
        Fill("UI_Other/other_bg", "alice", "wrong");
        ui.commitOther();
        // Waiting for the cover page to hide shows that the refusal has arrived. The five extra
        // frames give any panel change time to happen before the test checks that the form is
        // still open.
        Wait(() => !ui.coverPage.activeSelf);
        FrameDriver.Step(5);
        Assert.True(ui.otherPanel.activeSelf);
        Assert.False(ui.serverPanel.activeSelf);

        Fill("UI_Other/other_bg", "alice", "secret");
        ui.commitOther();
        Wait(() => ui.serverPanel.activeSelf);
        // A name-and-password login to an account already in the history leaves one entry with the
        // same id.
        Assert.Equal(alice.id, Assert.Single(StoredAccounts()).id);
    }

    [Fact]
    public void GuestPlaysChoosesAServerGroupAndBindsANameToTheAccount()
    {
        var ui = LoginScene();
        ui.onGuestClick();
        Wait(() => ui.serverPanel.activeSelf);
        Account guest = Assert.Single(StoredAccounts());
        // The stored name begins with "guest", so the test checks the prefix rather than an exact
        // name.
        Assert.StartsWith("guest", guest.userName);

        ui.onChangeGroupClick();
        Assert.True(ui.groupPanel.activeSelf);
        Transform grid = GameObject.Find("UI_Group/group2/ScrollView/GridView").transform;
        // The group grid fills only after its reply arrives, so the test waits for both rows
        // before it reads their labels.
        Wait(() => grid.childCount == 2);
        Assert.Equal("服务器 1-2", GameObject.Find("UI_Group/group2/TitleLabel").GetComponent<UILabel>().text);
        Assert.Equal("1区", grid.GetChild(0).Find("IdLabel").GetComponent<UILabel>().text);
        Assert.Equal("G2", grid.GetChild(1).Find("NameLabel").GetComponent<UILabel>().text);

        // Clicking the second row (G2) returns to the server panel, and reopening the group panel
        // shows G2 as the chosen group in its summary.
        grid.GetChild(1).gameObject.SendMessage("OnClick");
        Assert.True(ui.serverPanel.activeSelf);
        ui.onChangeGroupClick();
        Assert.Equal("服务器 1", GameObject.Find("UI_Group/group1/IdLabel").GetComponent<UILabel>().text);
        Assert.Equal("G2", GameObject.Find("UI_Group/group1/NameLabel").GetComponent<UILabel>().text);

        // Binding gives the guest account a name and password, then logs in with it again.
        ui.onBindingClick();
        Fill("UI_Binding/binding_bg", "bob", "pass");
        ui.commitBinding();
        Wait(() => ui.serverPanel.activeSelf);
        Account bob = Assert.Single(StoredAccounts());
        // Binding renames the guest account in place: it keeps the same id, takes the new user
        // name, and there is still one stored entry.
        Assert.Equal(guest.id, bob.id);
        Assert.Equal("bob", bob.userName);

        ui.showOtherView();
        Fill("UI_Other/other_bg", "bob", "pass");
        ui.commitOther();
        Wait(() => ui.serverPanel.activeSelf);

        // Into the game in group G2: the account keeps the group, and the game takes the player's record there.
        ui.onChangeGroupClick();
        grid.GetChild(1).gameObject.SendMessage("OnClick");
        GoGame();
        // G2's id is 2. The auth/update request sends 2, and the account, the player's general
        // record and the ranking all carry the guest's id with group 2.
        Assert.Equal(2u, (uint)Server.Received["POST auth/update"]["groupId"]);
        Assert.Equal(new[] { guest.id, 2u }, new[] { Account.Instance.id, Account.Instance.groupId });
        Assert.Equal(new[] { guest.id, 2u }, new[] { ServerData.generalInstance.playerId, ServerData.generalInstance.groupId });
        Assert.Equal("bob", ServerData.generalInstance.name);
        Assert.Equal(new[] { guest.id, 2u }, new[] { Ranking.Instance.playerId, Ranking.Instance.groupId });
        // His gear, as a fresh install has it: a group per item type, the rifle equipped.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, ServerData.equipmentInstance.Select(g => g.itemType));
        Assert.True(ServerData.equipmentInstance[0].items.Single(i => i.key == "01").equipped);
        Assert.Equal("exp_10", ServerData.mapDrops["1_1_0"].rewardItems[3].key);

        // Next launch, bob from the history goes in without choosing: his account keeps the group.
        Relaunch();
        ui = LoginScene();
        // Setting the history list to "bob" picks the bound account. No group is chosen this time,
        // yet the game lands in group 2 again.
        GameObject.Find("User_list").GetComponent<UIPopupList>().value = "bob";
        ui.onLoginClick();
        Wait(() => ui.serverPanel.activeSelf);
        GoGame();
        Assert.Equal(2u, ServerData.generalInstance.groupId);
    }

    /// <summary>The menu scene's UIManager with the shop and the sync page. UIManager's own Start asks to quit
    /// (the signature check fails), so it stays disabled: the pages are used behind that check.</summary>
    static UIManager MenuScene()
    {
        return SceneObject<UIManager>("UI Root", m =>
        {
            m.enabled = false;
            m.Waiting = Child<Transform>(m, "Waiting").gameObject;
            m.MaskClick = Child<Transform>(m, "MaskClick").gameObject;
            m.IapViewPage = Child<IAPViewPage>(m, "IapViewPage");
            m.IapViewPage.SyncLabel = Child<UILabel>(m.IapViewPage, "SyncLabel");
            var page = m.SyncViewPage = Child<SyncViewPage>(m, "SyncViewPage");
            // Each panel's inputs are looked up under that panel's own transform, because both the
            // login and register panels hold children named Name and Password.
            page.loginPanel = Child<Transform>(page, "Login").gameObject;
            page.registPanel = Child<Transform>(page, "Regist").gameObject;
            page.mainPanel = Child<Transform>(page, "Main").gameObject;
            page.syncPanel = Child<Transform>(page, "Sync").gameObject;
            page.loginName = Child<UIInput>(page.loginPanel.transform, "Name");
            page.loginPassword = Child<UIInput>(page.loginPanel.transform, "Password");
            page.registName = Child<UIInput>(page.registPanel.transform, "Name");
            page.registPassword = Child<UIInput>(page.registPanel.transform, "Password");
        });
    }

    static void WaitForMessage(string message)
    {
        Wait(() => UIPopup.CurrentMessage != null);
        Assert.Equal(message, UIPopup.CurrentMessage);
        // KillAll clears the popup, so the next WaitForMessage waits for a new message instead of
        // matching this one at once.
        UIPopup.KillAll();
    }

    [Fact]
    public void BackupUploadsTheInventoryAndRestoresItOnAFreshCatalogue()
    {
        var ui = MenuScene();
        SyncViewPage page = ui.SyncViewPage;
        // With no account stored, the sync button opens the sync page on its main panel.
        ui.IapViewPage.OnSyncBtnClick();
        Assert.True(page.mainPanel.activeSelf);

        page.GoToRegistPanel();
        page.registName.value = "carol";
        page.registPassword.value = "pw";
        page.commitRegist();
        Wait(() => page.syncPanel.activeSelf);
        Assert.False(ui.Waiting.activeSelf);

        page.onClickDownload();
        // A new account has no backup yet, so a download answers with the no-data message.
        WaitForMessage("msg-sync-nodata");

        // One ally, one armor and one gun are changed so that the upload holds values the later
        // restore can be checked against.
        AllyModel ally = ItemsDataBase.Instance.GetAllyByID("Ally_02");
        ally.CurrentHPLevel = 4;
        ally.CurrentSkillLevel = 2;
        ArmorModel armor = ItemsDataBase.Instance.GetArmorByID("Armor_02");
        armor.IsPurchased = true;
        armor.CurrentArmorHPLevel = 3;
        GunModel gun = ItemsDataBase.Instance.GetGunByID("101");
        gun.IsPurchased = true;
        gun.CurrentDamageLevel = 5;
        page.onClickUpload();
        WaitForMessage("msg-sync-backup-ok");

        // A new install: log in on the sync page and restore.
        FrameDriver.Reset();
        ui = MenuScene();
        page = ui.SyncViewPage;
        ui.IapViewPage.OnSyncBtnClick();
        page.GoToLoginPanel();
        // A code login that fails with an empty reply leaves the form as it is.
        var failed = new WWW(ServerConstants.LoginServerBaseUrl.Replace("rest/100/", ""));
        Wait(() => failed.isDone);
        page.loginCallback(failed);
        Assert.True(page.loginPanel.activeSelf);
        page.loginName.value = "carol";
        page.loginPassword.value = "pw";
        page.commitLogin();
        Wait(() => page.syncPanel.activeSelf);
        ally = ItemsDataBase.Instance.GetAllyByID("Ally_02");
        Assert.NotEqual(4, ally.CurrentHPLevel);

        page.onClickDownload();
        // The download writes back every uploaded value: HP 4, skill 2, the armor bought at level
        // 3 and the gun bought at damage level 5.
        WaitForMessage("msg-sync-sync-ok");
        Assert.Equal(4, ally.CurrentHPLevel);
        Assert.Equal(2, ally.CurrentSkillLevel);
        armor = ItemsDataBase.Instance.GetArmorByID("Armor_02");
        Assert.True(armor.IsPurchased);
        Assert.Equal(3, armor.CurrentArmorHPLevel);
        gun = ItemsDataBase.Instance.GetGunByID("101");
        Assert.True(gun.IsPurchased);
        Assert.Equal(5, gun.CurrentDamageLevel);

        // Back in the shop, the stored account makes the sync button back up at once.
        page.CloseFrame();
        // With an account now stored, the shop's sync label reads btn-sync-backup instead of
        // asking for a login.
        Assert.Equal("btn-sync-backup", ui.IapViewPage.SyncLabel.text);
        ally.CurrentHPLevel = 6;
        ui.IapViewPage.OnSyncBtnClick();
        WaitForMessage("msg-sync-backup-ok");
        // The savedata request carries the inventory as a JSON string in its data field. It is
        // parsed into UploadData to read Ally_02's hpLevel of 6, set just before the click.
        UploadData sent = JsonMapper.ToObject<UploadData>((string)Server.Received["POST data/savedata"]["data"]);
        Assert.Equal(6, sent.allys.Find(a => a.allyKey == "Ally_02").hpLevel);
    }

    [Fact]
    public void EquipmentUpdateAndLevelResultAreKeptByTheServerAndComeBackToTheirCallbacks()
    {
        SignIn("erin");
        var ui = MenuScene();

        AllyModel ally = ItemsDataBase.Instance.GetAllyByID("Ally_02");
        ally.CurrentHPLevel = 3;
        // upgradeAllyLevel shows the Waiting overlay while its request runs, and the overlay is
        // gone once the reply has come back.
        ItemsDataBase.Instance.upgradeAllyLevel(ally, new AllyModelState().equipmentUpdateCallback);
        Assert.True(ui.Waiting.activeSelf);
        Wait(() => !ui.Waiting.activeSelf);
        // The equipment request's items array holds an Ally_02 entry whose allyHPLevel is 3, the
        // level set just before.
        Assert.Equal(3, (int)Server.Received["POST equipment"]["items"].AsArray().Single(i => (string)i["key"] == "Ally_02")["allyHPLevel"]);

        // Because the GameObject is inactive, the added GameResultController's Awake and Start
        // don't run, and only its UploadResultCallback is used.
        var result = new GameObject("GameResult");
        result.SetActive(false);
        var upload = new MapUpload { chapter = 1, mapLevel = 2, result = 1, star = 3, mission = new[] { 1, 0, 1 } };
        NetManager.Instance.uploadMapResult(upload, result.AddComponent<GameResultController>().UploadResultCallback);
        Wait(() => ServerData.mapInstance != null);
        // The reply fills ServerData.mapInstance with one map of one section. mapLevel 2 comes
        // back as level 2, along with star 3 and missions 1, 0, 1, as sent.
        Section section = Assert.Single(Assert.Single(ServerData.mapInstance).sections);
        Assert.Equal(new[] { 2, 3, 1, 0, 1 }, new[] { section.level, section.star, section.mission[0], section.mission[1], section.mission[2] });
        // The server's reply still holds the ally level that the earlier equipment update sent.
        Assert.Equal(3, ServerData.equipmentInstance[(int)ItemTypes.Ally].items.Single(i => i.key == "Ally_02").allyHPLevel);
    }
}
