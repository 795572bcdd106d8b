/*
 * Thin static wrappers over Unity's JNI bridge. Methods that take a class name either create a
 * fresh AndroidJavaClass for static members or build a new Java instance through its no-argument
 * constructor, and they release it before returning. Overloads that take an AndroidJavaObject call
 * into the caller's object and leave disposal to the caller. Each method-call wrapper first runs
 * CheckParams. On a null argument it logs the method name and returns without calling Java,
 * yielding default(T) for typed calls.
 */
using UnityEngine;

public class PAndroidInterface
{
	// call static
	public static void CallStaticMethod(string className, string methodName, params object[] methodParams)
	{
        if (!CheckParams(methodParams))
        {
            GlobalFunc.LogError(methodName + " has null params");
            return;
        }

		AndroidJavaClass jo = null;
		using(jo = new AndroidJavaClass(className))
		{
			jo.CallStatic(methodName, methodParams);
		}
        jo.Dispose();
	}

	/// <summary>
	/// Returns the Java static method's result converted to T. When an argument is null the result
	/// is default(T), for example false for bool or null for a string.
	/// </summary>
	public static T CallStaticMethod<T>(string className, string methodName, params object[] methodParams)
	{
        if (!CheckParams(methodParams))
        {
            GlobalFunc.LogError(methodName + " has null params");
            return default(T);
        }

		T val = default(T);
		AndroidJavaClass jo = null;
		using(jo = new AndroidJavaClass(className))
		{
			val = jo.CallStatic<T>(methodName, methodParams);
		}
        jo.Dispose();
		return val;
	}

	// call
	public static void CallMethod(string className, string methodName, params object[] methodParams)
	{
        if (!CheckParams(methodParams))
        {
            GlobalFunc.LogError(methodName + " has null params");
            return;
        }

		// A new Java object is built for each call with no constructor arguments, so state set on
		// it does not carry over to the next call.
		AndroidJavaObject jo = null;
		using(jo = new AndroidJavaObject(className))
		{
			jo.Call(methodName, methodParams);
		}
        jo.Dispose();
	}

	public static void CallMethod(AndroidJavaObject clazzObject, string methodName, params object[] methodParams)
	{
        if (!CheckParams(methodParams))
        {
            GlobalFunc.LogError(methodName + " has null params");
            return;
        }

		clazzObject.Call(methodName, methodParams);
	}

	public static T CallMethod<T>(string className, string methodName, params object[] methodParams)
	{
        if (!CheckParams(methodParams))
        {
            GlobalFunc.LogError(methodName + " has null params");
            return default(T);
        }

		T val = default(T);
		AndroidJavaObject jo = null;
		using(jo = new AndroidJavaObject(className))
		{
			val = jo.Call<T>(methodName, methodParams);
		}
        jo.Dispose();
		return val;
	}

	public static T CallMethod<T>(AndroidJavaObject clazzObject, string methodName, params object[] methodParams)
	{
        if (!CheckParams(methodParams))
        {
            GlobalFunc.LogError(methodName + " has null params");
            return default(T);
        }

		return clazzObject.Call<T>(methodName, methodParams);
	}

	// call static
	public static T GetStaticField<T>(string className, string fieldName)
	{
		T val = default(T);
		AndroidJavaClass jo = null;
		using(jo = new AndroidJavaClass(className))
		{
			val = jo.GetStatic<T>(fieldName);
		}
        jo.Dispose();
		return val;
	}

	// call
	public static T GetField<T>(string className, string fieldName)
	{
		T val = default(T);
		AndroidJavaObject jo = null;
		// Reads from a freshly constructed instance, so the value is whatever the Java constructor
		// left in the field.
		using(jo = new AndroidJavaObject(className))
		{
			val = jo.Get<T>(fieldName);
		}
        jo.Dispose();
		return val;
	}

	// call static
	public static void SetStaticField<T>(string className, string fieldName, T fieldValue)
	{
		AndroidJavaClass jo = null;
		using(jo = new AndroidJavaClass(className))
		{
			jo.SetStatic<T>(fieldName, fieldValue);
		}
        jo.Dispose();
	}

	// call
	public static void SetField<T>(string className, string fieldName, T fieldValue)
	{
		AndroidJavaObject jo = null;
		using(jo = new AndroidJavaObject(className))
		{
			jo.Set<T>(fieldName, fieldValue);
		}
        jo.Dispose();
	}

    /// <summary>
    /// Returns false as soon as any element is null, while a null array or an empty one passes.
    /// Example: ("a", null) fails at index 1, and a call with no arguments passes.
    /// </summary>
    public static bool CheckParams(object[] methodParams)
    {
        bool isOk = true;
        if (methodParams != null)
        {
            for (int i = 0; i < methodParams.Length; i++)
            {
                if (methodParams[i] == null)
                {
                    isOk = false;
                    break;
                }
            }
        }

        return isOk;
    }
}
