/*
 * An empty UILabel subclass that also runs in edit mode, and whose style fields UILabelCustom
 * copies.
 */
using UnityEngine;


[ExecuteInEditMode]
public class UIFontStyle : UILabel
{

}
