/*
 * Tracks the player's stamina: a saved value that is spent by UseStamina and regained one point
 * per 240-second interval, up to a cap that rises with player level. The Stamina setter saves each
 * change under "UserDocument", starts a fresh recovery clock when stamina falls from the cap, and
 * raises OnStaminaChangeEvent. Awake reloads stamina and the recovery start time, and
 * WaitUntilNetworkTime credits intervals that passed while the game was closed or paused; Update
 * then adds a point each time SecondsLeft reaches zero. A second set of fields holds the server's
 * view: costAction builds an AccountGeneral from them, and resetActionManager loads them back from
 * ServerData.generalInstance and pushes them into Stamina.
 */
using UnityEngine;

public class ActionManager : MonoBehaviour {

	public const int DEFAULT_STAMINA = 60; 
	public const int PURCHASE_STAMINA = 100;
	public const int STAMINE_RECOVERY_TIME_IN_SECONDS = 240; // 4 Minutes
	public const int STAMINE_DIAMOND_PRICE = 200;

	private System.DateTime currentStartingRecoveryTime;
	private int recoveredStamina;

	private bool isSendNotification = false;


	#region delegate

	public delegate void OnStaminaChange(int before, int after);

	static private OnStaminaChange _OnStaminaChangeEvent;

	static public event OnStaminaChange OnStaminaChangeEvent
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { _OnStaminaChangeEvent += value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove { _OnStaminaChangeEvent -= value; }
	}

	#endregion delegate


	#region SingletonEx

	public static ActionManager Instance 
	{
		get {
			return Singleton<ActionManager>.Instance;
		}
	}

	#endregion SingletonEx


	#region static Stamina


	/// <summary>
	/// The cap grows by 3 per level from 60; for example, level 10 gives 60 + 10 * 3 = 90.
	/// </summary>
	static private int clacMaxStamina(uint level)
	{
		return DEFAULT_STAMINA + (int)level * 3;
	}

	static public int CurrentMaxStamina
	{
		get {
			return clacMaxStamina(GameManager.PlayerLevel);
		}
	}

	static public int LastMaxStamina
	{
		get {
			return clacMaxStamina(GameManager.PlayerLevel - 1);
		}
	}

	static public int NextMaxStamina
	{
		get {
			return clacMaxStamina(GameManager.PlayerLevel + 1);
		}
	}

	#endregion static Stamina


	#region NonMonoBehaviour

	public int CurrentStamina 
	{
		get 
		{
			return currentStamina;
		}
		set 
		{
			currentStamina = value;
		}
	}

	public System.DateTime CurrentStartingRecoveryTime 
	{
		get 
		{
			return currentStartingRecoveryTime;
		}
		set 
		{
			currentStartingRecoveryTime = value;
		}
	}

	public int RecoverdStamina 
	{
		get 
		{
			return recoveredStamina;
		}
		set 
		{
			recoveredStamina = value;
		}
	}

	#endregion NonMonoBehaviour



	#region MonoBehaviour

	/// <summary>
	/// These initializers read GameManager.PlayerLevel when the component is created; Awake then
	/// replaces stamina with the saved value.
	/// </summary>
	private int stamina = CurrentMaxStamina;

	private int currentStamina = CurrentMaxStamina;

	public int Stamina
	{
		get {
			return stamina;
		}
		// Setting the same value skips saving, the recovery check and the event.
		private set {
			if (stamina != value) {
				var oldValue = stamina;
				stamina = value;

				xDataPrefs.Set("UserDocument", "Stamina", stamina);

				// Only a drop from full or above (bought stamina) starts a fresh clock; below the cap
				// the running timer is kept so partial progress is not lost.
				if (oldValue >= CurrentMaxStamina && stamina < CurrentMaxStamina) {
					StartNewRecoverying();
				}

				if (_OnStaminaChangeEvent != null) {
					_OnStaminaChangeEvent(oldValue, stamina);
				}
			}
		}
	}

