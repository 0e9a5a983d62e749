/*
 * Maps the real screen onto a 1536 by 2048 design resolution with fixed height, so the usable UI
 * width (NGUIScreenWidth) grows or shrinks with the screen's aspect. resizeScreenRatios recomputes
 * the width values from Screen. screenSizeChanged runs it through adjustOrientation, notifies the
 * top panel, the Map or GameMode view, tutorials and popups, and records orientation and size. The
 * scale helpers set a widget's or component's localScale so an image of a given size fills the
 * height, the width or both, or covers or fits inside the screen.
 */
using UnityEngine;

public static class ScreenSizer 
{
    public static float DEV_RESOLUTION_H = 2048.0f;
    public static float DEV_RESOLUTION_HH = DEV_RESOLUTION_H / 2.0f;
    public static float DEV_RESOLUTION_H_INV = 1.0f / DEV_RESOLUTION_H;
    public static float DEV_RESOLUTION_W = 1536.0f;
    public static float DEV_RESOLUTION_WH = DEV_RESOLUTION_W / 2.0f;
    public static float DEV_ASPECT = DEV_RESOLUTION_W / DEV_RESOLUTION_H;
    /// <summary>
    /// These static fields are computed once, at type initialization, from the screen size at that
    /// moment; resizeScreenRatios does not update them.
    /// </summary>
    public static float RESOLUTION_SCALE_W = Screen.width / (DEV_ASPECT * DEV_RESOLUTION_H);
    public static float RESOLUTION_SCALE_W_INV = 1.0f / RESOLUTION_SCALE_W;
    public static float RESOLUTION_SCALE_H = Screen.height / DEV_RESOLUTION_H;
    public static float RESOLUTION_SCALE_H_INV = 1.0f / RESOLUTION_SCALE_H;


    public static int ADJUST_DELAY_GAME = 2;
    public static int ADJUST_DELAY_BOSS = 4;
    public static int ADJUST_DELAY_MAP = 2;
    public static int ADJUST_DELAY_TUTORIAL = 3;

    /// <summary>
    /// Stays Unknown until the first screenSizeChanged call.
    /// </summary>
    private static ScreenOrientation _CurrentOrientation = ScreenOrientation.Unknown;

	/// <summary>
	/// Stays zero until resizeScreenRatios runs, so width-based scale helpers called before then
	/// set a zero scale.
	/// </summary>
	private static int _NGUIScreenWidth = 0;
    public static int NGUIScreenWidth       { get { return _NGUIScreenWidth; } }

    public static ScreenOrientation currentOrientation { get { return _CurrentOrientation; } }
    public static bool isLandscape { get { return Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight; } }

    /// <summary>
    /// adjustOrientation runs before the stored orientation changes, so its log shows old then new.
    /// Popups adjust last, after the new ratios exist.
    /// </summary>
    public static void screenSizeChanged()
    {
        adjustOrientation();
        _CurrentOrientation = Screen.orientation;
        _CurrentScreenWidth = Screen.width;
        _CurrentScreenHeight = Screen.height;

		PopupManager.instance.adjustOrientation();
    }


    public static void adjustOrientation()
    {
        Debug.Log("ADJUSTING ROTATION: " + currentOrientation + "    --> " + Screen.orientation);

        resizeScreenRatios();

        if (GeneralManager.instance.topPanel != null)
        {
            GeneralManager.instance.topPanel.adjustOrientation();
        }

        if (Application.loadedLevelName == "Map")
        {
            ProgressionView panel = GameObject.Find("UI Root").GetComponent<ProgressionView>();
            if (panel != null)
            {
                panel.adjustOrientation(true);
            }
        }
        else if (Application.loadedLevelName == "GameMode" && GameManager.instance != null && GameManager.instance.game != null)
        {
            GameManager.instance.game.adjustorientation();
        }
		
		TutorialManager.adjustOrientation();
    }
    
