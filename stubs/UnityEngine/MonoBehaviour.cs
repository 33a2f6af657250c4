// Stand-in for UnityEngine.MonoBehaviour (the engine is not here): coroutines and Invoke timers, run by EngineLoop.
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, startQueued;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			var m = EngineLoop.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method.", this); return null; }
			return EngineLoop.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in EngineLoop.coroutines.Where(c => c.owner == this && c.root == routine).ToList()) c.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (var c in EngineLoop.coroutines.Where(c => c.owner == this && c.methodName == methodName).ToList()) c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (var c in EngineLoop.coroutines.Where(c => c.owner == this).ToList()) c.Stop();
		}

		public void Invoke(string methodName, float time) { EngineLoop.invokes.Add(new EngineLoop.Invocation(this, methodName, Time.timeD + time)); }

		public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => i.owner == this); }

		public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

		public bool IsInvoking(string methodName) { return EngineLoop.invokes.Any(i => i.owner == this && i.method == methodName); }
	}
}
