/*
 * Drives a health or armour bar from float messages: Handler sets the main and flash sliders to
 * the value, updates "current/max" text from the player or an ally, and flashes an image when the
 * value drops. Start waits until AllyManager is initialised, then pushes the current percentage
 * once so the bar is correct before any message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class UIMsgUGUISlider : UIMsgCtrl<float>
{
	public Text text = null;
	public Slider slider = null;
	public Slider flash = null;

	public float duration = 0f;

	private Image imgFlash;
	private Tween fadeIn, fadeOut;
	/// <summary>
	/// Starts at 1, so the first value below 1 counts as a drop and flashes.
	/// </summary>
	private float lastValue = 1f;

	protected override void Awake()
	{
		base.Awake();
		if (flash)
		{
			imgFlash = flash.GetComponent<Image>();
			if (imgFlash)
			{
				// Both fades are paused and kept alive so they can be restarted; fadeIn chains
				// into fadeOut, giving 0.1 s to opaque then 0.1 s back to clear.
				fadeIn = imgFlash.DOFade(1f, 0.1f).Pause().SetAutoKill(false).SetEase(Ease.OutQuart).OnComplete(() =>
				{
					fadeOut.Restart(true);
				});
				fadeOut = imgFlash.DOFade(0f, 0.1f).Pause().SetAutoKill(false).SetEase(Ease.Linear);
			}
		}
	}

	IEnumerator Start()
	{
		do
		{
			// Checks once per frame end and keeps waiting for as long as AllyManager is missing or
			// not initialised.
			yield return new WaitForEndOfFrame();
		}
		while (!AllyManager.Instance || !AllyManager.Instance.IsInited);
		init();
	}

	private AgentAlly GetAlly(int index)
	{
		return AllyManager.Instance.Allies.Find((AgentAlly ally) =>
		{
			// Ally slots are 1-based in messages while AllyIndex is 0-based, so GetAlly(1) finds
			// AllyIndex 0; returns null when absent.
			return ally.AllyIndex == index - 1;
		});
	}

	private void init()
	{
		switch (msg)
		{
		case UIMsg.GamingPlayerHP:
			Handler(PlayerController.Player.CurrentHPPercent);
			break;
		case UIMsg.GamingPlayerArmor:
			Handler(PlayerController.Player.CurrentArmorPercent);
			break;
		case UIMsg.GamingAlly1HP:
			var ally1 = GetAlly(1);
			if (ally1)
			{
				Handler(ally1.CurrentHPPercent);
			}
			break;
		case UIMsg.GamingAlly2HP:
			var ally2 = GetAlly(2);
			if (ally2)
			{
				Handler(ally2.CurrentHPPercent);
			}
			break;
		}
	}

	protected override void Handler(float value)
	{
		handler();
		handler(slider, value);
		handler(flash, value);

		// Flashes only on decreases: 0.8 after 1.0 restarts fadeIn, while equal or higher values
		// do not.
		if (imgFlash && lastValue - value > 0)
		{
			fadeIn.Restart(true);
		}

		lastValue = value;
	}

	void handler()
	{
		if (text)
		{
			float current = 0f, max = 0f;
			switch (msg)
			{
			case UIMsg.GamingPlayerHP:
				current = PlayerController.Player.CurrentHP;
				max = PlayerController.Player.MaxHP;
				break;
			case UIMsg.GamingPlayerArmor:
				current = PlayerController.Player.CurrentArmor;
				max = PlayerController.Player.MaxArmor;
				break;
			case UIMsg.GamingAlly1HP:
				AgentAlly ally1 = GetAlly(1);
				if (ally1)
				{
					current = ally1.CurrentHP;
					max = ally1.MaxHP;
				}
				break;
			case UIMsg.GamingAlly2HP:
				AgentAlly ally2 = GetAlly(2);
				if (ally2)
				{
					current = ally2.CurrentHP;
					max = ally2.MaxHP;
				}
				break;
			}
			// Negative current shows as 0 and values round to whole numbers, e.g. 57.6 of 100
			// shows "58/100"; messages outside the four cases show "0/0".
			text.text = string.Format("{0:F0}/{1:F0}", current >= 0 ? current : 0, max);
		}
	}

	void handler(Slider target, float value)
	{
		if (target)
		{
			// Stops any running tween on the slider so a new value does not compete with an
			// earlier animation; with duration 0 the value jumps at once.
			target.DOKill();
			if (duration > 0)
			{
				target.DOValue(value, duration);
			}
			else
			{
				target.value = value;
			}
		}

	}
}
