// Part of the plain stand-in for the Unity engine (not Unity itself): Unity's Android bridge. The
// phone is not here, so every Java call is logged as "[android] class.method(args)" and gives the
// return type's default (a new AndroidJavaObject where one is asked for).
using System;
using System.Text;

namespace UnityEngine
{
#pragma warning disable CS8981 // Unity's own name
	public struct jvalue { public IntPtr l; }
#pragma warning restore CS8981

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string m_Name;

		internal AndroidJavaObject(string name, bool quiet) { m_Name = name; }

		public AndroidJavaObject(string className, params object[] args)
		{
			m_Name = className;
			Log(className + ".<init>(" + Args(args) + ")");
		}

		public void Dispose() { }
		public IntPtr GetRawObject() { return IntPtr.Zero; }
		public IntPtr GetRawClass() { return IntPtr.Zero; }

		public void Call(string methodName, params object[] args) { Log(m_Name + "." + methodName + "(" + Args(args) + ")"); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			string call = m_Name + "." + methodName + "(" + Args(args) + ")";
			Log(call);
			return Default<ReturnType>(call);
		}
		public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Call<ReturnType>(methodName, args); }

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			string field = m_Name + "." + fieldName;
			Log(field);
			return Default<FieldType>(field);
		}

		static T Default<T>(string origin)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(origin, true);
			return default(T);
		}

		internal static void Log(string call) { Debug.Print("[android] " + call); }

		internal static string Args(object[] args)
		{
			if (args == null) return "";
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < args.Length; i++) sb.Append(i > 0 ? ", " : "").Append(Arg(args[i]));
			return sb.ToString();
		}

		static string Arg(object a)
		{
			if (a == null) return "null";
			if (a is string) return "\"" + a + "\"";
			if (a is bool) return (bool)a ? "true" : "false";
			if (a is AndroidJavaObject) return ((AndroidJavaObject)a).m_Name;
			return a.ToString();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName)
		{
			AndroidJavaObject.Log("AndroidJNIHelper.GetMethodID(" + methodName + ")");
			return IntPtr.Zero;
		}
		public static jvalue[] CreateJNIArgArray(object[] args) { return new jvalue[args.Length]; }
	}

	public static class AndroidJNI
	{
		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			AndroidJavaObject.Log("AndroidJNI.CallVoidMethod(" + args.Length + " args)");
		}
	}
}
