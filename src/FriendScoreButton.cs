/*
 * Friend entry showing a name, score and position. awake looks up the Name, Score and Position
 * labels and the LifeIcon child, shows "-" in each label and hides the icon, and only then lets
 * the base cache the image and collider. The write-only properties push text straight into the
 * labels. clean removes all listeners from the InteractiveObject before dropping the references.
 */
using UnityEngine;

public class FriendScoreButton : FriendButton 
{
    protected UILabel _NameLabel;
    protected UILabel _ScoreLabel;
    protected UILabel _PositionLabel;
    protected GameObject _LifeIcon;

    protected InteractiveObject _InteractiveObject = null;

    //----------------------------------------------------------------
    protected override void awake()
    {
        // Each child is looked up by exact name; the "-" stays visible until the matching property
        // is set.
        _NameLabel = transform.Find("Name").GetComponent<UILabel>();
		_NameLabel.text = "-";
		
        _ScoreLabel = transform.Find("Score").GetComponent<UILabel>();
		_ScoreLabel.text = "-";
		
        _PositionLabel = transform.Find("Position").GetComponent<UILabel>();
		_PositionLabel.text = "-";
		
        _InteractiveObject = GetComponent<InteractiveObject>();
        _LifeIcon = transform.Find("LifeIcon").gameObject;
        _LifeIcon.SetActive(false);
        base.awake();
    }
	
	public override void clean ()
	{
		_NameLabel = null;
		_ScoreLabel = null;
		_PositionLabel = null;
		// Listeners are removed while the reference is still held; once it is nulled they can no
		// longer be reached from here.
		_InteractiveObject.removeAllEventListeners();
		_InteractiveObject = null;
		base.clean();
	}
    //----------------------------------------------------------------
    protected override void start()
    {
        base.start();

    }
    //----------------------------------------------------------------
    //----------------------------------------------------------------
    public string firstName
    {
        set { _NameLabel.text = value; }
    }

    //----------------------------------------------------------------
    public string score
    {
        set { _ScoreLabel.text = value; }
    }

    //----------------------------------------------------------------
    public string position
    {
        set { _PositionLabel.text = value; }
    }

    //----------------------------------------------------------------
    public void showHeartIcon(bool value)
    {
        // Skips the call if awake has not found the icon yet.
        if (_LifeIcon != null)
        {
            _LifeIcon.SetActive(value);
        }
    }

    public InteractiveObject interactiveObject
    {
        get { return _InteractiveObject; }
    }
}
