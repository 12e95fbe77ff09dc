// Stand-in for Unity's Android Java bridge (UnityEngine.AndroidJavaObject/AndroidJavaClass): a simulated device
// answering only the calls the game makes; its android_id is made once and kept under Application.persistentDataPath.
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string _className;

        /// <summary>
        /// Constructor arguments are ignored and no Java object is made, unlike Unity, which
        /// constructs one on the Java side.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (_className == "android.app.Activity" && methodName == "getContentResolver")
            {
                return (T)(object)new AndroidJavaObject("android.content.ContentResolver");
            }
            throw NoSuch(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            }
            throw NoSuch(fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (_className == "android.provider.Settings$Secure" && methodName == "getString" && args.Length == 2 && (args[1] as string) == "android_id")
            {
                return (T)(object)AndroidId();
            }
            throw NoSuch(methodName);
        }

        /// <summary>
        /// Unknown members throw InvalidOperationException in this stub, whereas Unity reports Java
        /// errors as AndroidJavaException.
        /// </summary>
        private Exception NoSuch(string member)
        {
            return new InvalidOperationException("java.lang.NoSuchMethodError: no " + member + " in class " + _className);
        }

        private static string AndroidId()
        {
            string file = Path.Combine(EngineHost.DataPath, "android_id");
            if (!File.Exists(file))
            {
                var bytes = new byte[8];
                System.Random.Shared.NextBytes(bytes);
                File.WriteAllText(file, Convert.ToHexString(bytes).ToLowerInvariant());
            }
            return File.ReadAllText(file).Trim();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
