using System.Collections.Generic;
using Assets._Assets_.Scripts.Server;
using belranex.UI;
using LitJson;
using UnityEngine;
using Xunit;

public class ServerTests : EngineTest
{
    static void Wait(System.Func<bool> condition)
    {
        Assert.True(FrameDriver.StepUntil(condition), "no reply " + string.Join("\n", FrameDriver.Exceptions));
    }

    static List<Account> StoredAccounts()
    {
        return JsonMapper.ToObject<List<Account>>(PlayerPrefs.GetString("Account"));
    }

    /// <summary>The object at the path from a scene root, made where it is missing.</summary>
    static GameObject At(string path)
    {
        Transform parent = null;
        foreach (string name in path.Split('/'))
        {
            Transform t = parent == null ? (GameObject.Find("/" + name) ?? new GameObject(name)).transform : parent.Find(name);
            if (t == null)
            {
                t = new GameObject(name).transform;
                t.SetParent(parent, false);
            }
            parent = t;
        }
        return parent.gameObject;
    }

    static T At<T>(string path) where T : Component
    {
        return At(path).GetComponent<T>() ?? At(path).AddComponent<T>();
    }

    /// <summary>Types into a form's name and password fields.</summary>
    static void Fill(string form, string name, string password)
    {
        foreach (string field in new[] { "/groupname/nameInput", "/grouppassword/passwordInput", "/grouppassword2/password2Input" })
        {
            GameObject input = GameObject.Find(form + field);
            if (input != null) input.GetComponent<UIInput>().value = field.StartsWith("/groupname") ? name : password;
        }
    }

    /// <summary>The login scene: its panels, forms and lists under the names AccountUIManager finds, and the "GroupItem" prefab.</summary>
    static AccountUIManager LoginScene()
    {
        foreach (string panel in new[] { "UI_Login", "UI_Regist", "UI_Server", "UI_Binding", "UI_Other", "UI_Group", "CoverPage", "UI_Login/btnGuest", "UI_Login/btnBinding" }) At(panel);
        foreach (string form in new[] { "UI_Regist/regist_bg", "UI_Binding/binding_bg", "UI_Other/other_bg" })
            foreach (string field in new[] { "/groupname/nameInput", "/grouppassword/passwordInput", "/grouppassword2/password2Input" })
            {
                At<UILabel>(form + field + "/Label");
                At<UIInput>(form + field);
            }
        foreach (string label in new[] { "group1/IdLabel", "group1/NameLabel", "group2/TitleLabel" }) At<UILabel>("UI_Group/" + label);
        At<UIGrid>("UI_Group/group2/ScrollView/GridView");
        var item = FrameDriver.CreatePrefab("GroupItem");
        item.AddComponent<ServerGroupItem>();
        item.AddComponent<UIButton>();
        Child<UILabel>(item.transform, "IdLabel");
        Child<UILabel>(item.transform, "NameLabel");
        FrameDriver.AddResource("GroupItem", item);

        var list = At<UIPopupList>("UI_Login/User_list");
        var ui = SceneObject<AccountUIManager>("AccountUI");
        EventDelegate.Add(list.onChange, ui.onUserSelected);
        FrameDriver.Step();
        return ui;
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
        Assert.True(ui.coverPage.activeSelf);
        Wait(() => ui.serverPanel.activeSelf);

        Assert.False(ui.coverPage.activeSelf);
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
        Assert.NotEqual(alice.token, again.token);

        // Another account: a wrong password is refused, the right one logs in.
        list.value = "其他账号";
        Assert.True(ui.otherPanel.activeSelf);
        Fill("UI_Other/other_bg", "alice", "wrong");
        ui.commitOther();
        Wait(() => !ui.coverPage.activeSelf);
        FrameDriver.Step(5);
        Assert.True(ui.otherPanel.activeSelf);
        Assert.False(ui.serverPanel.activeSelf);

        Fill("UI_Other/other_bg", "alice", "secret");
        ui.commitOther();
        Wait(() => ui.serverPanel.activeSelf);
        Assert.Equal(alice.id, Assert.Single(StoredAccounts()).id);
    }

