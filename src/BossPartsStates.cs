/*
 * Runs a boss's weak-part sequence. partStateSequence lists stages, and each stage picks one part
 * number at random. partColliderMaterials maps a part number to its hit zones, material slots,
 * rim-light look and slow-motion settings. Setting CurrentStateSequenceIndex, as the thinking
 * state does, ends the previous stage's part and starts a new one. Ending fades the rim light to
 * defaults and restores the default damage modifier; starting pulses the highlight, raises the
 * modifier, enables take-down and slows time. TakeDown and ResumeFromTakeDown toggle the animator
 * take-down flag.
 */
using UnityEngine;
using DG.Tweening;

[ExecuteInEditMode]
public class BossPartsStates : MonoBehaviour
{
    /// <summary>
    /// Seconds for each rim fade, and for each half of the alpha pulse loop.
    /// </summary>
    const float TWEEN_DURATION = 0.5f;

    [System.Serializable]
    public class PartState
    {
        /// <summary>
        /// Candidate part numbers, matched against PartColliderMaterial.part; an empty array means
        /// the stage highlights nothing.
        /// </summary>
        public int[] randomPart;
        /// <summary>
        /// Percent threshold compared with AgentEnemy.CurrentHPPercent by the HP state, inclusive.
        /// </summary>
        public float nextStateConditionHP = 0;
        /// <summary>
        /// Above zero, the thinking state runs this stage as a timed state lasting this many
        /// seconds.
        /// </summary>
        public float nextStateConditionDuration = 0;
        [System.NonSerialized]
        public int currentPartIndex;

        /// <summary>
        /// TakeDown only raises the take-down flag when this is above zero.
        /// </summary>
        public float takeDownDuration = 3;

        
    }

    [System.Serializable]
    public class PartColliderMaterial
    {
        /// <summary>
        /// Hit zones that receive the part's damage modifier and take-down flag while the part is
        /// active.
        /// </summary>
        public BossHitZone[] damageAbleParts;
        public float damageAblePartDamageModifier = 2f;
        /// <summary>
        /// Indices into the renderer's materials array; an index at or beyond the material count is
        /// skipped by every tween setter.
        /// </summary>
        public int[] highLightMaterialsIndex;
        public float highLightMaterialRimPower = 0.5f;
        public Color highLightMaterialRimColor = new Color(1f, 0f, 0f, 0.5f);
        public int part = -1;
        public float slowPercent = 1f;
        public float slowModeDuration = 2f;

        /// <summary>
        /// Running highlight or fade tween; each tween's OnKill callback sets it back to null.
        /// </summary>
        public Sequence tweenSequence;
        [System.NonSerialized]
        public Color currentMaterialRimColor;
    }

    [SerializeField]
    private Renderer _renderer;

    [SerializeField]
    float defaultDamageAblePartDamageModifier = 0.5f;

    [SerializeField]
    float defaultMaterialRimPower = 5f;
    [SerializeField]
    Color defaultMaterialRimColor = new Color(1f, 1f, 1f, 0.5f);

