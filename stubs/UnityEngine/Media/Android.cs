// Stand-in for Unity's Handheld and AndroidJavaClass/AndroidJavaObject: the device player records what it plays; the Java bridge answers only the permission plug-in.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            EngineHost.PlayedMovies.Add(path);
            EngineHost.Log("[Handheld] PlayFullScreenMovie " + path + " (" + controlMode + ")");
            return true;
        }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
        }
    }

    // Java calls do nothing here and give defaults, except the permission plug-in's: its
    // GetInstance(objectName) keeps the object name, and GetPermisson/GetPermissonAll are
    // answered with PluginCallBack sent to that object (see EngineHost.AnswerPermission).
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;
        private string callbackObject;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        private void Trace(string method, object[] args)
        {
            EngineHost.Log("[Android] " + className + "." + method + "(" + string.Join(", ", (args ?? new object[0]).Select(a => Convert.ToString(a))) + ")");
        }

        public void Call(string methodName, params object[] args)
        {
            Trace(methodName, args);
            if (callbackObject != null && (methodName == "GetPermisson" || methodName == "GetPermissonAll"))
            {
                EngineHost.RequestPermission(callbackObject, methodName);
            }
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Trace(methodName, args);
            if (methodName == "GetInstance" && typeof(T) == typeof(AndroidJavaObject) && args != null && args.Length > 0)
            {
                return (T)(object)new AndroidJavaObject(className) { callbackObject = Convert.ToString(args[0]) };
            }
            return default(T);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
