/*
 * Drives an NGUI account screen. It restores saved accounts from PlayerPrefs and lets the player
 * log in, register, play as guest, bind the current account to a name and password, pick a server
 * group and enter the game. Each network action shows the cover page and calls NetManager with one
 * of the callbacks here. The callback hides the cover, parses a ResponseObj and, on status 1,
 * updates state or chains the next request. Logins pass through codeCallback, whose code is traded
 * by codeLogin for an account in loginCallback. Entering the game updates the account's group,
 * fetches server data in GeneralCallback and loads "RealStartScene".
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Assets._Assets_.Scripts.Server;

public class AccountUIManager : MonoBehaviour
{

    //UI

    //Panel
    public GameObject loginPanel;
    public GameObject registPanel;
    public GameObject serverPanel;
    public GameObject bindingPanel;
    public GameObject otherPanel;
    public GameObject groupPanel;

    public GameObject coverPage;
    public GameObject MaskClick;
    public GameObject Waiting;

    //Login

    private UIPopupList userList;
    private GameObject guestBtn;
    private GameObject bindingBtn;

    //Data

    private List<Account> historyAccounts;
    private List<Server> serverList;
    private List<Servergroup> groupList;
    private Account currentAccount;
    private Servergroup currentSelectGroup;

    /// <summary>
    /// When true, every click handler skips the network and loads the game scene at once.
    /// </summary>
    private bool isTest = false;

    public int currentStatus = 0;
    // Use this for initialization
    void Start()
    {

        //加载所有历史账号
        string history = PlayerPrefs.GetString("Account");
        // If parsing yields null, the fallback below supplies an empty list, so later code can
        // rely on historyAccounts never being null.
        if (history != null)
        {
            historyAccounts = JsonMapper.ToObject<List<Account>>(history);
        }
        if (historyAccounts == null)
        {
            historyAccounts = new List<Account>();
        }

        //找到所有UI对象
        loginPanel = GameObject.Find("UI_Login");
        registPanel = GameObject.Find("UI_Regist");
        serverPanel = GameObject.Find("UI_Server");
        bindingPanel = GameObject.Find("UI_Binding");
        otherPanel = GameObject.Find("UI_Other");
        groupPanel = GameObject.Find("UI_Group");

        coverPage = GameObject.Find("CoverPage");
        // The cover page stays hidden until WaitingBegin shows it for a request.
        coverPage.SetActive(false);


        //Login

        userList = GameObject.Find("User_list").GetComponent<UIPopupList>();
        guestBtn = GameObject.Find("btnGuest");
        bindingBtn = GameObject.Find("btnBinding");

        activeAll();
        initList();
    }

    //加载登陆列表
    private void initList()
    {
        // Fills the popup with two fixed entries whose data are the strings "others" and "clear",
        // then one entry per saved account with the Account object as data; onUserSelected tells
        // them apart by that data.
        int count = historyAccounts.Count;
        userList.AddItem("其他账号", "others");
        userList.AddItem("Clear all", "clear");
        NGUITools.SetActive(bindingBtn, false);
        if (count > 0)
        {
            // When saved accounts exist the guest button is hidden, so guest play is offered only
            // when there is no history.
            NGUITools.SetActive(guestBtn, false);
            for (int i = 0; i < count; i++)
            {
                Account account = historyAccounts[i];
                userList.AddItem(account.userName, account);
            }
        }

        showLoginView();
    }

    public void activeAll()
    {
        NGUITools.SetActive(loginPanel, true);
        NGUITools.SetActive(registPanel, true);
        NGUITools.SetActive(serverPanel, true);
        NGUITools.SetActive(bindingPanel, true);
        NGUITools.SetActive(otherPanel, true);
        NGUITools.SetActive(groupPanel, true);
    }
    // Update is called once per frame
    void Update()
    {

    }

    //切换页面显示
    public void showLoginView()
    {
        NGUITools.SetActive(loginPanel, true);
        NGUITools.SetActive(registPanel, false);
        NGUITools.SetActive(serverPanel, false);
        NGUITools.SetActive(bindingPanel, false);
        NGUITools.SetActive(otherPanel, false);
        NGUITools.SetActive(groupPanel, false);
    }

    public void showRegistView()
    {
        NGUITools.SetActive(loginPanel, false);
        NGUITools.SetActive(registPanel, true);
        NGUITools.SetActive(serverPanel, false);
        NGUITools.SetActive(bindingPanel, false);
        NGUITools.SetActive(otherPanel, false);
        NGUITools.SetActive(groupPanel, false);
    }

    public void showServerView(Servergroup newGroup)
    {
        // Stores the chosen group so onChangeGroupClick can show it and onGoGameClick can write
        // its id into the account; loginCallback passes null, clearing any earlier choice.
        currentSelectGroup = newGroup;
        NGUITools.SetActive(loginPanel, false);
        NGUITools.SetActive(registPanel, false);
        NGUITools.SetActive(serverPanel, true);
        NGUITools.SetActive(bindingPanel, false);
        NGUITools.SetActive(otherPanel, false);
        NGUITools.SetActive(groupPanel, false);
    }

    public void showBindingView()
    {
        NGUITools.SetActive(loginPanel, false);
        NGUITools.SetActive(registPanel, false);
        NGUITools.SetActive(serverPanel, false);
        NGUITools.SetActive(bindingPanel, true);
        NGUITools.SetActive(otherPanel, false);
        NGUITools.SetActive(groupPanel, false);
    }

    public void showOtherView()
    {
        NGUITools.SetActive(loginPanel, false);
        NGUITools.SetActive(registPanel, false);
        NGUITools.SetActive(serverPanel, false);
        NGUITools.SetActive(bindingPanel, false);
        NGUITools.SetActive(otherPanel, true);
        NGUITools.SetActive(groupPanel, false);
    }

    public void showGroupView()
    {
        NGUITools.SetActive(loginPanel, false);
        NGUITools.SetActive(registPanel, false);
        NGUITools.SetActive(serverPanel, false);
        NGUITools.SetActive(bindingPanel, false);
        NGUITools.SetActive(otherPanel, false);
        NGUITools.SetActive(groupPanel, true);
    }

    public void onUserSelected()
    {
        object selected = UIPopupList.current.data;
        // Compares by reference; this matches because initList stored these same interned string
        // literals as the item data.
        if (selected == (object)"clear")
        {
            // DeleteAll wipes every PlayerPrefs key, not only "Account"; the popup is then emptied
            // and rebuilt with just the two fixed entries.
            PlayerPrefs.DeleteAll();
            historyAccounts.Clear();
            UIPopupList.current.Clear();
            initList();
        }
        else if (selected == (object)"others")
        {
            showOtherView();
        }
        else
        {
            // Any other data is an Account added by initList, which becomes the account used by
            // onLoginClick and onGuestClick.
            currentAccount = (Account)selected;
        }
    }

    //登录
    public void onLoginClick()
    {
        if (isTest)
        {
            startGame();
            return;
        }
        WaitingBegin();
        // The reply goes to codeCallback, which continues the login through codeLogin.
        NetManager.Instance.login(currentAccount, codeCallback);
    }

    //跳转绑定页面
    public void onBindingClick()
    {
        if (isTest)
        {
            startGame();
            return;
        }

        showBindingView();
    }

    //guest guest
    public void onGuestClick()
    {
        if (isTest)
        {
            startGame();
            return;
        }

        // With no account chosen, an empty Account is registered as a temporary guest, and the
        // reply follows the same code path as a login.
        if (currentAccount == null)
        {
            currentAccount = new Account();
            WaitingBegin();
            //Regist a temp account
            NetManager.Instance.userRegist(currentAccount, codeCallback);
        }
        else
        {
            WaitingBegin();
            //Login with current Account
            NetManager.Instance.login(currentAccount, codeCallback);
        }
    }

    public void onChangeGroupClick()
    {
        // The group panel must be active before the Find calls below, since GameObject.Find skips
        // inactive objects.
        showGroupView();

        if (currentSelectGroup != null)
        {
            UILabel serverId = GameObject.Find("UI_Group/group1/IdLabel").GetComponent<UILabel>();
            UILabel serverName = GameObject.Find("UI_Group/group1/NameLabel").GetComponent<UILabel>();

            // Shows the selected group's serverId after the "服务器 " prefix, e.g. serverId 2 gives
            // "服务器 2".
            serverId.text = "服务器 " + currentSelectGroup.serverId;
            serverName.text = currentSelectGroup.groupName;
        }
        else if (currentAccount != null)
        {

            UILabel serverId = GameObject.Find("UI_Group/group1/IdLabel").GetComponent<UILabel>();
            UILabel serverName = GameObject.Find("UI_Group/group1/NameLabel").GetComponent<UILabel>();

        }

        // The group list is fetched only once; groupCallback fills groupList and builds the grid,
        // so later visits reuse the grid already built.
        if (groupList == null)
        {
            WaitingBegin();
            NetManager.Instance.getGroupList(currentAccount.token, groupCallback);
        }
    }

    public void onGoGameClick()
    {
        // UIButton.current is the button being clicked; its label shows the in-progress text and
        // the button is disabled so it cannot send a second request.
        UILabel startGameContent = UIButton.current.GetComponentInChildren<UILabel>();
        if (startGameContent != null)
        {
            startGameContent.text = "登录中...";

        }

        UIButton.current.enabled = false;

        if (isTest)
        {
            startGame();
            return;
        }

        UserData data = new UserData();
        data.data = "Test Data2";
        // Without a selection the account keeps the groupId it already has.
        if (currentSelectGroup != null)
        {
            currentAccount.groupId = currentSelectGroup.id;
        }
        WaitingBegin();
        // Sends the account with its group to the server; changeGroupCallback then saves it and
        // requests the game data.
        NetManager.Instance.updateAccount(currentAccount, changeGroupCallback);
    }

    public void startGame()
    {
        Application.LoadLevel("RealStartScene");
    }

    public void showServerData()
    {

        if (groupList != null)
        {
            int count = groupList.Count;
            UILabel title = GameObject.Find("UI_Group/group2/TitleLabel").GetComponent<UILabel>();
            GameObject gridobj = GameObject.Find("UI_Group/group2/ScrollView/GridView");
            UIGrid grid = GameObject.Find("UI_Group/group2/ScrollView/GridView").GetComponent<UIGrid>();
            // Each group becomes a "GroupItem" prefab instance under the grid, tagged with its
            // list index so __ItemOnClickHandler can map a click back to groupList.
            for (int i = 0; i < count; i++)
            {

                Servergroup group = groupList[i];
                GameObject childObj = NGUITools.AddChild(gridobj, Resources.Load("GroupItem") as GameObject);
                UILabel idLabel = childObj.transform.Find("IdLabel").gameObject.GetComponent<UILabel>();
                UILabel nameLabel = childObj.transform.Find("NameLabel").gameObject.GetComponent<UILabel>();
                ServerGroupItem servergroupItem = childObj.gameObject.GetComponent<ServerGroupItem>();
                servergroupItem.index = i;
                // The id is shown with the "区" suffix, e.g. id 4 gives "4区".
                idLabel.text = group.id + "区";
                nameLabel.text = group.groupName;
                UIButton btn = childObj.gameObject.GetComponent<UIButton>();
                EventDelegate.Add(btn.onClick, () =>
                {
                    __ItemOnClickHandler();
                });


            }
            // Reposition lays out the children just added.
            grid.repositionNow = true;
            grid.Reposition();
            if (count > 0)
            {

                // The title gives the item range, e.g. three groups give "服务器 1-3".
                title.text = "服务器 1-" + count;
            }
            else
            {
                title.text = "服务器 0-0";
            }
        }
    }

    public void __ItemOnClickHandler()
    {
        // UIButton.current is the clicked grid item; its stored index picks the group from the
        // list the grid was built from.
        ServerGroupItem servergroupItem = UIButton.current.gameObject.GetComponent<ServerGroupItem>();


        if (groupList != null)
        {
            Servergroup sel_group = groupList[servergroupItem.index];
            showServerView(sel_group);
        }
    }
    //注册
    public void commitRegist()
    {
        if (isTest)
        {
            startGame();
            return;
        }
        // The name comes from the label drawn inside the input, and the passwords come from
        // UIInput.value.
        UILabel nameLabel = GameObject.Find("UI_Regist/regist_bg/groupname/nameInput").GetComponentInChildren<UILabel>();
        UIInput pwdLabel = GameObject.Find("UI_Regist/regist_bg/grouppassword/passwordInput").GetComponentInChildren<UIInput>();
        UIInput pwdLabel2 = GameObject.Find("UI_Regist/regist_bg/grouppassword2/password2Input").GetComponentInChildren<UIInput>();
        string userName = nameLabel.text;
        string password = pwdLabel.value;
        string password2 = pwdLabel2.value;
        if (userName == null)
        {
            return;
        }
        // Registration goes ahead only when both password fields match; otherwise nothing happens
        // and no message is shown.
        if (password.Equals(password2))
        {

            Account account = new Account();
            account.userName = userName;
            // The password is hashed with GetMd5_16 before it is sent.
            account.password = StringEncryption.GetMd5_16(password);
            WaitingBegin();
            // A successful registration continues through codeCallback like a login.
            NetManager.Instance.userRegist(account, codeCallback);
        }
    }

    //Commit new account data to binding old account
    public void commitBinding()
    {
        if (isTest)
        {
            startGame();
            return;
        }
        UILabel nameLabel = GameObject.Find("UI_Binding/binding_bg/groupname/nameInput").GetComponentInChildren<UILabel>();
        UIInput pwdLabel = GameObject.Find("UI_Binding/binding_bg/grouppassword/passwordInput").GetComponentInChildren<UIInput>();
        UIInput pwdLabel2 = GameObject.Find("UI_Binding/binding_bg/grouppassword2/password2Input").GetComponentInChildren<UIInput>();
        string userName = nameLabel.text;
        string password = pwdLabel.value;
        string password2 = pwdLabel2.value;
        if (userName == null)
        {
            return;
        }
        if (password.Equals(password2))
        {

            Account account = new Account();
            // The current id and token go into the request together with the new name and hashed
            // password, and bindingCallback then logs in again with the returned account.
            account.id = currentAccount.id;
            account.token = currentAccount.token;
            account.userName = userName;
            account.password = StringEncryption.GetMd5_16(password);
            WaitingBegin();
            NetManager.Instance.updateAccount(account, bindingCallback);
        }
    }

    //OtherLogin
    public void commitOther()
    {
        if (isTest)
        {
            startGame();
            return;
        }
        UILabel nameLabel = GameObject.Find("UI_Other/other_bg/groupname/nameInput").GetComponentInChildren<UILabel>();
        UIInput pwdLabel = GameObject.Find("UI_Other/other_bg/grouppassword/passwordInput").GetComponentInChildren<UIInput>();
        string userName = nameLabel.text;
        string password = pwdLabel.value;

        // Unlike register and binding there is no confirmation field, so the typed name and hashed
        // password go straight to login.
        Account account = new Account();
        account.userName = userName;
        account.password = StringEncryption.GetMd5_16(password);
        WaitingBegin();
        NetManager.Instance.login(account, codeCallback);

    }

    public void changeGroupCallback(WWW www)
    {
        WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("get code error is :" + www.error);
        }
        else
        {
            ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
            if (response.status == 1)
            {
                string code = response.content;
                // The server's account replaces the local one, but the token is first copied over
                // from the current account so the session token is kept.
                Account newAccount = JsonMapper.ToObject<Account>(code);
                newAccount.token = currentAccount.token;
                currentAccount = newAccount;
                //保存账号
                SaveAccountPref(newAccount);
                // Account.Instance is published and ServerConstants.resetUrl runs before the data
                // request below, whose reply GeneralCallback uses to enter the game.
                Account.Instance = currentAccount;
                ServerConstants.resetUrl();

                WaitingBegin();
                NetManager.Instance.getServerData(currentAccount.groupId, currentAccount.id, currentAccount.token, GeneralCallback);
            }
        }
    }

    public void codeCallback(WWW www)
    {
        WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("get code error is :" + www.error);
        }
        else
        {
            ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
            if (response.status == 1)
            {
                string code = response.content;
                // Strips every double-quote character, so a code that arrives as a quoted JSON
                // string reaches codeLogin as bare text.
                code = code.Replace("\"", string.Empty); //Http Error Resolve Code
                WaitingBegin();
                NetManager.Instance.codeLogin(code, loginCallback);
            }
        }
    }

    public void loginCallback(WWW www)
    {
        WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("login error is :" + www.error);
        }
        else
        {
            ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
            if (response.status == 1)
            {
                string content = response.content;
                Account account = JsonMapper.ToObject<Account>(content);
                // This account becomes current and moves to the top of the saved history before
                // the server panel opens with no group selected.
                currentAccount = account;
                SaveAccountPref(account);
                showServerView(null);
            }
        }
    }

    public void bindingCallback(WWW www)
    {
        WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("binding account error is :" + www.error);
        }
        else
        {
            ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
            if (response.status == 1)
            {
                string content = response.content;
                Account account = JsonMapper.ToObject<Account>(content);
                // The returned account is saved, then logged in again through the same code path
                // as onLoginClick.
                currentAccount = account;
                SaveAccountPref(account);
                //现在登录新的账号

                WaitingBegin();
                NetManager.Instance.login(currentAccount, codeCallback);
            }
        }
    }


    public void serverCallback(WWW www)
    {
        WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("get server error is :" + www.error);
        }
        else
        {
            ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
            if (response.status == 1)
            {
                string content = response.content;
                // Stores the server list, then chains a group-list request handled by
                // groupCallback.
                serverList = JsonMapper.ToObject<List<Server>>(content);
                WaitingBegin();
                NetManager.Instance.getGroupList(currentAccount.token, groupCallback);
            }
        }
    }

    public void groupCallback(WWW www)
    {
        WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("get group error is :" + www.error);
        }
        else
        {
            ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
            if (response.status == 1)
            {
                string content = response.content;
                // groupList is replaced and the grid is built in the same step; onChangeGroupClick
                // checks groupList to avoid fetching again.
                groupList = JsonMapper.ToObject<List<Servergroup>>(content);
                showServerData();
            }
        }
    }

    public void GeneralCallback(WWW www)
    {
        WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("get general error is :" + www.error);
        }
        else
        {
            ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
            if (response.status == 1)
            {
                string content = response.content;
                ServerData data = JsonMapper.ToObject<ServerData>(content);

                // Splits the server data into static holders that outlive the scene change started
                // by startGame, so they are all set before it runs.
                ServerData.generalInstance = data.general;
                Ranking.Instance = data.userRanking;
                ServerData.equipmentInstance = data.equipmentList;
                ServerData.mapDrops = data.dropItems;
                startGame();
            }
        }
    }


    //Manager loading view
    public void WaitingBegin()
    {
        // Only shows the cover page and keeps no count, so in a chained request the next
        // WaitingBegin follows right after the callback's WaitingEnd.
        coverPage.SetActive(true);
    }

    public void WaitingEnd()
    {
        coverPage.SetActive(false);
    }


    public void SaveAccountPref(Account newAccount)
    {

        //Delete,new upload
        int historyCount = historyAccounts.Count;
        for (int i = 0; i < historyCount; i++)
        {
            Account account = historyAccounts[i];
            if (account.id == newAccount.id)
            {
                historyAccounts.RemoveAt(i);
                break;
            }
        }

        historyAccounts.Insert(0, newAccount);

        // The whole list is written back as JSON under the "Account" key that Start reads.
        string code = JsonMapper.ToJson(historyAccounts);
        PlayerPrefs.SetString("Account", code);
        PlayerPrefs.Save();
    }


    //Callback for upload Data
    public void uploadUserDataCallback(WWW www)
    {
        WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("Upload data error is :" + www.error);
        }
        else
        {
            ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
            if (response.status == 1)
            {
                string content = response.content;
                // A literal "null" text counts as no content.
                if (content != null && !content.Equals("null"))
                {

                    UserData callbackUserdata = JsonMapper.ToObject<UserData>(content);
                }
            }
        }
    }
}
