// Stand-in for Unity's UnityEngine.AndroidJavaObject, AndroidJavaClass and AndroidJavaRunnable:
// headless there is no Java VM. A static field of object type gives a blank object, and every call
// returns the default value (null for objects), so Java lookups find nothing.
namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject
	{
		internal AndroidJavaObject()
		{
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (typeof(FieldType) == typeof(AndroidJavaObject))
				return (FieldType)(object)new AndroidJavaObject();
			return default(FieldType);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
