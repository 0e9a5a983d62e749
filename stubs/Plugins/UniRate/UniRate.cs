// Stands in for the UniRate rating prompt component: events are counted and printed; no prompt is shown.
using UnityEngine;

public class UniRate : MonoBehaviour
{
    static UniRate _Instance;

    public string messageTitle, message, cancelButtonLabel, remindButtonLabel, rateButtonLabel;

    int _EventCount;

    /// The component that woke first, or a new GameObject "UniRate" kept across scenes.
    public static UniRate Instance
    {
        get
        {
            if (_Instance == null)
            {
                var go = new GameObject("UniRate");
                _Instance = go.AddComponent<UniRate>();
                DontDestroyOnLoad(go);
            }
            return _Instance;
        }
    }

    void Awake()
    {
        if (_Instance == null) _Instance = this;
    }

    public void LogEvent(bool canPromptForRating)
    {
        _EventCount++;
        Debug.Log("UniRate: event #" + _EventCount + (canPromptForRating ? " (may prompt: " + messageTitle + ")" : ""));
    }
}