	/// <summary>
	/// Resuming runs Awake again, so stamina regained while in the background is credited from the
	/// saved start time.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (pause) {
			sendStamimaRecoverNotification();
		} else {
			isSendNotification = false;

			Awake();
		}
	}
	
	public void OnApplicationQuit()
	{
		sendStamimaRecoverNotification();
	}

	/// <summary>
	/// Nothing is done at or above the cap, or a second time before the next resume clears the
	/// flag. The full-recovery time is the seconds left on the current point plus one whole
	/// interval for each further missing point; for example, cap 90, stamina 85 and 100 seconds
	/// left give 100 + 4 * 240 = 1060 seconds.
	/// </summary>
	void sendStamimaRecoverNotification()
	{
		if (!isSendNotification) {
			if (Stamina >= CurrentMaxStamina) {
				return;
			}
			
			System.DateTime fullRecoveryTime = System.DateTime.Now.AddSeconds(SecondsLeft + (UnityEngine.Mathf.Clamp(CurrentMaxStamina - Stamina - 1, 0, CurrentMaxStamina) * STAMINE_RECOVERY_TIME_IN_SECONDS));

			isSendNotification = true;
		}
	}


	/// <summary>
	/// When stamina is below the cost, nothing changes and false is returned; otherwise the spent
	/// amount is also reported to the daily SpendAction mission.
	/// </summary>
	public bool UseStamina(int cost) 
	{
		if (Stamina >= cost) 
		{
			Stamina -= cost;

			MissionController.Instance.Collect(MissionController.MissionGroup.Daily,MissionController.MissionName.SpendAction,cost,string.Empty);

			return true;
		}
		return false;
	}

	private System.DateTime staminaStartingRecoveryTime;
	public System.DateTime StaminaStartingRecoveryTime
	{
		get {
			return staminaStartingRecoveryTime;
		}
		// The value is saved as ticks so that Awake can rebuild the DateTime; when no time has
		// been saved, it reads 0 ticks.
		set {
			if (staminaStartingRecoveryTime != value) {
				staminaStartingRecoveryTime = value;

				xDataPrefs.Set("UserDocument", "StaminaStartRecoveryTime", staminaStartingRecoveryTime.Ticks);
			}
		}
	}

	/// <summary>
	/// The start time is read only below the cap, because Update and SecondsLeft ignore the clock
	/// at or above it.
	/// </summary>
	void Awake()
	{
		stamina = xDataPrefs.Get<int>("UserDocument", "Stamina", CurrentMaxStamina);

		if (Stamina < CurrentMaxStamina) {
			var ticks = xDataPrefs.Get<long>("UserDocument", "StaminaStartRecoveryTime", 0);
			staminaStartingRecoveryTime = new System.DateTime(ticks);

			WaitUntilNetworkTime();
		}
	}

	/// <summary>
	/// Whole intervals since the start time are added, clamped to the cap, and the start time is
	/// moved back by the leftover seconds so partial progress carries over. Example: 600 seconds
	/// elapsed gives 2 points and a 120-second remainder, so the new start is now minus 120
	/// seconds.
	/// </summary>
	void WaitUntilNetworkTime()
	{
		var span = System.DateTime.UtcNow - StaminaStartingRecoveryTime;
		var totalSeconds = span.TotalSeconds;

		Stamina = UnityEngine.Mathf.Clamp(Stamina + (int)(totalSeconds / STAMINE_RECOVERY_TIME_IN_SECONDS), 0, CurrentMaxStamina);

		if (Stamina < CurrentMaxStamina) {
			float remainSeconds = (float)(totalSeconds % STAMINE_RECOVERY_TIME_IN_SECONDS);
			
			StaminaStartingRecoveryTime = System.DateTime.UtcNow.AddSeconds(-remainSeconds);
		}
	}

	/// <summary>
	/// Update calls Recovery1Stamina only below the cap, so one added point can at most reach it.
	/// </summary>
	void Update()
	{
		if (Stamina < CurrentMaxStamina) {
			if (SecondsLeft <= 0) {
				Recovery1Stamina();
			}
		}
	}

	void Recovery1Stamina()
	{
		Stamina = UnityEngine.Mathf.Clamp(Stamina + 1, 0, ushort.MaxValue);
		
		// Restarting the clock here begins the next interval.
		StaminaStartingRecoveryTime = System.DateTime.UtcNow;
	}

	/// <summary>
	/// The setter calls this when stamina drops from the cap or above to below it.
	/// </summary>
	void StartNewRecoverying()
	{
		if (Stamina < CurrentMaxStamina) {
			StaminaStartingRecoveryTime = System.DateTime.UtcNow;
		}
	}

	/// <summary>
	/// The 100 points are added even past the cap, and Update does not recover above it. Both
	/// recovery clocks are reset, and the server-side fields are matched to the new total.
	/// </summary>
	public void Fill(int diamondChanges) 
	{
		Stamina += PURCHASE_STAMINA;

		StaminaStartingRecoveryTime = System.DateTime.UtcNow;

		CurrentStartingRecoveryTime = System.DateTime.UtcNow;
		CurrentStamina = Stamina;
		RecoverdStamina = 0;
	}

	/// <summary>
	/// Only raises stamina to the new cap; stamina already above the cap is kept.
	/// </summary>
	public void LevelUp() 
	{
		if (Stamina < CurrentMaxStamina) {
			Stamina = CurrentMaxStamina;
		}
	}
	/// <summary>
	/// When the response status is 1, its content is parsed as an AccountGeneral and stored in
	/// ServerData.generalInstance, then this manager and GameManager are reloaded from it. A
	/// request error is only logged.
	/// </summary>
	public void updateStaminaCallback(WWW www){
		UIManager.Instance.WaitingEnd();
		if (www.error == null) {
			ResponseObj responseObj = LitJson.JsonMapper.ToObject<ResponseObj>(www.text);
			if(responseObj.status==1){
				string content =responseObj.content;
				AccountGeneral general= LitJson.JsonMapper.ToObject<AccountGeneral>(content);
				ServerData.generalInstance= general;
				Instance.resetActionManager();
				GameManager.resetGameManager();
			}
		} else { 
			DEBUG.Log("get group error is :"+www.error);
		}
	}

	#region Read Only Properties

	/// <summary>
	/// At or above the cap, this reports a full interval. Below it, the value turns negative once
	/// the interval is overdue, which is what Update tests with &lt;= 0.
	/// </summary>
	public float SecondsLeft 
	{
		get {
			if (Stamina >= CurrentMaxStamina) {
				return STAMINE_RECOVERY_TIME_IN_SECONDS;
			}
			return (float)(STAMINE_RECOVERY_TIME_IN_SECONDS - (System.DateTime.UtcNow - StaminaStartingRecoveryTime).TotalSeconds);
		}
	}

	public int GetCurrentStamine() 
	{
		return UnityEngine.Mathf.Clamp(Stamina, 0, ushort.MaxValue);
	}

	/// <summary>
	/// Fraction of the current interval completed; for example, 60 seconds left gives 1 - 60/240 =
	/// 0.75.
	/// </summary>
	public float Progress 
	{
		get {
			return 1f - UnityEngine.Mathf.Clamp01(SecondsLeft / STAMINE_RECOVERY_TIME_IN_SECONDS);
		}
	}

	/// <summary>
	/// 补充体力请钻石购买
	/// </summary>
	/// <param name="prefixMsg">Prefix message.</param>
	public void ShowPurchaseStamina(string prefixMsg = null) 
	{
		if (!string.IsNullOrEmpty(prefixMsg)) {
			prefixMsg += "\n";
		}

		if (GameManager.PlayerDiamond >= STAMINE_DIAMOND_PRICE) {
			belranex.UI.UIPopup.ShowCustomized(belranex.UI.UIPopup.Type.NotEnoughPower, prefixMsg + Localization.Format("msg-NotEnoughPower", STAMINE_DIAMOND_PRICE), result => {
				if (result == belranex.UI.UIPopupResult.OK) {
					if (GameManager.PlusOrMinusPlayerDiamond(- STAMINE_DIAMOND_PRICE)) {
						Fill(- STAMINE_DIAMOND_PRICE);
					}
				} else if (result == belranex.UI.UIPopupResult.Done) {
					DEBUG.LogError("[AD] Free Stamina!!!");
				}
			});

		} else {
			belranex.UI.UIPopup.ShowAlert(Localization.Format("msg-NotEnoughPower-Diamond", STAMINE_DIAMOND_PRICE));
		}
	}
	#endregion Read Only Properties


	/// <summary>
	/// Returns null when the server-side total is below the cost. Otherwise it returns the
	/// remaining actions and the recovery start as whole seconds since 1970-01-01, without changing
	/// any field or Stamina.
	/// </summary>
	public AccountGeneral costAction(int cost){
		if (currentStamina + recoveredStamina >= cost) {
			MissionController.Instance.Collect(MissionController.MissionGroup.Daily,MissionController.MissionName.SpendAction,cost,string.Empty);
			AccountGeneral general = new AccountGeneral();
			general.actions = currentStamina+recoveredStamina-cost;
			long recoveryTicks = currentStartingRecoveryTime.Ticks;
			long epochTicks =0;
			System.DateTime epoch = new System.DateTime(1970,1,1,0,0,0);
			epochTicks = epoch.Ticks;
			long sinceEpochTicks = recoveryTicks-epochTicks;
			// Seconds since the Unix epoch, truncated to int.
			general.apRecoverTimePoint =(int) (sinceEpochTicks/System.TimeSpan.TicksPerSecond);
			return general;
		}
		return null;
	}

	public void Add(int action){

		Stamina += action;
	}

	/// <summary>
	/// Below the cap, the server's seconds since 1970 are turned back into a DateTime, copied into
	/// Stamina and the recovery start, and elapsed intervals are then credited. At or above the
	/// cap, Stamina is left unchanged.
	/// </summary>
	public void resetActionManager(){
		recoveredStamina = 0;
		if(ServerData.generalInstance!=null){
			currentStamina = ServerData.generalInstance.actions;
			if (currentStamina + recoveredStamina < CurrentMaxStamina){
				long sinceEpochTicks = ServerData.generalInstance.apRecoverTimePoint * System.TimeSpan.TicksPerSecond;
				long recoveryTicks;
				System.DateTime epoch = new System.DateTime(1970,1,1,0,0,0);
				recoveryTicks = sinceEpochTicks+epoch.Ticks;
				currentStartingRecoveryTime= new System.DateTime(recoveryTicks);
				Stamina = currentStamina;
				StaminaStartingRecoveryTime = currentStartingRecoveryTime;
				WaitUntilNetworkTime();
			}
		}
	}

	#endregion MonoBehaviour
}