	public static void resizeScreenRatios()
	{
		Debug.Log("*Screen Height: " + Screen.height);
		Debug.Log("*res H " + DEV_RESOLUTION_H);
		Debug.Log("*aspect " + DEV_ASPECT);
		
		// Compares the screen's aspect with the design aspect 0.75; for example, 1080x1920 gives
		// 0.5625 / 0.75 = 0.75.
		_WidthScale = (float)(Screen.width) / Screen.height / DEV_ASPECT;
		// Gives the screen width in design units at height 2048; 1080x1920 gives 1080 / 1920 *
		// 2048 = 1152, so the half width is 576.
		_NGUIScreenWidth = (int)((float)(Screen.width) / Screen.height * DEV_RESOLUTION_H);
		_ScreenHalfW = _NGUIScreenWidth / 2.0f;
		// Splits the width scale into one clamped to at most 1 and one clamped to at least 1; at
		// 0.75, small is 0.75 and big is 1.
		_WidthScaleSmall = Mathf.Min(1.0f, _WidthScale);
        _WidthScaleBig = Mathf.Max(1.0f, _WidthScale);

		Debug.Log("*width scale:" + _WidthScale + " width: " + screenWidth + " minmanx " + _ScreenHalfW);
	}
	
	private static float _WidthScale;
	public static float widthScale 			{ get { return _WidthScale; } }

    /// <summary>
    /// Returns the long side over the short side in either orientation, for example about 1.78 for
    /// 1080x1920.
    /// </summary>
    public static float portraitAspect { get { return (Screen.height > Screen.width) ? (float)Screen.height / Screen.width : (float)Screen.width / Screen.height; } }
	
	private static float _WidthScaleBig;
	private static float _WidthScaleSmall;
	public static float smallWidthScale 	{ get { return _WidthScaleSmall; } }
	public static float bigWidthScale 		{ get { return _WidthScaleBig; } }
	public static float screenHalfWidth 	{ get { return _ScreenHalfW; } }

	public static float screenWidth         { get { return _ScreenHalfW * 2; } }
	
	private static float _ScreenHalfW;

    private static int _CurrentScreenWidth;
    private static int _CurrentScreenHeight;

    /// <summary>
    /// Compares against the size recorded by the last screenSizeChanged; both values are 0 before
    /// that call.
    /// </summary>
    public static bool isScreenSize(int w, int h)
    {
        return _CurrentScreenWidth == w && _CurrentScreenHeight == h;
    }


	#region NEW SCALE LOGIC INCLUDING SQUASH

	/// <summary>
	/// An override of 0 falls back to the widget's own size. A screen wider than the image fills
	/// the width, otherwise the height, so the image covers the screen and may be cropped. A
	/// 1536x2048 image on 1080x1920 has screen aspect 0.5625 &lt; 0.75, which gives scale 2048 /
	/// 2048 = 1.
	/// </summary>
	public static void scaleSmart(UIWidget widget, float overrideWidth = 0, float overrideHeight = 0)
	{
		if (overrideWidth == 0)
			overrideWidth = widget.width;
		if (overrideHeight == 0)
			overrideHeight = widget.height;
        
        float imageAsp = overrideWidth / overrideHeight;
        float screenAsp = (float)Screen.width/Screen.height;
        
        if (screenAsp >= imageAsp)
        {
            widget.transform.localScale = Vector3.one * (NGUIScreenWidth/ overrideWidth);
        }
        else if (screenAsp < imageAsp)
        {
            widget.transform.localScale = Vector3.one * (DEV_RESOLUTION_H / overrideHeight);
        }
	}
	
	public static void scaleToScreenHeight(UIWidget widget, float overrideHeight = 0)
	{
		if (overrideHeight == 0)
			overrideHeight = widget.height;
		
		widget.transform.localScale = Vector3.one*(DEV_RESOLUTION_H / overrideHeight);
	}
	
