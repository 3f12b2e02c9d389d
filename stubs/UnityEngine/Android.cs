// Stand-in for the Unity engine's Android bridge. There is no Java side: each call is printed, an object result is
// a new object named after the call, and a static string field reads as Class.FIELD.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public override string ToString() { return className; }

        protected T Result<T>(string call)
        {
            Engine.Print("Android: " + call);
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(call);
            return default(T);
        }

        string Describe(string method, object[] args)
        {
            return className + "." + method + "(" + string.Join(", ", args.Select(a => Convert.ToString(a))) + ")";
        }

        public void Call(string methodName, params object[] args) { Result<object>(Describe(methodName, args)); }
        public T Call<T>(string methodName, params object[] args) { return Result<T>(Describe(methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Result<object>(Describe(methodName, args)); }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Describe(methodName, args)); }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(string))
                return (T)(object)(className + "." + fieldName);
            return Result<T>(className + "." + fieldName);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>
    /// Java calls an interface method by name; here Invoke does, on the C# method of that name.
    /// </summary>
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m.Invoke(this, args) as AndroidJavaObject;
        }
    }
}