    protected Animator _animator;
    /// <summary>
    /// Fetched on first use and cached.
    /// </summary>
    public Animator Animator
    {
        get
        {
            if(_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    [SerializeField]
    PartState[] partStateSequence;
    /// <summary>
    /// color part definitions
    /// </summary>
    [SerializeField]
    PartColliderMaterial[] partColliderMaterials;

    /// <summary>
    /// -1 means no stage has started; the setter keeps the value within -1 to Length-1.
    /// </summary>
    int currentStateSequenceIndex = -1;

    /// <summary>
    /// Result of the last Find in DoStartPartState; null when no entry matched the chosen part.
    /// </summary>
    PartColliderMaterial currentPartColliderMaterial;
    bool isTakeDown;

    protected virtual void Update()
    {

    }



    public int CurrentStateSequenceIndex
    {
        get
        {
            return currentStateSequenceIndex;
        }
        set
        {
            // With 3 stages, setting 3 clamps to 2; if 2 is already current, the equality check
            // returns. So advancing past the last stage leaves it running.
            value = Mathf.Clamp(value, -1, partStateSequence.Length - 1);
            if(currentStateSequenceIndex == value)
            {
                return;
            }

            int prevStateIndex = currentStateSequenceIndex;
            currentStateSequenceIndex = value;
            float currentHpPercent = GetComponent<AgentEnemy>().CurrentHPPercent;

            // disable highlight previous part
            if (prevStateIndex >= 0 && partStateSequence[prevStateIndex].randomPart.Length > 0)
            {
                // Ends the same part that was chosen when the previous stage started.
                DoEndPartState(partStateSequence[prevStateIndex].randomPart[partStateSequence[prevStateIndex].currentPartIndex]);
            }

            // choose a part to start
            if (currentStateSequenceIndex >= 0 && currentStateSequenceIndex < partStateSequence.Length && partStateSequence[currentStateSequenceIndex].randomPart.Length>0)
            {
                // Random.Range with int arguments excludes the maximum, so the result is 0 to
                // Length-1.
                partStateSequence[currentStateSequenceIndex].currentPartIndex = Random.Range(0, partStateSequence[currentStateSequenceIndex].randomPart.Length);
                DoStartPartState(partStateSequence[currentStateSequenceIndex].randomPart[partStateSequence[currentStateSequenceIndex].currentPartIndex]);
            }
        }
    }

    public float NextStateConditionHP
    {
        get
        {
            if(CurrentStateSequenceIndex < partStateSequence.Length)
            {
                return partStateSequence[CurrentStateSequenceIndex].nextStateConditionHP;
            }
            return 0;
        }
    }

    public float NextStateConditionDuration
    {
        get
        {
            if (CurrentStateSequenceIndex < partStateSequence.Length)
            {
                return partStateSequence[CurrentStateSequenceIndex].nextStateConditionDuration;
            }
            return 0;
        }
    }


    private void DoStartPartState(int part)
    {
        // Array.Find returns the first entry with this part number, or null when none matches.
        currentPartColliderMaterial = System.Array.Find(partColliderMaterials, p => p.part == part);

        if (currentPartColliderMaterial != null)
        {
            // color part materials
            if (_renderer!=null && currentPartColliderMaterial.highLightMaterialsIndex.Length > 0)
            {
                // The tween callbacks below capture this array and set properties on its
                // materials.
                var mats= _renderer.materials;

                // A fade-out of this part still running is killed first, so its end does not clear
                // the new glow's reference.
                if (currentPartColliderMaterial.tweenSequence != null)
                {
                    currentPartColliderMaterial.tweenSequence.Kill(false);
                }
                // Resets the color to the default so the glow-in starts from the default color.
                currentPartColliderMaterial.currentMaterialRimColor = defaultMaterialRimColor;
                // Rim power rises from the default to the highlight value while the color moves to
                // the highlight color, both over 0.5 s. Then the alpha pulses to 1 and back for
                // 1000 yoyo loops.
                currentPartColliderMaterial.tweenSequence = DOTween.Sequence()
                .Append(DOTween.To(() => { return defaultMaterialRimPower; }, x =>
                {
                    for (int i = currentPartColliderMaterial.highLightMaterialsIndex.Length; i > 0;)
                    {
                        --i;
                        if(mats.Length>currentPartColliderMaterial.highLightMaterialsIndex[i])
                            mats[currentPartColliderMaterial.highLightMaterialsIndex[i]].SetFloat("_RimPower", x);
                    }
                },
                    currentPartColliderMaterial.highLightMaterialRimPower, TWEEN_DURATION))
                .Join(DOTween.To(() => { return currentPartColliderMaterial.currentMaterialRimColor; }, x =>
                {
                    currentPartColliderMaterial.currentMaterialRimColor = x;
                    for (int i = currentPartColliderMaterial.highLightMaterialsIndex.Length; i > 0;)
                    {
                        --i;
                        if(mats.Length>currentPartColliderMaterial.highLightMaterialsIndex[i])
                            mats[currentPartColliderMaterial.highLightMaterialsIndex[i]].SetColor("_RimColor", x);
                    }
                },
                currentPartColliderMaterial.highLightMaterialRimColor, TWEEN_DURATION))
                .Append(DOTween.ToAlpha(() => { return currentPartColliderMaterial.currentMaterialRimColor; }, x =>
                {
                    currentPartColliderMaterial.currentMaterialRimColor = x;
                    for (int i = currentPartColliderMaterial.highLightMaterialsIndex.Length; i > 0;)
                    {
                        --i;
                        if(mats.Length>currentPartColliderMaterial.highLightMaterialsIndex[i])
                            mats[currentPartColliderMaterial.highLightMaterialsIndex[i]].SetColor("_RimColor", x);
                    }
                }, 1f, TWEEN_DURATION).SetLoops(1000, LoopType.Yoyo))
                .OnKill(() =>
                {
                    currentPartColliderMaterial.tweenSequence = null;
                });
            }

            // enable part colliders
            int partColliderIndex = currentPartColliderMaterial.damageAbleParts.Length;
            while (partColliderIndex > 0)
            {
                currentPartColliderMaterial.damageAbleParts[--partColliderIndex].DamageModifier = currentPartColliderMaterial.damageAblePartDamageModifier;
                currentPartColliderMaterial.damageAbleParts[partColliderIndex].TakeDownOnDamage = true;
                ShowHighLightAt(currentPartColliderMaterial.damageAbleParts[partColliderIndex].transform);
            }

            // slow motion if player is near
            TimeManager.SlowTime(currentPartColliderMaterial.slowPercent, currentPartColliderMaterial.slowModeDuration, true);
        }
    }

    /// <summary>
    /// True whenever the last started stage matched a part entry; the hit zone argument is not
    /// examined.
    /// </summary>
    public bool isTakeDownDamageAblePart(HitZone hitZone)
    {
        return currentPartColliderMaterial != null;
    }

    private void DoEndPartState(int part)
    {

        var pcm = System.Array.Find(partColliderMaterials, p => p.part == part);

        if (pcm != null)
        {
            // Kill(false) stops the pulse where it is, without jumping to its end values, so the
            // fade below starts from the current color.
            if (pcm.tweenSequence != null)
            {
                pcm.tweenSequence.Kill(false);
            }

            // disable material highlight
            if (_renderer != null && pcm.highLightMaterialsIndex.Length > 0)
            {
                var mats = _renderer.materials;
                // Rim power returns from the highlight value to the default while the color
                // returns to the default, both over 0.5 s, with no loop.
                pcm.tweenSequence = DOTween.Sequence()
                .Append(DOTween.To(() => { return pcm.highLightMaterialRimPower; }, x =>
                {
                    for (int i = pcm.highLightMaterialsIndex.Length; i > 0;)
                    {
                        --i;
                        if (mats.Length > pcm.highLightMaterialsIndex[i])
                            mats[pcm.highLightMaterialsIndex[i]].SetFloat("_RimPower", x);
                    }
                }, defaultMaterialRimPower, TWEEN_DURATION))
                .Join(DOTween.To(() => { return pcm.currentMaterialRimColor; }, x =>
                {
                    pcm.currentMaterialRimColor = x;
                    for (int i = pcm.highLightMaterialsIndex.Length; i > 0;)
                    {
                        --i;
                        if (mats.Length > pcm.highLightMaterialsIndex[i])
                            mats[pcm.highLightMaterialsIndex[i]].SetColor("_RimColor", x);
                    }
                }, defaultMaterialRimColor, TWEEN_DURATION))
                .OnKill(() =>
                {
                    pcm.tweenSequence = null;
                });
            }

            // disable part colliders
            int partColliderIndex = pcm.damageAbleParts.Length;
            while (partColliderIndex > 0)
            {
                // Walks the hit zones from last to first, restoring the default modifier,
                // disabling take-down and hiding each HUD marker.
                pcm.damageAbleParts[--partColliderIndex].DamageModifier = defaultDamageAblePartDamageModifier;
                pcm.damageAbleParts[partColliderIndex].TakeDownOnDamage = false;
                HideAllHights(pcm.damageAbleParts[partColliderIndex].transform);
            }

            // Ending a stage during a take-down also ends the take-down.
            if (isTakeDown)
            {
                ResumeFromTakeDown();
            }
        }
    }

    public float TakeDownDuration
    {
        get
        {
            // Reads the take-down duration of the current stage.
            return partStateSequence[CurrentStateSequenceIndex].takeDownDuration;
        }
    }

    public void TakeDown()
    {
        // A duration of zero or less makes TakeDown do nothing.
        if (TakeDownDuration > 0)
        {
            Animator.SetBool(GlobalKeys.ANIMATOR_HASH_TAKEDOWN, true);

            isTakeDown = true;
        }
    }

    public void ResumeFromTakeDown()
    {
        Animator.SetBool(GlobalKeys.ANIMATOR_HASH_TAKEDOWN, false);
        isTakeDown = false;
    }

    void ShowHighLightAt(Transform transform)
    {
        // Turns on the HUD highlight marker for this transform.
        HUDManager.Instance.SetHighLightUI(transform, true);
    }

    void HideAllHights(Transform transform)
    {
        // Turns off the HUD highlight marker for this transform.
        HUDManager.Instance.SetHighLightUI(transform, false);
    }
}