    [Fact]
    public void GuestPlaysChoosesAServerGroupAndBindsANameToTheAccount()
    {
        var ui = LoginScene();
        ui.onGuestClick();
        Wait(() => ui.serverPanel.activeSelf);
        Account guest = Assert.Single(StoredAccounts());
        Assert.StartsWith("guest", guest.userName);

        ui.onChangeGroupClick();
        Assert.True(ui.groupPanel.activeSelf);
        Transform grid = GameObject.Find("UI_Group/group2/ScrollView/GridView").transform;
        Wait(() => grid.childCount == 2);
        Assert.Equal("服务器 1-2", GameObject.Find("UI_Group/group2/TitleLabel").GetComponent<UILabel>().text);
        Assert.Equal("1区", grid.GetChild(0).Find("IdLabel").GetComponent<UILabel>().text);
        Assert.Equal("G2", grid.GetChild(1).Find("NameLabel").GetComponent<UILabel>().text);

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
        Assert.Equal(guest.id, bob.id);
        Assert.Equal("bob", bob.userName);

        ui.showOtherView();
        Fill("UI_Other/other_bg", "bob", "pass");
        ui.commitOther();
        Wait(() => ui.serverPanel.activeSelf);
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
        UIPopup.KillAll();
    }

    [Fact]
    public void BackupUploadsTheInventoryAndRestoresItOnAFreshCatalogue()
    {
        var ui = MenuScene();
        SyncViewPage page = ui.SyncViewPage;
        ui.IapViewPage.OnSyncBtnClick();
        Assert.True(page.mainPanel.activeSelf);

        page.GoToRegistPanel();
        page.registName.value = "carol";
        page.registPassword.value = "pw";
        page.commitRegist();
        Wait(() => page.syncPanel.activeSelf);
        Assert.False(ui.Waiting.activeSelf);

        page.onClickDownload();
        WaitForMessage("msg-sync-nodata");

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
        page.loginName.value = "carol";
        page.loginPassword.value = "pw";
        page.commitLogin();
        Wait(() => page.syncPanel.activeSelf);
        ally = ItemsDataBase.Instance.GetAllyByID("Ally_02");
        Assert.NotEqual(4, ally.CurrentHPLevel);

        page.onClickDownload();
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
        Assert.Equal("btn-sync-backup", ui.IapViewPage.SyncLabel.text);
        ally.CurrentHPLevel = 6;
        ui.IapViewPage.OnSyncBtnClick();
        WaitForMessage("msg-sync-backup-ok");
        UploadData sent = JsonMapper.ToObject<UploadData>((string)Server.Received["POST data/savedata"]["data"]);
        Assert.Equal(6, sent.allys.Find(a => a.allyKey == "Ally_02").hpLevel);
    }

    [Fact]
    public void EquipmentUpdateAndLevelResultAreKeptByTheServerAndComeBackToTheirCallbacks()
    {
        var ui = MenuScene();
        ServerData.equipmentInstance = new List<Equipment>();
        ServerData.mapInstance = null;
        // Signed in, as the login scene leaves it.
        var login = new Account { userName = "erin", password = StringEncryption.GetMd5_16("pw") };
        string code = null;
        NetManager.Instance.userRegist(login, www => code = JsonMapper.ToObject<ResponseObj>(www.text).content.Trim('"'));
        Wait(() => code != null);
        NetManager.Instance.codeLogin(code, www => Account.Instance = JsonMapper.ToObject<Account>(JsonMapper.ToObject<ResponseObj>(www.text).content));
        Wait(() => Account.Instance != null && Account.Instance.userName == "erin");

        AllyModel ally = ItemsDataBase.Instance.GetAllyByID("Ally_02");
        ally.CurrentHPLevel = 3;
        ItemsDataBase.Instance.upgradeAllyLevel(ally, new AllyModelState().equipmentUpdateCallback);
        Assert.True(ui.Waiting.activeSelf);
        Wait(() => !ui.Waiting.activeSelf);
        Assert.Equal(3, (int)Server.Received["POST equipment"]["items"][0]["allyHPLevel"]);
        EquipmentItem kept = Assert.Single(Assert.Single(ServerData.equipmentInstance).items);
        Assert.Equal("Ally_02", kept.key);

        var result = new GameObject("GameResult");
        result.SetActive(false);
        var upload = new MapUpload { chapter = 1, mapLevel = 2, result = 1, star = 3, mission = new[] { 1, 0, 1 } };
        NetManager.Instance.uploadMapResult(upload, result.AddComponent<GameResultController>().UploadResultCallback);
        Wait(() => ServerData.mapInstance != null);
        Section section = Assert.Single(Assert.Single(ServerData.mapInstance).sections);
        Assert.Equal(new[] { 2, 3, 1, 0, 1 }, new[] { section.level, section.star, section.mission[0], section.mission[1], section.mission[2] });
        Assert.Equal(3, Assert.Single(ServerData.equipmentInstance[0].items).allyHPLevel);
    }
}
