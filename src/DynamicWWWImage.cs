/*
 * Shows a remote image on an NGUI UITexture, with its "Frame" child sprite kept one depth above
 * the image. The load coroutine tries three sources in order. First a static per-session
 * dictionary, then a PNG stored as base64 in PlayerPrefs that stays usable for ten days, then a
 * WWW download. A successful download fills both caches. loadImage or loadSinglePlayerImage must
 * run first, because they fetch the UITexture and frame that load and setDepth use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class DynamicWWWImage : MonoBehaviour
{
        protected const int         STARTING_DEPTH                      = 42;
        protected const int         PREFS_UPDATING_INTERVAL             = 10;    // days
        protected const bool        USE_PREFS_SAVING                    = true;
        protected const bool        USE_MEMCACHE_SAVING                 = true;
        /// <summary>
        /// Static, so it is shared by every instance for the whole session and keyed by URL.
        /// </summary>
        public static Dictionary<string, Texture2D> _SessionCache = new Dictionary<string, Texture2D>();
        public Texture2D            _SinglePlayerTextureRef;          
        public Texture2D            _TextureRef;
        protected Texture2D         _Texture;
        protected UISprite          _Frame;
        protected UITexture         _Image;
        public string               _Url = string.Empty;
        protected int               _Depth = STARTING_DEPTH; 


		public void loadImage(string url)
		{
				_Image = gameObject.GetComponent<UITexture>();
                // A "Frame" child with a UISprite is required; without it this line throws.
                _Frame = _Image.transform.FindChild("Frame").GetComponent<UISprite>();
				_Url = url;
				// Only null is rejected here; an empty URL still starts the coroutine and is
				// handled there.
				if (_Url != null)
				{
						StartCoroutine(load());
				}
				else
				{
						Debug.LogError("Cant Start Loading URL Empty");
				}

		}



        public void loadSinglePlayerImage()
        {
                _Image = gameObject.GetComponent<UITexture>();
                _Frame = _Image.transform.FindChild("Frame").GetComponent<UISprite>();

                _Image.mainTexture = _SinglePlayerTextureRef;
                setDepth(STARTING_DEPTH);
        }

        public virtual void setDepth(int depth)
        {
                _Depth = depth;
                _Image.depth = _Depth;
                _Frame.depth = _Depth +1;
        }

        protected IEnumerator load()
		{

				if (_Url != string.Empty)
				{
                        bool success = false; 

                        // On a miss TryGetValue sets _Texture to null, which the download path
                        // relies on.
                        if (_SessionCache.TryGetValue(_Url, out _Texture))
                        {
                                _Image.mainTexture = _Texture;
                                success = true;
                        }
                        else
                        {

                                bool hasbeenSaved = PlayerPrefs.HasKey(_Url);
                                int savedDay = PlayerPrefs.GetInt(_Url + "_t", 0);
                                int nowDay = System.DateTime.Now.DayOfYear;

                                if (hasbeenSaved)
                                {
                                        // For a save on day 100 the cache is used on days 100
                                        // through 110. Day-of-year restarts each January, so a
                                        // save on day 360 read on day 5 fails the second test and
                                        // the image is downloaded again.
                                        if (nowDay <= savedDay + PREFS_UPDATING_INTERVAL && nowDay >= savedDay)
                                        {
                                                // A PlayerPrefs hit does not add the texture to the
                                                // session cache.
                                                _Texture = retriveTexture(_Url);
                                                _Image.mainTexture = _Texture;
                                                success = true;
                                        }
                                }
                        }

                        if (!success)
                        {
                                WWW www = new WWW(_Url);
                                yield return www;

                                if (!string.IsNullOrEmpty(www.error))
                                {
                                        Debug.LogWarning("WWW ERROR: " + www.error + " URL " + www.url );
                                }

                                Texture2D downloaded = string.IsNullOrEmpty(www.error) ? www.texture : null;
                                // ContainsKey guards Add, which throws on a duplicate key, for
                                // example when another load of the same URL finished first.
                                if (!_SessionCache.ContainsKey(_Url) && string.IsNullOrEmpty(www.error))
                                {
                                        _SessionCache.Add(_Url, downloaded);
                                }
                                
                                if (string.IsNullOrEmpty(www.error))
                                {
                                        // The image is stored as base64 PNG under the URL key,
                                        // with width, height and day-of-year under the "_w", "_h"
                                        // and "_t" suffixes.
                                        byte[] texBytes = downloaded.EncodeToPNG();
                                        string temp = System.Convert.ToBase64String(texBytes);
                                        PlayerPrefs.SetString(_Url, temp);
                                        PlayerPrefs.SetInt(_Url + "_w", downloaded.width);
                                        PlayerPrefs.SetInt(_Url + "_h", downloaded.height);
                                        PlayerPrefs.SetInt(_Url + "_t", System.DateTime.Now.DayOfYear);
                                }

                                // Only a session miss reaches here, so _Texture is null and a
                                // fresh copy of _TextureRef is shown, even when the download
                                // failed.
                                if (_Texture == null)
                                {
                                        _Texture = Instantiate(_TextureRef) as Texture2D;
                                        gameObject.GetComponent<UITexture>().mainTexture = _Texture;
                                }

                                if (string.IsNullOrEmpty(www.error))
                                {
                                        // Overwrites the copied texture with the downloaded
                                        // pixels.
                                        www.LoadImageIntoTexture(_Texture);
                                }
                                else
                                {
                                        Debug.LogWarning("Could not set image error found, url: " + _Url);
                                }
                        }
                        else
                        {
                                Debug.Log("DynamicWWWImage Cache: " + _Url );
                        }

                }
                else
                {
                        // Reached when the URL is empty.
                        Debug.LogError("loadImage did not find the UITexture");
                }
                // Runs on every path, so _Image and _Frame must already be assigned.
                setDepth(_Depth);
		}

    public Texture2D retriveTexture(string savedImageName)
    {
        string textureString = PlayerPrefs.GetString(savedImageName);  
        int widthCache = PlayerPrefs.GetInt(savedImageName + "_w");
        int heightCache = PlayerPrefs.GetInt(savedImageName + "_h");
        byte[] imageBytes = System.Convert.FromBase64String(textureString);
        // The stored size is only the starting size; LoadImage resizes the texture to match the
        // decoded PNG.
        Texture2D savedTexture = new Texture2D(widthCache, heightCache);
        savedTexture.LoadImage(imageBytes);
        return savedTexture;
    }


    [ContextMenu("Load")]
		void testLoad()
		{
        // Calls load directly, so it works only after loadImage or loadSinglePlayerImage has
        // assigned the image and frame.
        StartCoroutine(load());
		}
}
