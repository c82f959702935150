// Stands in for Unity's animation and particle types: they keep the values set on them and animate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public bool Play(string animation) { return true; }
		public void Stop() { }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		// Setting a bool true plays its clip's events (the states' behaviours that reset the bools are not run).
		public void SetBool(string name, bool value)
		{
			parameters[name] = value;
			if (value) EngineLoop.PlayEvents(gameObject, name);
		}
		public void SetFloat(string name, float value) { parameters[name] = value; }
	}

	public struct AnimatorStateInfo { }

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}
}
