// Stand-in for NGUI's EventDelegate: a target MonoBehaviour and a method name, with the
// parameters the method takes (EventDelegate.Parameter: an object, or a field of it). Execute calls it.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	[System.Serializable]
	public class Parameter
	{
		public Object obj;
		public string field;
		[System.NonSerialized] public System.Type expectedType = typeof(void);
		[System.NonSerialized] object mValue;

		// The value set, else obj, or obj's field named 'field'.
		public object value
		{
			set { mValue = value; }
			get
			{
				if (mValue != null) return mValue;
				if (obj == null || string.IsNullOrEmpty(this.field)) return obj;
				System.Type t = obj.GetType();
				FieldInfo f = t.GetField(this.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) return f.GetValue(obj);
				PropertyInfo p = t.GetProperty(this.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				return p != null ? p.GetValue(obj, null) : null;
			}
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	MethodInfo method
	{
		get
		{
			if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
			for (System.Type t = mTarget.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == mMethodName) return m;
			return null;
		}
	}

	// One slot for each parameter of the target method.
	public Parameter[] parameters
	{
		get
		{
			MethodInfo m = method;
			int n = m == null ? 0 : m.GetParameters().Length;
			if (mParameters == null || mParameters.Length != n)
			{
				mParameters = new Parameter[n];
				for (int i = 0; i < n; i++) mParameters[i] = new Parameter { expectedType = m.GetParameters()[i].ParameterType };
			}
			return mParameters;
		}
	}

	public bool Execute()
	{
		MethodInfo m = method;
		if (m == null) return false;
		Parameter[] ps = parameters;
		object[] args = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++) args[i] = ps[i] == null ? null : ps[i].value;
		try { m.Invoke(mTarget, args.Length == 0 ? null : args); }
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del != null) del.Execute();
		}
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		// Contains compares by reference here, since Equals is not overridden, so a second
		// delegate for the same target and method is still added; NGUI's EventDelegate compares
		// target and method name and leaves the list as it was.
		if (list != null && !list.Contains(ev)) list.Add(ev);
	}
}
