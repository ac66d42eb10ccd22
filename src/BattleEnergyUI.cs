/*
 * Drives the battle energy display: a whole-number readout, a row of lamps and a looping flame
 * sprite. Initialize must run first; it chooses whether this side shows the lamp row and builds
 * one EnergyLamp per lamp object. ViewEnergyFloatValue then sets the readout and each lamp's lit
 * state and partial fill, and reapplies the selection from ViewEnergyUseValue. Update runs the
 * flame animation every frame on both sides.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleEnergyUI : MonoBehaviour {
    [SerializeField]
    [Header("整数イメージ表示")]
    private NumberUI valueNumber;

    [Header("エネルギーバー")]
    [SerializeField, Tooltip("GameObject")]
    private GameObject lampPlate;
    [SerializeField, Tooltip("GameObject[]")]
    private GameObject[] EnergyLampObjects;
    [SerializeField, Tooltip("Image")]
    private UnityEngine.UI.Image maxImage;

    [Header("炎表示")]
    [SerializeField, Tooltip("イメージ Image")]
    private UnityEngine.UI.Image energyImage;
    [SerializeField, Tooltip("アニメーション Sprite")]
    private Sprite[] energySprites;

    private bool isThisSide;
    private bool isMaxAnimation;

    /// <summary>
    /// Call before any other method. On this side the fade time goes into the static
    /// EnergyLamp.lampFade before the lamps are built, so every lamp of every instance shares it.
    /// </summary>
    public void Initialize(bool _isThisSide)
    {
        isThisSide = _isThisSide;

        if (isThisSide)
        {
            EnergyLamp.lampFade = this.lampFade;
            energyLamps = EnergyLamp.setEnergyLamps(EnergyLampObjects);

            maxImage.enabled = false;
            lampPlate.SetActive(true);
        } else
        {
            lampPlate.SetActive(false);
        }

        // -1 never matches a frame index, so the first Update always assigns a sprite.
        energySpritesIndex = -1;
        energySpritesMax = energySprites.Length;
        valueNumber.Number = 0;
    }

    /// <summary>
    /// The flame loops once per energyLoopTime: with 8 sprites, a 1 second loop and energyTime 0.3,
    /// index is (int)(8*0.3/1) = 2. The sprite is only reassigned when the index changes.
    /// </summary>
    private void Update()
    {
        energyTime += Time.deltaTime;
        if(energyLoopTime <= energyTime)
        {
            energyTime -= energyLoopTime;
        }
        int index = (int)(energySpritesMax * energyTime / energyLoopTime);
        if(energySpritesIndex != index)
        {
            energySpritesIndex = index;
            Sprite sprite = energySprites[index];
            energyImage.sprite = sprite;
        }
    }

    private float energyLoopTime = 1f;
    private float lampFade = 0.3f;

    /// <summary>
    /// The integer part lights lamps, and the fraction plus fup fills the next lamp. Example:
    /// fvalue 3.4 and fup 0.2 light lamps 0 to 2 at energy 1, fill lamp 3 to 0.6 and empty the
    /// rest.
    /// </summary>
    public void ViewEnergyFloatValue(float fvalue, float fup)
    {
        int value = (int)fvalue;
        int numberBefore = number;

        number = value;
        // The scale pop only plays when the shown number rises, not when it falls.
        if(valueNumber.Number < value){
            setNumberAnimation();
        }
        valueNumber.Number = value;

        if (isThisSide)
        {
            // Lamps 0 to lampMax-1 are indexed, so EnergyLampObjects must hold at least lampMax
            // entries.
            for (int i = 0; i < lampMax; i++)
            {
                energyLamps[i].Light = i < value;

                float energy = 1f;
                if (i == value)
                {
                    energy = fvalue % 1f + fup;
                }
                else
                if (i > value)
                {
                    energy = 0f;
                }
                energyLamps[i].EnergyFloat = energy;
            }
            // The lit count may have changed, so the stored use value is applied again to move the
            // selection.
            ViewEnergyUseValue(useValue);

            // The max blink is only re-evaluated when the integer value changes.
            if (number != numberBefore)
            {
                bool newIsMax = false;
                if (number == lampMax)
                {
                    newIsMax = true;
                }
                if (isMaxAnimation != newIsMax)
                {
                    isMaxAnimation = newIsMax;
                    if (isMaxAnimation)
                    {
                        maxImage.enabled = true;
                        // Fades the max image's alpha to 0 and back every 0.5 seconds, repeating
                        // until the value leaves lampMax.
                        GoTween tween = new GoTween(
                            maxImage, 0.5f,
                            new GoTweenConfig()
                                .colorProp("color", new Color(1f, 1f, 1f, 0f))
                                .setIterations(-1, GoLoopType.Yoyo)
                        );
                        tween.timeScale = BattleWait.timeScale;
                        Go.addTween(tween);
                    }
                    else
                    {
                        GoKitEx.TweensDestroy(maxImage);
                        maxImage.enabled = false;
                    }
                }
            }
        }
    }

    private void setNumberAnimation()
    {
        Transform target = valueNumber.transform;

        // Removing running tweens on the readout first lets a new rise restart the pop from 1.35
        // and not stack on an old one.
        GoKitEx.TweensDestroy(target, true);

        target.localScale = Vector3.one * 1.35f;
        GoTween tween = new GoTween(
            target, 0.33f,
            new GoTweenConfig()
                .scale(1f)
        );

        GoTweenFlow tweenFlow = new GoTweenFlow();

        tweenFlow.insert(0f, tween);
        tweenFlow.autoRemoveOnComplete = true;
        tweenFlow.timeScale = BattleWait.timeScale;
        tweenFlow.play();
    }

    /// <summary>
    /// Selects the top value lamps among the lit ones. Example: with 5 lit and value 2, index 3 and
    /// 4 pass (5-2 &lt;= index). If value exceeds the lit count, nothing is selected. Every lamp at
    /// or above the lit count is cleared.
    /// </summary>
    public void ViewEnergyUseValue(int value)
    {
        useValue = value;
        if (isThisSide)
        {
            int index = 0;
            if (value <= number)
            {
                for (; index < number; index++)
                {
                    energyLamps[index].Select = (number - value <= index);
                }
            }
            for (; index < lampMax; index++)
            {
                energyLamps[index].Select = false;
            }
        }
    }

    private int maxValue = 0;

    /// <summary>
    /// Null until Initialize runs on this side; the other side never builds lamps.
    /// </summary>
    private List<EnergyLamp> energyLamps = null;
    private int lampMax = 10;
    private int number = 0;
    private int useValue = 0;

    private int energySpritesMax;
    private int energySpritesIndex;

    private float energyTime;

    /// <summary>
    /// Wraps one lamp object: a sliding fill bar, a lit overlay and a selection overlay.
    /// </summary>
    private class EnergyLamp
    {
        /// <summary>
        /// Finds parts by child name prefix, including the lamp root itself. A later child with the
        /// same prefix replaces an earlier one. The mask's starting position is kept as the base
        /// for its offsets.
        /// </summary>
        public EnergyLamp(GameObject lamp)
        {
            RectTransform[] rects = lamp.GetComponentsInChildren<RectTransform>();

            foreach (RectTransform rect in rects)
            {
                if (rect.name.StartsWith("mask"))
                {
                    maskLampRect = rect;
                    maskLocalPos = maskLampRect.localPosition;
                }
                else
                if (rect.name.StartsWith("float"))
                {
                    floatLampRect = rect;
                }
                else
                if (rect.name.StartsWith("on"))
                {
                    onLampImage = rect.GetComponent<Image>();
                }
                else
                if (rect.name.StartsWith("select"))
                {
                    selectLampImage = rect.GetComponent<Image>();
                }
            }
        }

        public static float lampFade;

        Vector3 maskLocalPos;

        RectTransform maskLampRect = null;
        RectTransform floatLampRect = null;
        Image onLampImage = null;
        Image selectLampImage = null;

        public static List<EnergyLamp> setEnergyLamps(GameObject[] lampObjects)
        {
            List<EnergyLamp> energyLamps = new List<EnergyLamp>();

            foreach (GameObject lamp in lampObjects)
            {
                energyLamps.Add(new EnergyLamp(lamp));
            }

            //初期状態設定
            foreach (EnergyLamp lamp in energyLamps)
            {
                // Fields start at energy 1 and at true, so these assignments differ from them and
                // always position the bar and fade the overlays out.
                lamp.EnergyFloat = 0f;
                lamp.Light = false;
                lamp.Select = false;
            }

            return energyLamps;
        }

        private float _energy = 1f;
        public float EnergyFloat
        {
            get { return _energy; }
            set {
                // Values above 1 are clamped to 1. Values below 0 are not clamped.
                float energy = Mathf.Min(value, 1f);
                if(_energy != energy)
                {
                    GoKitEx.TweensDestroy(maskLampRect);
                    GoKitEx.TweensDestroy(floatLampRect);

                    // The empty part of the lamp is width*(1-energy). Example: width 100 and
                    // energy 0.6 give x 40. The float bar moves right by 40 and the mask moves
                    // left by 40 from its start.
                    float x = floatLampRect.sizeDelta.x * (1 - energy);
					Vector3 floatPos = new Vector3(x, floatLampRect.localPosition.y);
                    Vector3 maskPos = new Vector3(maskLocalPos.x - x, maskLocalPos.y);

                    // Only a partial increase slides over 1 second. Decreases and full 0 to 1
                    // jumps snap into place.
                    if (energy - _energy > 0 && (energy - _energy) < 1)
                    {
                        floatLampRect.localPositionTo(1f, floatPos).timeScale = BattleWait.timeScale;
                        maskLampRect.localPositionTo(1f, maskPos).timeScale = BattleWait.timeScale;
                    }
					else{
						floatLampRect.localPosition = floatPos;
						maskLampRect.localPosition = maskPos;
					}

                    _energy = energy;
                }
            }
        }

        private bool _light = true;
        public bool Light
        {
            get { return _light; }
            set
            {
                if (_light != value)
                {
                    _light = value;
                    if (_light)
                    {
                        // Fades ignore Time.timeScale and take lampFade seconds.
                        onLampImage.CrossFadeAlpha(1f, lampFade, true);
                    }
                    else
                    {
                        onLampImage.CrossFadeAlpha(0f, lampFade, true);
                    }
                }
            }
        }

        private bool _select = true;
        public bool Select
        {
            get { return _select; }
            set {
                if (_select != value)
                {
                    _select = value;
                    if (_select)
                    {
                        selectLampImage.CrossFadeAlpha(1f, lampFade, true);
                    }
                    else
                    {
                        selectLampImage.CrossFadeAlpha(0f, lampFade, true);
                    }
                }
            }
        }
    }
}
