// Stand-in for UnityEngine.MonoBehaviour: the base of game scripts, owner of coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return start(routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.findMethod(GetType(), methodName, 0);
			if (m == null) throw new MissingMethodException(GetType().Name, methodName);
			return start((IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName) { stop(c => c.methodName == methodName); }
		public void StopAllCoroutines() { stop(c => true); }

		Coroutine start(IEnumerator routine, string methodName)
		{
			if (!go.activeInHierarchy)
			{
				// The message goes to the standard error stream, where Unity logs it as an error
				// in its own console; both then return null.
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + go.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			routines.Add(c);
			Engine.coroutines.Add(c);
			c.step();
			return c;
		}

		internal void stop(Predicate<Coroutine> which)
		{
			foreach (Coroutine c in routines)
				if (which(c)) c.done = true;
			routines.RemoveAll(c => c.done);
		}
	}
}
