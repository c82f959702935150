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
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
	}

	public struct AnimatorStateInfo { }

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}
}
