// Stand-in for Unity's engine API (UnityEngine): the Android Java bridge. Each Java call is recorded in
// AndroidJavaObject.calls and printed; a call that returns an object returns a new recording object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine;

public class JavaCall
{
    public string method;
    public object[] args;
}

public class AndroidJavaObject
{
    public static List<JavaCall> calls = new();
    static long s_NextHandle;
    internal static readonly Dictionary<IntPtr, string> s_Classes = new();

    readonly string m_ClassName;
    readonly IntPtr m_Object = new IntPtr(++s_NextHandle);

    internal AndroidJavaObject(string className)
    {
        m_ClassName = className;
        s_Classes[m_Object] = className;
    }

    public void Call(string methodName, params object[] args) => Record(m_ClassName, methodName, args);
    public ReturnType Call<ReturnType>(string methodName, params object[] args) => Result<ReturnType>(methodName, args);
    public void CallStatic(string methodName, params object[] args) => Record(m_ClassName, methodName, args);
    public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Result<ReturnType>(methodName, args);
    public IntPtr GetRawObject() => m_Object;
    // The class is not needed: AndroidJNI.GetMethodID ignores it.
    public IntPtr GetRawClass() => IntPtr.Zero;

    ReturnType Result<ReturnType>(string methodName, object[] args)
    {
        Record(m_ClassName, methodName, args);
        return typeof(ReturnType) == typeof(AndroidJavaObject) ? (ReturnType)(object)new AndroidJavaObject(m_ClassName) : default(ReturnType);
    }

    // Adds the call to calls and prints it as [java] className.method(arg1, arg2, ...).
    internal static void Record(string className, string method, object[] args)
    {
        args = args ?? new object[0];
        calls.Add(new JavaCall { method = method, args = args });
        Host.Print("[java] " + className + "." + method + "(" + string.Join(", ", args.Select(Show)) + ")");
    }

    static string Show(object a) => a == null ? "null" : a is bool b ? (b ? "true" : "false")
        : a is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : a.ToString();
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) : base(className) { }
}

#pragma warning disable CS8981 // Unity's own lower-case name
public struct jvalue
{
    internal object m_Value;
}
#pragma warning restore CS8981

public static class AndroidJNIHelper
{
    public static jvalue[] CreateJNIArgArray(object[] args) => args.Select(a => new jvalue { m_Value = a }).ToArray();
    // The stand-in's argument arrays hold no Java references: nothing to release.
    public static void DeleteJNIArgArray(object[] args, jvalue[] jniArgs) { }
}

public static class AndroidJNI
{
    static long s_NextMethod;
    static readonly Dictionary<IntPtr, string> s_Methods = new();

    public static IntPtr GetMethodID(IntPtr clazz, string name, string sig)
    {
        IntPtr id = new IntPtr(++s_NextMethod);
        s_Methods[id] = name;
        return id;
    }

    // Recorded under the object's class; the result is not used.
    public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
    {
        AndroidJavaObject.Record(AndroidJavaObject.s_Classes.TryGetValue(obj, out string c) ? c : "?",
            s_Methods.TryGetValue(methodID, out string m) ? m : "?", args.Select(v => v.m_Value).ToArray());
        return IntPtr.Zero;
    }

    // The stand-in makes no Java references: nothing to release.
    public static void DeleteLocalRef(IntPtr obj) { }
}