	public static void scaleToScreenWidth(UIWidget widget, float overrideWidth = 0)
	{
		if (overrideWidth == 0)
			overrideWidth = widget.width;
		
		widget.transform.localScale = Vector3.one * (NGUIScreenWidth/ overrideWidth);
	}
	
	
	public static void scaleToScreenStretch(UIWidget widget, float overrideWidth = 0, float overrideHeight = 0)
	{
		if (overrideWidth == 0)
			overrideWidth = widget.width;
		if (overrideHeight == 0)
			overrideHeight = widget.height;
		
		// Uses separate x and y scales, so the image may stretch; assigning a Vector2 to
		// localScale sets z to 0.
		Vector2 sc = new Vector2((float)NGUIScreenWidth / overrideWidth, DEV_RESOLUTION_H /overrideHeight);
		widget.transform.localScale = sc;
	}
	
	
	/// <summary>
	/// Uses the opposite branches to scaleSmart, so the whole image stays visible. A 2048x1536
	/// image on 1080x1920 has image aspect 1.33 &gt; 0.5625, so width fits: 1152 / 2048 = 0.5625.
	/// </summary>
	public static void scaleToScreenFitIn(UIWidget widget, float overrideWidth = 0, float overrideHeight = 0)
	{
		if (overrideWidth == 0)
			overrideWidth = widget.width;
		if (overrideHeight == 0)
			overrideHeight = widget.height;
		
		float imageAsp = overrideWidth / overrideHeight;
		float screenAsp = (float)Screen.width/Screen.height;
		
		if (screenAsp >= imageAsp)
		{
			widget.transform.localScale = Vector3.one * (DEV_RESOLUTION_H / overrideHeight);
		}
		else if (screenAsp < imageAsp)
		{
			widget.transform.localScale = Vector3.one * (NGUIScreenWidth/ overrideWidth);
		}
	} 



	/// <summary>
	/// Makes the same choice as the widget overload, but takes the image size explicitly with no
	/// zero fallback.
	/// </summary>
	public static void scaleSmart(Component compo, float imageW, float imageH)
	{		
		float imageAsp = imageW / imageH;
		float screenAsp = (float)Screen.width/Screen.height;
		
		if (screenAsp >= imageAsp)
		{
			compo.transform.localScale = Vector3.one * (NGUIScreenWidth / imageW);
		}
		else if (screenAsp < imageAsp)
		{
			compo.transform.localScale = Vector3.one * (DEV_RESOLUTION_H / imageH);
		}
	}
	
	public static void scaleToScreenHeight(Component compo, float imageH)
	{
		compo.transform.localScale = Vector3.one*(DEV_RESOLUTION_H / imageH);
	}
	
	public static void scaleToScreenWidth(Component compo, float imageW)
	{
		compo.transform.localScale = Vector3.one * (NGUIScreenWidth / imageW);
	}
	
	
	public static void scaleToScreenStretch(Component compo, float imageW, float imageH)
	{
		// As with the widget overload, x and y scale separately and z becomes 0.
		Vector2 sc = new Vector2((float)NGUIScreenWidth / imageW, DEV_RESOLUTION_H /imageH);
		compo.transform.localScale = sc;
	}
	
	
	/// <summary>
	/// Fits the whole image inside the screen, choosing the axis the same way as the widget
	/// overload.
	/// </summary>
	public static void scaleToScreenFitIn(Component compo, float imageW, float imageH)
	{		
		float imageAsp = imageW / imageH;
		float screenAsp = (float)Screen.width/Screen.height;
		
		if (screenAsp >= imageAsp)
		{
			compo.transform.localScale = Vector3.one * (DEV_RESOLUTION_H / imageH);
		}
		else if (screenAsp < imageAsp)
		{
			compo.transform.localScale = Vector3.one * (NGUIScreenWidth / imageW);
		}
	}
	#endregion
}
