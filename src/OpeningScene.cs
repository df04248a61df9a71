/*
 * Holds one parsed step of the opening script: its kind, image, placement, how long it stays and
 * which effects it runs. The string constants are the JSON keys that ShowOpening reads. Each
 * nested struct carries an enable flag that is set only when its key is present in the step.
 */
using UnityEngine;

public class OpeningScene {
    public enum ImgType
    {
        END,
        BACKGROUND,
        POPUP,
        CLEAR
    }
    /// <summary>
    /// A script entry with no type key, or with a type string matching none of the constants, stays
    /// BACKGROUND.
    /// </summary>
    public ImgType type = ImgType.BACKGROUND;
    public const string ATTR_IMAGE = "img";
    public const string ATTR_X = "x";
    public const string ATTR_Y = "y";
    public const string ATTR_Z = "z";

    public const string ATTR_BG_SCROLL = "scroll_up";
    public const string ATTR_EFFECT_SCROLL = "scroll";
    public const string ATTR_EFFECT_BLINK = "blink";

    public const string ATTR_EFFECT_ROTATION = "rotation";

    public const string ATTR_DELAY = "delay";
    public const string ATTR_TYPE = "type";
    public const string ATTR_TYPE_POPUP = "pop";
    public const string ATTR_TYPE_CLEAR = "clear";
    public const string ATTR_TYPE_END = "end";


    public string img;
    public Vector3 position = new Vector3(0, 0, 0);
    /// <summary>
    /// Only y is read, as the height the background scrolls up to.
    /// </summary>
    public Vector3 limit_pos = new Vector3(0, 0, 0);

    public float delay;
    public OpeningSceneEffect effect;
    public float spd;
    public ScrollEffect tweenPos = new ScrollEffect();
    public RotaionEffect tweenRot = new RotaionEffect();
    public BlinkEffect blink = new BlinkEffect();

    public struct BlinkEffect
    {
        public bool enable;
        public float blink_spd;
    }
    public struct ScrollEffect
    {
        public bool enable;
        public float duration;
        public Vector3 to;
    }
    public struct RotaionEffect
    {
        public bool enable;
        public float duration;
    }
}
