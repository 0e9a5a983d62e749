// Stands in for the FMOD Studio Unity integration (FMOD_StudioSystem, EventInstance, ParameterInstance, UnityUtil): events keep their state and parameter values, no sound is made.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE { PLAYING, STOPPED }
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct ATTRIBUTES_3D
    {
        internal Vector3 position;
    }

    /// One playing (or stopped) event. After release() it is freed as soon as it is stopped;
    /// calls on a freed instance answer ERR_INVALID_HANDLE and never throw.
    public class EventInstance
    {
        readonly Dictionary<string, ParameterInstance> _Parameters = new Dictionary<string, ParameterInstance>();
        PLAYBACK_STATE _State = PLAYBACK_STATE.STOPPED;
        bool _Released, _Freed;
        float _Volume = 1f;
        ATTRIBUTES_3D _Attributes;

        internal readonly string path;
        internal EventInstance(string path) { this.path = path; }

        internal bool valid { get { return !_Freed; } }

        public RESULT start()
        {
            if (_Freed) return RESULT.ERR_INVALID_HANDLE;
            _State = PLAYBACK_STATE.PLAYING;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (_Freed) return RESULT.ERR_INVALID_HANDLE;
            _State = PLAYBACK_STATE.STOPPED;
            _Freed = _Released;
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (_Freed) return RESULT.ERR_INVALID_HANDLE;
            _Released = true;
            _Freed = _State == PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = _Freed ? PLAYBACK_STATE.STOPPED : _State;
            return _Freed ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        /// Always gives a usable handle (one per name); on a freed instance the handle ignores its writes.
        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            if (!_Parameters.TryGetValue(name, out instance))
                _Parameters[name] = instance = new ParameterInstance(this);
            return _Freed ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            if (_Freed) return RESULT.ERR_INVALID_HANDLE;
            _Volume = volume;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (_Freed) return RESULT.ERR_INVALID_HANDLE;
            _Attributes = attributes;
            return RESULT.OK;
        }
    }

    public class ParameterInstance
    {
        readonly EventInstance _Owner;
        float _Value;

        internal ParameterInstance(EventInstance owner) { _Owner = owner; }

        public RESULT setValue(float value)
        {
            if (!_Owner.valid) return RESULT.ERR_INVALID_HANDLE;
            _Value = value;
            return RESULT.OK;
        }
    }

    public static class UnityUtil
    {
        public static void ERRCHECK(RESULT result)
        {
            if (result != RESULT.OK) LogWarning("FMOD error: " + result);
        }

        public static void LogWarning(string msg) { Debug.LogWarning("FMOD_StudioSystem: " + msg); }

        public static ATTRIBUTES_3D to3DAttributes(Vector3 pos) { return new ATTRIBUTES_3D { position = pos }; }
    }
}

/// The studio system component. 'instance' makes one on first read (a GameObject "FMOD_StudioSystem"
/// kept across scenes) unless one is already awake.
public class FMOD_StudioSystem : MonoBehaviour
{
    static FMOD_StudioSystem _Instance;

    public static FMOD_StudioSystem instance
    {
        get
        {
            if (_Instance == null)
            {
                var go = new GameObject("FMOD_StudioSystem");
                _Instance = go.AddComponent<FMOD_StudioSystem>();
                DontDestroyOnLoad(go);
            }
            return _Instance;
        }
    }

    void Awake()
    {
        if (_Instance == null) _Instance = this;
    }

    void OnDestroy()
    {
        if (_Instance == this) _Instance = null;
    }

    /// A new event instance for an "event:/..." path; null for anything else.
    public FMOD.Studio.EventInstance GetEvent(string path)
    {
        if (path == null || !path.StartsWith("event:/")) return null;
        return new FMOD.Studio.EventInstance(path);
    }
}
