/*
 * Tracks one or two game counters, works out a mission's state from progress and a time window,
 * stores the mission in xDataPrefs and pays out its rewards. Init restores saved fields and binds
 * Refresh to the counters that DataCollector returns, so each change to a bound Data value is
 * copied into Current. Start resets Original to the current count and enters Progress.
 * CurrentState turns Progress into Complete once Current minus Original reaches Target. Finish
 * pays a completed mission and saves all fields under Key. Init must run before the other calls,
 * because Refresh reads the sources that Init builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

[Serializable]
public class Mission
{
    public MissionCategory Category;
    public MissionType Type;
    public string ID; // 枪械任务时为“枪名”
    public float Target;
    public List<MissionReward> Rewards;

    /// <summary>
    /// Copies rewards into a new list, so later changes to the caller's list do not reach the
    /// mission. A null list throws. Type and ID keep their defaults here.
    /// </summary>
    public Mission(MissionCategory category, float target, List<MissionReward> rewards)
    {
        Category = category;
        Target = target;
        Rewards = new List<MissionReward>(rewards);
    }

    /// <summary>
    /// Without this window, Begin stays at the default DateTime and End at DateTime.MaxValue, so
    /// the time checks in CurrentState never fire.
    /// </summary>
    public Mission(MissionCategory category, float target, List<MissionReward> rewards, DateTime begin, DateTime end)
        : this(category, target, rewards)
    {
        Begin = begin;
        End = end;
    }

    public string Description
    {
        get
        {
            // Counting missions show Target in their text. A weapon mission with an ID shows that
            // gun's localized name from ItemsDataBase instead.
            if (Type == MissionType.KillEnemy|| Type==MissionType.HeadshotEnemy|| Type == MissionType.HeadshotKillEnemy)
            {
                return Localization.Format("map-lbl-mission-" + Type, Target);
            }
            else if (Type == MissionType.SpecifiedWeapon)
            {
                if (string.IsNullOrEmpty(ID))
                {
                    return Localization.Format("map-lbl-mission-" + Type, Target);
                }
                else
                {
					return Localization.Format("map-lbl-mission-" + Type, ItemsDataBase.Instance.GetGunByID(ID).LocalizedName);
                }
            }
            else
            {
                return Localization.Format("map-lbl-mission-" + Type, Target);
            }
        } }

    /// <summary>
    /// No separator goes before id, and a null id adds nothing. Example: Total, KillEnemy and null
    /// give "Total_KillEnemy", and id "X" gives "Total_KillEnemyX".
    /// </summary>
    public static string FormatKey(MissionCategory category, MissionType type, string id = null)
    {
        return "" + category + "_" + type + id;
    }
    public string Key
    {
        get
        {
            // Per-match missions are stored per level: for level "L1" the key is
            // "L1_OneGame_KillEnemy". MissionManager registers missions under FormatKey alone,
            // without this prefix.
            if (Category == MissionCategory.OneGame)
            {
                return GameManager.CurrentPlayingLevelId+ "_"  + FormatKey(Category, Type, ID);
            }
            return FormatKey(Category, Type, ID);
        }
    }

    private DateTime begin;
    public DateTime Begin
    {
        get { return begin; }
        private set { begin = value; }
    }

    private DateTime end = DateTime.MaxValue;
    public DateTime End
    {
        get { return end; }
        private set { end = value; }
    }

    /// <summary>
    /// The count at the last Reset. Progress is measured from it, so counts gathered before the
    /// mission starts are ignored.
    /// </summary>
    private float original;
    public float Original
    {
        get { return original; }
        private set { original = value; }
    }

    private float current;
    public float Current
    {
        get { return current; }
        set
        {
            current = value;
        }
    }

    private MissionState state;
    public MissionState State
    {
        get { return state; }
        private set { state = value; }
    }

    public float Progress
    {
        // Example: Original 10, Current 25 and Target 30 give (25 - 10) / 30 = 0.5.
        get { return (Current - Original) / Target; }
    }

    public MissionState CurrentState()
    {
        // Complete and Reward are final here, so the time window never moves a finished mission.
        if (!IsDone())
        {
            // Completion is judged from the stored Current, which Refresh updates whenever a bound
            // counter changes.
            if (State == MissionState.Progress && Progress >= 1)
            {
                State = MissionState.Complete;
            }
            switch (State)
            {
                case MissionState.NotStarted:
                case MissionState.Outdated:
                    break;
                case MissionState.Idle:
                case MissionState.Progress:
                    // Only Idle and Progress are checked against the window. Once a mission is
                    // NotStarted or Outdated, this method leaves it there.
                    if (NetworkTime.UtcNow < Begin) State = MissionState.NotStarted;
                    if (NetworkTime.UtcNow > End) State = MissionState.Outdated;
                    break;
                case MissionState.Complete:
                case MissionState.Reward:
                    break;
            }
        }
        return State;
    }

    #region realize

    Dictionary<DataType, MissionSource> dataSources;

    DataType dataType
    {
        get
        {
            // Maps a MissionType to the DataType of the same name, for example HeadshotEnemy. A
            // type with no such counter, such as Headshot100, gives Undefined and is handled case
            // by case.
            if (Enum.IsDefined(typeof(DataType), Type.ToString()))
            {
                return (DataType)Enum.Parse(typeof(DataType), Type.ToString());
            }
            return DataType.Undefined;
        }
    }

    void Reset()
    {
        // Refreshing first makes Original the latest count, so Progress starts again at 0 from
        // this moment.
        Refresh();
        Original = Current;
    }

    void Refresh(Data data = null)
    {
        // Only Idle and Progress missions take new counts, so a finished or outdated mission keeps
        // its last Current. The CurrentState call here can switch Progress to Complete before the
        // read happens.
        if (CurrentState() == MissionState.Progress || CurrentState() == MissionState.Idle)
        {
            if (dataType != DataType.Undefined)
            {
                Current = dataSources[dataType].data.Value;
            }
            else
            {
                switch (Type)
                {
                    case MissionType.Headshot100:
                        // The ratio of headshots to shots fired: 30 of 120 gives 0.25. The other
                        // computed types leave Current unchanged.
                        Current = (float)dataSources[DataType.HeadshotEnemy].data.Value / (float)dataSources[DataType.ShotsFired].data.Value;
                        break;
                    case MissionType.LimitTime:
                        break;
                    case MissionType.AllyAlive: 
                        break;
                    case MissionType.PlayerHPRemain:
                        break;
                    case MissionType.SpecifiedWeapon:
                        break;
                }
            }
            // A log line is written only when Refresh runs as a data handler, not when Reset calls
            // it.
            if (data != null)
            {
                DEBUG.LogWithTag("Mission", string.Format("Refresh: {0}", this));
            }
        }
    }

    public void Init()
    {
        // Saved state is read under this mission's Key; where none is saved, the constructor's
        // window stays. Per-match keys depend on the current level, so Init must run after that
        // level is set.
        begin = xDataPrefs.Get("Mission", Key + "_Begin", begin);
        end = xDataPrefs.Get("Mission", Key + "_End", end);
        original = xDataPrefs.Get("Mission", Key + "_Original", 0f);
        current = xDataPrefs.Get("Mission", Key + "_Current", 0f);
        state = (MissionState)xDataPrefs.Get("Mission", Key + "_State", (int)MissionState.Idle);

        Action<DataType> addDataSource = (DataType type) =>
        {
            var data = DataCollector.Query(type, ID);
            // Sources are created only for counters that DataCollector returns; a counter it does
            // not return gets no source.
            if (data != null)
            {
                var source = new MissionSource(data);
                // Binds under Key. A second Init with the same key replaces the first handler.
                source.Bind(Key, Refresh);
                dataSources.Add(type, source);
            }
        };
        dataSources = new Dictionary<DataType, MissionSource>();
        if (dataType != DataType.Undefined)
        {
            addDataSource(dataType);
        }
        else
        {
            switch (Type)
            {
                case MissionType.Headshot100:
                    addDataSource(DataType.HeadshotEnemy);
                    addDataSource(DataType.ShotsFired);
                    break;
                case MissionType.LimitTime:
                    break;
                case MissionType.AllyAlive:
                    break;
                case MissionType.PlayerHPRemain:
                    break;
                case MissionType.SpecifiedWeapon:
                    break;
            }
        }
        DEBUG.LogWithTag("Mission", string.Format("Init: {0}", this));
    }

    public void Start(bool restart = true)
    {
        // && binds tighter than ||. An Idle mission always starts, and a mission that is not
        // per-match also restarts from any state when restart is true. CurrentState runs first in
        // every case, so the time window is applied before the test.
        if (CurrentState() == MissionState.Idle || Category != MissionCategory.OneGame && restart)
        {
            // Reset runs before the state changes, so for an Idle mission Refresh still reads the
            // latest count.
            Reset();
            State = MissionState.Progress;
            DEBUG.LogWithTag("Mission", string.Format("Start: {0}", this));
        }
    }

    public void Stop()
    {
        // Only a running mission stops. Resetting on the way to Idle throws away the progress made
        // so far.
        if (CurrentState() == MissionState.Progress)
        {
            Reset();
            State = MissionState.Idle;
            DEBUG.LogWithTag("Mission", string.Format("Stop: {0}", this));
        }
    }

    public void Finish(bool stop = true)
    {
        // A completed mission is paid once, because Reward moves it to the Reward state, which
        // later calls pass over.
        switch (CurrentState())
        {
            case MissionState.Complete:
                Reward();
                break;
            case MissionState.Progress:
                if (stop) Stop();
                break;
        }

        // Saved whatever the state is, so an unchanged mission is written back as it was.
        xDataPrefs.Set("Mission", Key + "_Begin", begin);
        xDataPrefs.Set("Mission", Key + "_End", end);
        xDataPrefs.Set("Mission", Key + "_Original", original);
        xDataPrefs.Set("Mission", Key + "_Current", current);
        xDataPrefs.Set("Mission", Key + "_State", (int)state);
    }

    /// <summary>
    /// Applies each reward through GameManager or through item stock, and skips an item id that
    /// ItemsDataBase cannot find. The state becomes Reward even when there are no rewards, and the
    /// log then ends with " null".
    /// </summary>
    void Reward()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Mission complete! Rewards:");
        if (Rewards != null && Rewards.Count > 0)
        {
            foreach (var reward in Rewards)
            {
                sb.AppendLine("| " + reward);
                switch (reward.type)
                {
                    case MissionReward.Type.Coin:
                        GameManager.PlusOrMinusPlayerCash(reward.value);
                        break;
                    case MissionReward.Type.Diamond:
                        GameManager.PlusOrMinusPlayerDiamond(reward.value);
                        break;
                    case MissionReward.Type.Exp:
                        // Experience is added with a callback that does nothing.
                        GameManager.PlusPlayerExp(reward.value, () => { });
                        break;
                    case MissionReward.Type.Item:
                        var item = ItemsDataBase.Instance.GetItem(reward.id);
                        if (item != null)
                        {
                            item.ItemsStock += reward.value;
                        }
                        break;
                }
            }
        }
        else
        {
            sb.Append(" null");
        }
        DEBUG.LogWithTag("Mission", sb.ToString());
        State = MissionState.Reward;
    }

    public override string ToString()
    {
        return string.Format("[{0}][{1}] Progress: {2}", Key, State, Progress);
    }

    #endregion

    #region  api

    public bool IsDone()
    {
        // Complete and Reward both count as done, whether or not the reward has been paid.
        return State == MissionState.Complete || State == MissionState.Reward;
    }

    public bool IsDoneSelf(string LevelId)
    {
        // Builds the same key that Key gives a per-match mission on LevelId, so saved results of
        // levels other than the current one can be read. A level with nothing saved reads as Idle,
        // which means not done.
        var key =LevelId+"_" + Mission.FormatKey(Category, Type, ID) + "_State";
        int result = xDataPrefs.Get("Mission", key, (int)MissionState.Idle);
        return result == (int)MissionState.Complete||result== (int)MissionState.Reward;
    }
    #endregion
}

[Serializable]
public class MissionReward
{
    public enum Type
    {
        Coin,
        Diamond,
        Exp,
        Item,
    }

    public Type type;
    public string id;
    public int value;

    public MissionReward(Type t, string name, int count)
    {
        type = t;
        id = name;
        value = count;
    }

    public override string ToString()
    {
        // Example: a Coin reward of 100 prints "Coin: 100", while an Item reward prints its id in
        // place of the type.
        return string.Format("{0}: {1}", type == Type.Item ? id : type.ToString(), value);
    }
}
