// Stands in for NGUI's UIRoot: with constrained scaling the active height is the manual height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Constrained }

    public Scaling scalingStyle { get; set; }
    public int manualHeight { get; set; } = 720;

    public int activeHeight { get { return manualHeight; } }
}
