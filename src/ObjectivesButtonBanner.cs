/*
 * Banner variant of the objective display. Its getReferences leaves the score label visible, and
 * setScore re-fetches the references on every call. Boss objectives also push the label down.
 */
using UnityEngine;

public class ObjectivesButtonBanner : ObjectivesButton 
{
	public override void getReferences()
	{
		_Sprite = gameObject.GetComponent<UISprite>();
		_ScoreLabel = gameObject.GetComponentInChildren<UILabel>();
	}
	
	public override void setScore(int collected, int required, bool color = true, int originalRequired = 0)
	{
		// Re-fetching here means setScore does not depend on Awake having run.
		getReferences();

		if (required == 0)
        {
            _ScoreLabel.color = Color.white;
            if ((_TileColorBits & TileBase.SPECIAL_MASK_MULTITILE) != 0)
            {
                _ScoreLabel.text = TextManager.Instance.getText("TID_DEFEAT_BOSS_OBJECTIVE");

                // When the boss bits are set, the label moves 20 units down from its current
                // position; the branch with a requirement moves it 30.
                if ((_TileColorBits & TileBase.SPECIAL_BITS_BOSS) != 0)
                {
                    _ScoreLabel.transform.localPosition += Vector3.down * 20;
                }
            }
            else
            {
                _ScoreLabel.text = collected.ToString();
            }
		}
		else
		{
			if(color)
			{
				// Same integer-division colour rule as the base: red while collected < required.
				_ScoreLabel.color = collected / required < 1 ? GameModeAssets.get()._ObjectiveTextRed : GameModeAssets.get()._ObjectiveTextGreen;
			}
			else
			{
				_ScoreLabel.color = Color.white;
			}
			
			_HalveAnim = (originalRequired > required);
			_Required = required;
			_OrigRequired = originalRequired;

            if ((_TileColorBits & TileBase.SPECIAL_MASK_MULTITILE) != 0)
            {
                _ScoreLabel.text = TextManager.Instance.getText("TID_DEFEAT_BOSS_OBJECTIVE");

                if ((_TileColorBits & TileBase.SPECIAL_BITS_BOSS) != 0)
                {
                    _ScoreLabel.transform.localPosition += Vector3.down * 30;
                }
			}
			else if(_HalveAnim)
			{
				_ScoreLabel.text = collected + "/" + originalRequired;
			}
			else
			{
				_ScoreLabel.text = collected + "/" + required;
			}
		}
		
		_ScoreLabel.gameObject.SetActive(true);
	}
}
