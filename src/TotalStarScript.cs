/*
 * Clears the star rating array, recounts total stars on start and shows the count in this object's
 * UILabel.
 */
using UnityEngine;

public class TotalStarScript : MonoBehaviour
{
	void Start ()
	{
		GeneralManager._StarRatingArray = null;
		GeneralManager.countTotalStars ();
		GetComponent<UILabel> ().text = GeneralManager.totalStarsAmount.ToString ();
	}
}
