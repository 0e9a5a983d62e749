using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class Utils
{
    /// <summary>
    /// 4 * (π/2)² equals π², about 9.87.
    /// </summary>
    public const float PI_SQ = 4 * PI_H * PI_H;

    public const float PI_2 = 2 * Mathf.PI;

    public const float PI_H = 0.5f * Mathf.PI;

    /// <summary>
    /// B and C are the coefficients of the parabola B*x + C*x*|x|, which approximates sin on [-π,
    /// π]; at π/2 it gives 2 - 1 = 1.
    /// </summary>
    private const float B = 4 / Mathf.PI;

    private const float C = -4 / (Mathf.PI * Mathf.PI);

    /// <summary>
    /// Always returns Unknown, so device-dependent callers take their fallback path.
    /// </summary>
    public static UnityEngine.iPhoneGeneration getIphoneGeneration()
    {
		return UnityEngine.iPhoneGeneration.Unknown;
    }
    public static bool enableFacebook()
    {
        return true;
    }

    /* Set gameObject Active state to avoid rebuilding the hierarchy */
    public static void GameObjectActive(ref GameObject obj, bool value)
    {
        // SetActive is skipped when the state already matches, avoiding needless hierarchy work.
        if (obj.activeSelf != value)
            obj.SetActive(value);
    }


    /// <summary>
    /// Null and empty input both return an empty string; only the first character is upper-cased,
    /// using the current culture.
    /// </summary>
    public static string UppercaseFirst(string s)
    {
        // Check for empty string.
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }

        // Return char and concat substring.
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    public static GameObject openShop(GameObject parentObject)
    {
        GameObject newObj = null;

        // Returns null when an active object named ShopOverlay already exists, so callers must
        // handle null.
        if (!GameObject.Find("ShopOverlay"))
        {
            // Instantiate Prefab
            newObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/ShopOverlay"));

            // Set Parent
            newObj.transform.parent = parentObject.transform;
        }

        return newObj;
    }

    /// <summary>
    /// Returns null without logging when parentObject is null.
    /// </summary>
    public static GameObject instantiatePrefabToParent(string prefabURL, GameObject parentObject)
    {
        GameObject newObj = null;

        if (parentObject != null)
        {
            // Instantiate Prefab
            newObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabURL));

            if (newObj != null)
            {
                // Set Parent
                newObj.transform.parent = parentObject.transform;

                // Reset Defauld Transform
                newObj.transform.localScale = new Vector3(1, 1, 1);
                newObj.transform.localPosition = Vector3.zero;
                newObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
            }
            else
            {
                Console.LogError("Could not instantiate prefab with url: " + prefabURL);
            }
        }

        return newObj;
    }

    /**
	 * Copies transform scalePosition and rotation from one transform to another 
	 * @param	
	 */
    public static void copyScalePositionRotation(Transform target, Transform from)
    {
        // Copies local values, so world placement matches only when both transforms share a
        // parent.
        target.localScale = from.localScale;
        target.localPosition = from.localPosition;
        target.localRotation = from.localRotation;
    }

    public static GameObject setParent(GameObject obj, GameObject parentObject)
    {
        GameObject newObj = null;

        if (parentObject != null && obj != null)
        {
            // Set Parent
            obj.transform.parent = parentObject.transform;

            // Reset Defauld Transform
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = new Quaternion(0, 0, 0, 0);

            newObj = obj;
        }

        return newObj;
    }

    /**
	 * Finds and Returns the GameManager class 
	 * @param	
	 */
    public static GameManager getGameManager()
    {
        // Logs an error and returns null when the object or component is missing; GameObject.Find
        // searches the scene on every call.
        GameManager gameManager = null;
        GameObject gameObjectGameManager = GameObject.Find("GameManager");

        if (gameObjectGameManager != null)
        {
            gameManager = gameObjectGameManager.GetComponent<GameManager>();

            if (gameManager == null)
                Console.LogError("Utils could not find Component : GameManager !");
        }
        else
        {
            Console.LogError("Utils could not find GameObject : GameManager !");
        }

        return gameManager;
    }


    /**
	 * Converts a bounds' size and position to a rect of values which we can use to call UI functions 
	 * @param	
	 */
    public static Rect BoundsToScreenRect(Bounds bounds)
    {
        // Get mesh origin and farthest extent (this works best with simple convex meshes)
        Vector3 origin = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0f));
        // Top-left and bottom-right corners of the bounds, projected at z 0.
        Vector3 extent = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0f));

        // Create rect in screen space and return - does not account for camera perspective
        return new Rect(origin.x, Screen.height - origin.y, extent.x - origin.x, origin.y - extent.y);
    }

    public static int worldToNguiRetinaSize(float value, UIRoot sizeReference)
    {
        // Converts screen pixels to UIRoot units, e.g. activeHeight 640 on a 1136-pixel screen
        // turns 100 into 56.34, truncated to 56.
        float inflationFactor = (float)sizeReference.activeHeight / Screen.height;

        value *= inflationFactor;

        return (int)value;
    }

    public static Vector3 worldToNguiRetinaSize(Vector3 value, UIRoot sizeReference)
    {
        float inflationFactor = (float)sizeReference.activeHeight / Screen.height;

        value.x *= inflationFactor;
        value.y *= inflationFactor;
        // All three components are scaled, z included.
        value.z *= inflationFactor;

        return value;
    }


    public static string dictToString<TOne, TTwo>(Dictionary<TOne, TTwo> d)
    {
        StringBuilder sb = new StringBuilder();

        foreach (KeyValuePair<TOne, TTwo> p in d)
        {
            sb.Append(p.Key)
                .Append(":")
                .Append(p.Value)
                .Append(',');
        }

        string pairs = sb.ToString();
        // An empty dictionary gives an empty string; TrimEnd also strips any commas at the end of
        // the last value.
        pairs = pairs.TrimEnd(',');

        return pairs;
    }

    /**
     * Approximates the Mathf.Sin() function up the the desired amount of significant digits
     * @param	
     */
    public static float fastSin(float x)
    {
        // Mathf.Repeat maps x into [0, 2π) and subtracting π yields x - π, whose sine is -sin x,
        // hence the outer negation; e.g. π/2 maps to -π/2, giving -(-2 + 1) = 1.
        x = Mathf.Repeat(x, PI_2) - Mathf.PI;

        // B = 4 / PI and C = -4 / (PI*PI ), both constants are defined in this class  
        return -(B * x + C * x * (x < 0 ? -x : x));
    }
    /**
     * Approximates the Mathf.Cos() function up the the desired amount of significant digits
     * @param	
     */
    public static float fastCos(float x)
    {
        // Uses cos x = sin(x + π/2) and the same parabola; the error is largest, roughly 0.06,
        // between the peaks and the zeros.
        x += 0.5f * Mathf.PI;
        x = Mathf.Repeat(x, PI_2) - Mathf.PI;

        return -(B * x + C * x * (x < 0 ? -x : x));
    }

    /**
     * Returns the integer value in binary form 
     * @param	
     */
    public static string GetIntBinaryString(int n)
    {
        // Bit i goes to index 31 - i, so the most significant bit comes first; e.g. 5 gives 29
        // zeros then "101", and -1 gives 32 ones.
        char[] b = new char[32];

        int pos = 31;
        
        for (int i = 0; i < 32; i++)
        {
            if ((n & (1 << i)) != 0)
            {
                b[pos] = '1';
            }
            else
            {
                b[pos] = '0';
            }
            pos--;
        }
        
        return new string(b);
    }


    /**
	 * Resizes a sprite with the aspect ratio at actual height 
	 * @param	
	 */
    public static void setUISpriteSize(UISprite sprite, int size, bool sizeIsHeight = true)
    {
        // Aspect locking is cleared first so MakePixelPerfect restores the native width and
        // height; the lock then makes the other side follow, e.g. a 200×100 sprite sized by height
        // 50 becomes 100×50.
        sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        sprite.MakePixelPerfect();

        if (sizeIsHeight)
        {
            sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            sprite.height = size;
        }
        else
        {
            sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            sprite.width = size;
        }
    }
}
