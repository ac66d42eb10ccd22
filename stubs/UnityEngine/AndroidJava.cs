// Stand-in for Unity's Android bridge: UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable. Answers as an Android device (API level StandIn.Device.AndroidSdk, 28 unless a test sets another) whose Java side has nothing to report; calls are recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		// Every call made through the bridge, as "class.method".
		internal static readonly List<string> calls = new List<string>();

		internal readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			calls.Add(className + "." + methodName);
			// Work posted to the UI thread runs at once.
			if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable)
			{
				((AndroidJavaRunnable)args[0])();
			}
		}

		public void CallStatic(string methodName, params object[] args)
		{
			calls.Add(className + "." + methodName);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			calls.Add(className + "." + methodName);
			return Answer<ReturnType>(methodName);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return Answer<FieldType>(fieldName);
		}

		ReturnType Answer<ReturnType>(string member)
		{
			if (typeof(ReturnType) == typeof(int) && className == "android.os.Build$VERSION" && member == "SDK_INT")
			{
				return (ReturnType)(object)StandIn.Device.AndroidSdk;
			}
			if (typeof(ReturnType) == typeof(AndroidJavaObject))
			{
				return (ReturnType)(object)new AndroidJavaObject(className + "." + member);
			}
			return default(ReturnType);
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
}
