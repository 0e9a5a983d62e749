using UnityEngine;

/// <summary>
/// Doesnt work in SDK version 3.3.4 as it does some funky inheritance/setters/getter stuff to the member mLabelStyle.
/// Still, i keep this file should it be fixed in future versions of NGUI!!
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Custom/Label")]
public class UILabelCustom : UILabel
{
	/// <summary>
	/// Name of the serialized field below, as a string.
	/// </summary>
	public const string M_LABEL_STYLE = "mLabelStyle";
	
	[SerializeField]
	[HideInInspector]
	private UIFontStyle mLabelStyle;
	
	protected override void OnUpdate ()
	{
		// The style is reapplied every update, before the base update. It overwrites these values
		// if they are set directly on this label.
		if(mLabelStyle != null)
		{
			effectStyle = mLabelStyle.effectStyle;
			effectColor = mLabelStyle.effectColor; 
			effectDistance = mLabelStyle.effectDistance; 
			applyGradient = mLabelStyle.applyGradient; 
			gradientTop = mLabelStyle.gradientTop; 
			gradientBottom = mLabelStyle.gradientBottom; 
			spacingX = mLabelStyle.spacingX; 
			spacingY = mLabelStyle.spacingY; 
			color = mLabelStyle.color; 
		}

		base.OnUpdate();
	}
}
