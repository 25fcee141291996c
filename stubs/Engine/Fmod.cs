// Stand-in for the FMOD Studio API and its Unity integration: no sound is played; an event
// instance keeps its state and starting one prints the event's path.
using System.Collections.Generic;
using System.Globalization;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    /// <summary>A handle, as in FMOD: one never created answers ERR_INVALID_HANDLE.</summary>
    public struct EventInstance
    {
        internal int handle;

        public RESULT start() => FMODUnity.RuntimeManager.Use(handle, e =>
        {
            e.playing = true;
            UnityEngine.Debug.Log("Sound: " + e.path);
        });
        /// <summary>
        /// The stop mode is ignored here; FMOD with ALLOWFADEOUT lets the event fade out rather
        /// than cutting it off.
        /// </summary>
        public RESULT stop(STOP_MODE mode) => FMODUnity.RuntimeManager.Use(handle, e => e.playing = false);
        public RESULT setParameterValue(string name, float value) => FMODUnity.RuntimeManager.Use(handle, e =>
        {
            e.parameters[name] = value;
            UnityEngine.Debug.Log("Sound: " + e.path + " " + name + " = " + value.ToString(CultureInfo.InvariantCulture));
        });
        public RESULT release() => FMODUnity.RuntimeManager.Release(handle);
    }
}

namespace FMODUnity
{
    public static class RuntimeManager
    {
        internal class Event
        {
            public string path;
            public bool playing;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        internal static readonly Dictionary<int, Event> instances = new Dictionary<int, Event>();
        static int lastHandle;

        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            instances[++lastHandle] = new Event { path = path };
            return new FMOD.Studio.EventInstance { handle = lastHandle };
        }

        internal static FMOD.RESULT Release(int handle) => instances.Remove(handle) ? FMOD.RESULT.OK : FMOD.RESULT.ERR_INVALID_HANDLE;

        internal static FMOD.RESULT Use(int handle, System.Action<Event> action)
        {
            if (!instances.TryGetValue(handle, out var e)) return FMOD.RESULT.ERR_INVALID_HANDLE;
            action(e);
            return FMOD.RESULT.OK;
        }
    }
}
