// Stand-in for the rest of UnityEngine that the scripts touch (the engine is not here): ScriptableObject, Touch,
// TouchPhase, Gyroscope, Space, Cursor, Resources, SystemInfo, QualitySettings, VRSettings. Plain values of a
// desktop machine with no headset, no touch screen, no asset files.
using System;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.name = "";
            return o;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    // The machine has no gyroscope: it reads as still.
    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRateUnbiased => Vector3.zero;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
        static Cursor() { EngineLoop.Resetting += () => { visible = true; lockState = CursorLockMode.None; }; }
    }

    public static class Resources
    {
        // There are no asset files, so no path names a resource.
        public static Object Load(string path) => null;
    }

    public static class SystemInfo
    {
        public static bool supports3DTextures => true;
    }

    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

    public static class QualitySettings
    {
        public static ColorSpace activeColorSpace => ColorSpace.Linear;
    }
}

namespace UnityEngine.VR
{
    // No headset is attached.
    public static class VRSettings
    {
        public static bool enabled => false;
    }
}
