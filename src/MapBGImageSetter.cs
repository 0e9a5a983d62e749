/*
 * Loads a map background sprite from Resources into _BG, either at once or through a coroutine,
 * and on Awake links this object's drag camera to the scene's draggable camera. load builds the
 * path from the digits in the object's name. The coroutine path sets ready, then dispatches the
 * completion event and removes all listeners. The synchronous path only sets ready and dispatches
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
//************************************************************************************
//************************************************************************************
public class MapBGImageSetter : EventDispatcher
{
	public SpriteRenderer 		_BG;

	private IBaseEvent 			completeEvent;
	
	private string				_Path;
	private bool				_Ready = false;
	public bool	ready
	{
		get{return _Ready;}
	}
	//---------------------------------------
    //---------------------------------------
	private void Awake()
	{
		completeEvent 	= new BaseEvent("SceneAssetDone",transform);

		// Set up links for the drag camera to the Map Page single
		UIDragCamera dragCam = GetComponent<UIDragCamera>();
		// The lookup is by the name "Camera" at Awake, so that object must exist and carry a
		// UIDraggableCamera when this runs.
		UIDraggableCamera dragPanel = GameObject.Find("Camera").GetComponent<UIDraggableCamera>();
		dragCam.draggableCamera = dragPanel;
	}
	//---------------------------------------
    //---------------------------------------
	public void load( bool synch)
	{
		// Once a sprite has been assigned, later calls return at once.
		if ( _Ready ) return;
		
		ImageQualitySetting.Quality currentQuality = AssetSettings.imageAssets().getQuality();

		//setup path
		string id =string.Empty+Regex.Match ( name, @"\d+" );
			
		// The first run of digits in the name picks the file, e.g. an object named "Map_12" loads
		// "Map/med/MAP_12".
		_Path = "Map/med/MAP_" + id;
					
		if ( !synch ) {
			StartCoroutine ( LoadTexture () );
		} else {
			_BG.sprite = Resources.Load<Sprite>(_Path);
			_Ready = true;
		}
	}
	//---------------------------------------
	//---------------------------------------
	
	private IEnumerator LoadTexture ()
	{
		ResourceRequest request = Resources.LoadAsync<Sprite>(_Path);
		yield return request;
		_BG.sprite = request.asset as Sprite;
		_Ready = true;

		dispatch(completeEvent);
		removeAllEventListeners();
	}


	//---------------------------------------
    //---------------------------------------
}
