// Stand-in for the Unity engine: UnityEngine.AndroidJavaObject. There is no Java VM here: every
// call is a no-op; a call or field read returning an AndroidJavaObject gives a new no-op object,
// any other result type gives its default value.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) => Result<ReturnType>();

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Result<ReturnType>();

        public FieldType GetStatic<FieldType>(string fieldName) => Result<FieldType>();

        private static T Result<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("java.lang.Object");
            }
            return default(T);
        }

        public void Dispose()
        {
        }

        public override string ToString() => className;
    }
}
