// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityEvent<T0>, persistent calls) (the engine is not on these machines).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    // One call wired in the prefab/level data: {"target": "@path", "component": "TypeName", "method": "Name", "arg": constant}.
    // arg is the constant as text (a JSON string's value, or a number's/bool's raw text; null when omitted).
    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string component;
        public string method;
        public string arg;
    }

    /// <summary>
    /// Only persistent calls are stored and invoked. Unlike Unity's UnityEventBase, there is no
    /// AddListener or RemoveListener and no list of runtime listeners.
    /// </summary>
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        // Calls the persistent calls in order. A one-parameter method without arg gets the event's value (when it has one).
        protected void InvokePersistentCalls(bool hasValue, object value)
        {
            if (persistentCalls == null)
            {
                return;
            }
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call == null || call.target == null)
                {
                    continue;
                }
                object receiver = FindReceiver(call);
                if (receiver == null)
                {
                    Console.Error.WriteLine("UnityEvent: no component '" + call.component + "' on '" + call.target.name + "'");
                    continue;
                }
                MethodInfo method = FindMethod(receiver.GetType(), call, hasValue, value);
                if (method == null)
                {
                    Console.Error.WriteLine("UnityEvent: no usable method '" + call.method + "' on " + call.component + " of '" + call.target.name + "'");
                    continue;
                }
                object[] args = new object[0];
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 1)
                {
                    args = new object[] { call.arg != null ? Convert(call.arg, parameters[0].ParameterType) : value };
                }
                try
                {
                    method.Invoke(receiver, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        static object FindReceiver(PersistentCall call)
        {
            if (call.component == "GameObject" || call.component == "UnityEngine.GameObject")
            {
                return call.target;
            }
            foreach (Component c in call.target.GetComponents<Component>())
            {
                if (c != null && (c.GetType().Name == call.component || c.GetType().FullName == call.component))
                {
                    return c;
                }
            }
            return null;
        }

        static MethodInfo FindMethod(Type type, PersistentCall call, bool hasValue, object value)
        {
            MethodInfo noParam = null;
            MethodInfo oneParam = null;
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && oneParam == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != call.method || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && noParam == null)
                    {
                        noParam = m;
                    }
                    else if (ps.Length == 1 && oneParam == null && Accepts(ps[0].ParameterType, call.arg, hasValue, value))
                    {
                        oneParam = m;
                    }
                }
            }
            if (call.arg == null && !hasValue)
            {
                return noParam;
            }
            return oneParam ?? (call.arg == null ? noParam : null);
        }

        static bool Accepts(Type type, string arg, bool hasValue, object value)
        {
            if (arg == null)
            {
                return hasValue && (value == null ? !type.IsValueType : type.IsInstanceOfType(value));
            }
            try
            {
                Convert(arg, type);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Unity's persistent arguments are limited to int, float, string, bool and an Object
        /// reference. This stub also converts double, long and enum values, and has no Object
        /// argument.
        /// </summary>
        static object Convert(string arg, Type type)
        {
            string s = arg;
            if (type == typeof(string))
            {
                return s;
            }
            if (type == typeof(int))
            {
                return int.Parse(s, CultureInfo.InvariantCulture);
            }
            if (type == typeof(float))
            {
                return float.Parse(s, CultureInfo.InvariantCulture);
            }
            if (type == typeof(double))
            {
                return double.Parse(s, CultureInfo.InvariantCulture);
            }
            if (type == typeof(long))
            {
                return long.Parse(s, CultureInfo.InvariantCulture);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(s);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, s);
            }
            throw new NotSupportedException("UnityEvent: cannot pass '" + arg + "' as " + type.Name);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokePersistentCalls(false, null);
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls(true, arg0);
        }
    }
}
