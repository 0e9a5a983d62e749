/*
 * Goals banner that shows one button per level objective in a centred row. Awake fills the title
 * and description, scales to the screen width and lays out the buttons. It also sets a 5 second
 * auto-close delay. Once the drop-in ends, each button starts its halve animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class BannerGoals : BannerBase {
	protected const int			REQ_SPACING						= 300;
	public ObjectivesButtonBanner[]			_ObjectivesButtons;

	private UILabel 			_Label;
	private UILabel				_Desc;

	void Awake()
	{
		_Label	= this.transform.FindChild("BannerLabel").gameObject.GetComponent<UILabel>();
		_Desc	= this.transform.FindChild("Desc").gameObject.GetComponent<UILabel>();

		_Label.text = TextManager.Instance.getText("TID_GOALS_BANNER_TITLE");
		_Desc.text = TextManager.Instance.getText("TID_GOALS_BANNER_DESC");

		gameObject.transform.localScale	= new Vector3(ScreenSizer.widthScale, ScreenSizer.widthScale, ScreenSizer.widthScale);
		setObjectivesButtons();
		_Delay = 5.0f;
	}

	protected override void transitionInEnded(){
		foreach(ObjectivesButtonBanner vb in _ObjectivesButtons){
			vb.startHalveAnim();
		}
	}

	public void setObjectivesButtons(){
		Level level =null;
		level = GameManager.instance.game.currentLevel;
		// With no current level, the buttons keep whatever state the prefab gave them.
		if(level == null)		return;

		if(level.objectives.Count > 0){
			//if there are objectives (minimum 1)
			List<ObjectivesButtonBanner> validButtons = new List<ObjectivesButtonBanner>();
			int buttonIndex = 0;
			
			//then iterate them plus extra buttons
			foreach(KeyValuePair<int, int> b in level.objectives){
				// Negative keys are skipped and use no button slot, so _ObjectivesButtons needs
				// one slot per non-negative key.
				if(b.Key>-1){
					_ObjectivesButtons[buttonIndex].setSpriteWithTile(b.Key);

					//if the button is not null and the objective existed in the level
					if(_ObjectivesButtons[buttonIndex] != null && level.originalObjectives.ContainsKey(b.Key)){
						validButtons.Add(_ObjectivesButtons[buttonIndex]);
						_ObjectivesButtons[buttonIndex].setScore(0, b.Value, false, level.originalObjectives[b.Key]);
						_ObjectivesButtons[buttonIndex].gameObject.SetActive(true);
					}
					
					buttonIndex++;
				}
			}

			// Every slot after the last one used is hidden.
			for(; buttonIndex <_ObjectivesButtons.Length; buttonIndex++){
				_ObjectivesButtons[buttonIndex].gameObject.SetActive(false);
			}
			
			//then, on the valid ones, reposition all
			float half = (validButtons.Count -1) / 2f;
			for(buttonIndex =0; buttonIndex <validButtons.Count; buttonIndex++){
				validButtons[buttonIndex].transform.localPosition = new Vector3(REQ_SPACING*(buttonIndex - half), validButtons[buttonIndex].transform.localPosition.y, 0);
			}
		}
	}
}
