/*
 * A central UI singleton. On Awake it indexes one UIScreen per concrete type across every UIRoot
 * in the scene, setting up each indexed screen and every swipe panel, then applies the default
 * team and opponent palettes. Screens are later fetched by type through GetScreen or shown through
 * ShowMenu. It also offers palette accessors with a change event, a pointer-over-UI test, sprite
 * sizing that keeps the atlas aspect ratio, and a compact time formatter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI : UIBase<UI>
{
    public enum eSpriteAspectMode
    {
        None,
        PreserveHeight,
        PreserveWidth
    }

    public UIRoot Root
    {
        get
        {
            if (m_Root == null)
            {
                // The root is cached once found; if there is no UIRoot ancestor, the search
                // repeats on every call and null is returned.
                m_Root = gameObject.GetComponentInParent<UIRoot>();
            }

            return m_Root;
        }
    }

    public Vector2 Size
    {
        get
        {
            // This returns zero when there is no UIWidget, and the lookup is retried on the next
            // call.
            if (m_Widget == null)
            {
                m_Widget = this.GetComponent<UIWidget>();

                if (m_Widget == null)
                {
                    return Vector2.zero;
                }
            }

            return m_Widget.localSize;
        }
    }

    /// <summary>
    /// This is true only when the pointer is over a UI object that is neither tagged
    /// DontBlockGameInput nor the root object itself.
    /// </summary>
    public bool MouseOverUI
    {
        get
        {
            if (UICamera.hoveredObject == null)
            {
                return false;
            }

            if (UICamera.hoveredObject.CompareTag("DontBlockGameInput"))
            {
                return false;
            }

            if (UICamera.hoveredObject == Root.gameObject)
            {
                return false;
            }

            return true;
        }
    }

    public ColourPalette DefaultTeamPalette { get { return m_DefaultTeamPalette; } }
    public ColourPalette GeneralPalette { get { return m_GeneralPalette; } }

    /// <summary>
    /// It falls back to the default team palette whenever no hot-swap palette is set, including
    /// after SetActiveColourPalette(null).
    /// </summary>
    public ColourPalette HotSwapPalette { get { return m_HotSwapPalette ?? m_DefaultTeamPalette; } }
    public ColourPalette OppositionPalette { get; private set; }

    /// <summary>
    /// Removing before adding makes subscribing idempotent: a handler added twice is still called
    /// once per change.
    /// </summary>
    public event System.Action OnPaletteChanged { add { m_OnPaletteChanged -= value; m_OnPaletteChanged += value; } remove { m_OnPaletteChanged -= value; } }
    private System.Action m_OnPaletteChanged;

    public Camera UICameraRef { get { return m_UICamera; } }

    #region Private Visible Fields

    [SerializeField]
    private ColourPalette m_DefaultTeamPalette;

    [SerializeField]
    private ColourPalette m_DefaultOpponentPalette;

    [SerializeField]
    private ColourPalette m_GeneralPalette;

    [SerializeField]
    private Camera m_UICamera;

    #endregion

    #region Private Fields

    private Dictionary<System.Type, UIScreen> m_ScreenLookup;

    private UIRoot m_Root;
    private UIWidget m_Widget;
    private ColourPalette m_HotSwapPalette;

    #endregion

    public override void Awake()
    {
        base.Awake();

        RefreshScreenLookup();

        SetActiveColourPalette(m_DefaultTeamPalette);
        SetOpponentColourPalette(m_DefaultOpponentPalette);
    }

    public void RefreshScreenLookup()
    {
        // The lookup is rebuilt from scratch on each call, so destroyed screens drop out. Screens
        // found again get Setup again, which UIScreen limits to one run.
        m_ScreenLookup = new Dictionary<Type, UIScreen>();

        UIRoot[] lUIRoots = FindObjectsOfType<UIRoot>();

        for (int iRoot = 0; iRoot < lUIRoots.Length; iRoot++)
        {
            UIScreen[] lScreens = lUIRoots[iRoot].GetComponentsInChildren<UIScreen>(true);

            for (int iScreen = 0; iScreen < lScreens.Length; iScreen++)
            {
                System.Type lType = lScreens[iScreen].GetType();

                // The first screen of a type wins; later duplicates are logged and are neither set
                // up nor stored. Lookup uses the exact runtime type, so a subclass screen is not
                // found under its base type.
                if (m_ScreenLookup.ContainsKey(lType) == false)
                {
                    lScreens[iScreen].Setup(this);
                    m_ScreenLookup.Add(lType, lScreens[iScreen]);
                }
                else
                {
                    Debug.LogError("Detected multiple UIScreens of type, only able to support one-per-type lookups for UI: " + lType.Name);
                }
            }

            SwipePanelBase[] lSwipePanels = lUIRoots[iRoot].GetComponentsInChildren<SwipePanelBase>(true);

            for (int iSwipePanel = 0; iSwipePanel < lSwipePanels.Length; iSwipePanel++)
            {
                lSwipePanels[iSwipePanel].Setup(this);
            }
        }
    }

    public UIScreen GetScreen(Type lType)
    {
        if (m_ScreenLookup != null && m_ScreenLookup.ContainsKey(lType))
        {
            return m_ScreenLookup[lType];
        }
        else
        {
            return null;
        }
    }

    public T GetScreen<T>() where T : UIScreen
    {
        if (m_ScreenLookup != null && m_ScreenLookup.ContainsKey(typeof(T)))
        {
            return m_ScreenLookup[typeof(T)] as T;
        }
        else
        {
            return null;
        }
    }

    public void ShowMenu<T>() where T : UIScreen
    {
        T lScreen = GetScreen<T>();

        if (lScreen != null)
        {
            lScreen.ShowMenu();
        }
        else
        {
            Debug.LogError("Unable to locate UIScreen of type " + typeof(T).Name);
        }
    }

    public void SetActiveColourPalette(ColourPalette lPalette)
    {
        m_HotSwapPalette = lPalette;

        if (m_OnPaletteChanged != null)
            m_OnPaletteChanged();
    }

    public void SetOpponentColourPalette(ColourPalette lPalette)
    {
        OppositionPalette = lPalette;

        if (m_OnPaletteChanged != null)
            m_OnPaletteChanged();
    }

    public bool SetSpriteWithAspect(UISprite lSprite, string lName, eSpriteAspectMode lMode)
    {
        if (null == lSprite || string.IsNullOrEmpty(lName))
            return false;

        if (lMode == eSpriteAspectMode.None)
            return SetSprite(lSprite, lName);
        else
        {
            Vector2 lOriginalSize = lSprite.localSize;
            bool lResult = SetSprite(lSprite, lName);
            UISpriteData spriteInfo = lSprite.GetAtlasSprite();
            // If the atlas has no data for the name, the size is left unchanged and SetSprite's
            // result is returned.
            if (null != spriteInfo)
            {
                lSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                // A 200x100 atlas sprite gives a ratio of 2, so with PreserveHeight a sprite 50
                // high is resized to 100x50.
                lSprite.aspectRatio = (float)spriteInfo.width / (float)spriteInfo.height;
                if (UI.eSpriteAspectMode.PreserveHeight == lMode)
                {
                    lSprite.SetDimensions((int)(lSprite.height * lSprite.aspectRatio), lSprite.height);
                }
                else if (UI.eSpriteAspectMode.PreserveWidth == lMode)
                {
                    // Keeps the width and divides it by width/height, so for a wide sprite the
                    // height shrinks.
                    lSprite.SetDimensions(lSprite.width, (int)(lSprite.width / lSprite.aspectRatio));
                }
            }
            return lResult;
        }
    }

    /// <summary>
    /// The largest unit of at least one is chosen, with at most one smaller unit shown, and that
    /// unit is dropped when zero. For example 1d 3h gives "1d 3h", 2d 0h 30m gives "2days", 90
    /// minutes gives "1h 30min" and 45 seconds gives "45sec". Negative spans fall through to
    /// seconds, e.g. "-5sec".
    /// </summary>
    public static string GetPrettyTimeString(TimeSpan lTime)
    {
        if (lTime.TotalDays >= 1)
        {
            if (lTime.Hours > 0)
                return string.Format("{0:0}d {1:0}h", lTime.Days, lTime.Hours);
            else
                return string.Format("{0:0}days", lTime.Days);
        }
        else if (lTime.TotalHours >= 1)
        {
            if (lTime.Minutes > 0)
                return string.Format("{0:0}h {1:0}min", lTime.Hours, lTime.Minutes);
            else
                return string.Format("{0:0}h", lTime.Hours);
        }
        else if (lTime.TotalMinutes >= 1)
        {
            if (lTime.Seconds > 0)
                return string.Format("{0:0}m {1:0}sec", lTime.Minutes, lTime.Seconds);
            else
                return string.Format("{0:0}m", lTime.Minutes);
        }
        return string.Format("{0:0}sec", lTime.Seconds);
    }

    #region Event Handlers

    #endregion
}
