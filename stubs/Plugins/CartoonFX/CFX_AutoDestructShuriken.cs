// Stands in for Cartoon FX's CFX_AutoDestructShuriken component (no particles run, so there is nothing to wait for).
using UnityEngine;

public class CFX_AutoDestructShuriken : MonoBehaviour
{
}
