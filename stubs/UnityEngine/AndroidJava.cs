// Stand-in for AndroidJavaClass and AndroidJavaObject: static calls go by class name to the
// Java-side stand-ins in stubs/Sdk.
using System;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        protected readonly string ClassName;
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }
        public void Dispose() { }

        public void CallStatic(string methodName, params object[] args) { Dispatch(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            object r = Dispatch(methodName, args);
            return r == null ? default(T) : (T)r;
        }
        public T GetStatic<T>(string fieldName)
        {
            if (ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            return default(T);
        }

        object Dispatch(string methodName, object[] args)
        {
            if (ClassName == "com.joymeng.PaymentSdkV2.PaymentJoy") return Sdk.PaymentJoy.CallStatic(methodName, args);
            // Any other class only logs and returns null here, whereas Unity would call the real
            // Java method.
            Debug.Log("AndroidJavaClass " + ClassName + ": no " + methodName);
            return null;
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
