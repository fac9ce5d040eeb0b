// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass (Android JNI): the few Java members the game reads, answered in process; the device id is a stable id for this machine.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject
    {
        internal readonly string className;

        internal AndroidJavaObject(string className)
        {
            if (Application.platform != RuntimePlatform.Android) throw new AndroidJavaException("Java objects exist only on Android, not on " + Application.platform);
            this.className = className;
        }

        /// <summary>
        /// Only UnityPlayer.currentActivity is answered here, and Call and CallStatic likewise
        /// answer only getContentResolver and Settings.Secure.getString. Other members throw,
        /// whereas Unity reaches any Java member through JNI.
        /// </summary>
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (FieldType)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field " + fieldName + " in " + className);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            if (className == "com.unity3d.player.UnityPlayerActivity" && methodName == "getContentResolver" && args.Length == 0) return (ReturnType)(object)new AndroidJavaObject("android.content.ContentResolver");
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no method " + methodName + " in " + className);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            if (className == "android.provider.Settings$Secure" && methodName == "getString" && args.Length == 2 && args[0] is AndroidJavaObject resolver && resolver.className == "android.content.ContentResolver")
                return (ReturnType)(object)((string)args[1] == "android_id" ? AndroidId() : null);
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method " + methodName + " in " + className);
        }

        static string AndroidId()
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                var id = new StringBuilder();
                for (int i = 0; i < 8; i++) id.Append(hash[i].ToString("x2"));
                return id.ToString();
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
            // Other class names throw here; Unity can load any class available on the device.
            if (className != "com.unity3d.player.UnityPlayer" && className != "android.provider.Settings$Secure") throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
    }
}
