/*
 * Runs a step-by-step guide keyed by GameManager.GuideStepNumber. Each "Guide_Step" broadcast
 * shows the guide button and background, then runs the action registered for the current step or
 * hides both. SetGuideButton records a target object and a click callback, and Update keeps the
 * guide button on that target every frame. A click runs the callback, clears the record, advances
 * the step and broadcasts again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using JetBrains.Annotations;

public class GuidePopup : MonoBehaviour
{
    /*
     * 不同的 Step 意味着不同的 指引按钮 ，并且 指引的方式也会不同
     */
    public GuideUIButton GuideButton;
    public GameObject BG;

    private GameObject _currentButton;
    private Action _onGuideClick;

    /// <summary>
    /// Steps -2 and 49 both end the guide; unlisted steps use DefaultGuide.
    /// </summary>
    private Dictionary<int, Action> _guideActionDic;

	// Use this for initialization
	public void Start ()
	{
	    InitGuideActionDic();
	    // The listener is added before the broadcast, so this broadcast reaches OnGuideStep.
	    Messenger.AddListener("Guide_Step", OnGuideStep);

	    Messenger.Broadcast("Guide_Step");
    }

    private void InitGuideActionDic()
    {
        _guideActionDic = new Dictionary<int, Action>();
        _guideActionDic.Add(-2, EndGuide);
        _guideActionDic.Add(49, EndGuide);
    }

    public void OnGuideStep()
    {
        if (GuideButton != null)
        {
            GuideButton.gameObject.SetActive(true);
            BG.SetActive(true);

            if (_guideActionDic.ContainsKey(GameManager.GuideStepNumber))
            {
                _guideActionDic[GameManager.GuideStepNumber]();
            }
            else
            {
                DefaultGuide();
            }
        }
        else
        {
            // Retries every 0.01 seconds until GuideButton is assigned.
            Invoke("OnGuideStep", 0.01f);
        }
    }

    public void OnGuideButtonClick()
    {
        // After DefaultGuide clears both fields, clicks do nothing until a new target is set.
        if (_currentButton != null && _onGuideClick != null)
        {
            DEBUG.Log(_currentButton.name + " is clicked");
            _onGuideClick();

            //清空记录
            _currentButton = null;
            _onGuideClick = null;

            //进入下一个引导步骤
            GameManager.GuideStepNumber++;
            Messenger.Broadcast("Guide_Step");
        }
    }

    [UsedImplicitly]
    private void SetGuideButton(GameObject targetButton, Action targetAction)
    {
        _currentButton = targetButton;
        _onGuideClick = targetAction;

        GuideButton.SetTargetPosition(_currentButton);
    }

    void Update()
    {
        if (_currentButton != null)
        {
            GuideButton.SetTargetPosition(_currentButton);
        }
    }

    private void DefaultGuide()
    {
        //默认的引导步骤
        GuideButton.gameObject.SetActive(false);
        BG.SetActive(false);
        _currentButton = null;
        _onGuideClick = null;
    }

    public void EndGuide()
    {
        gameObject.SetActive(false);
    }
}
