/*
 * Abstract MonoBehaviour base that requires clean and offers an empty, overridable initBase.
 */
using UnityEngine;

public abstract class ViewBase : MonoBehaviour
{
    public abstract void clean();

    public virtual void initBase()
    {
    }
}
