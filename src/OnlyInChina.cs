/*
 * Declares no members, so attaching it adds nothing beyond its type.
 */
using UnityEngine;

public class OnlyInChina : MonoBehaviour
{
    
}
