// Stand-in for UnityEngine's animation types: Animator keeps its parameters, Animation plays a clip for its length in game time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;
		Dictionary<string, float> parameters = new Dictionary<string, float>();

		float get(string name) { float v; return parameters.TryGetValue(name, out v) ? v : 0f; }

		public void SetBool(string name, bool value) { parameters[name] = value ? 1f : 0f; }
		public void SetTrigger(string name) { parameters[name] = 1f; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public bool GetBool(string name) { return get(name) != 0f; }
	}

	public struct AnimatorStateInfo
	{
	}

	// Scripts on animator states; the host calls them, there is no state machine here.
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	[System.Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time, speed = 1f;

		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		AnimationClip current;
		List<AnimationState> states = new List<AnimationState>();
		float endTime = -1f;

		// Setting a clip also adds its state under the clip's name.
		public AnimationClip clip
		{
			get { return current; }
			set { current = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
		}

		public bool isPlaying { get { return Time.time < endTime; } }

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { name = newName, clip = clip }); }

		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		// Plays the default clip from its state's time in its speed's direction; the state is rewound when done.
		public bool Play()
		{
			AnimationState s = current == null ? null : states.Find(x => x.clip == current);
			if (s == null) return false;
			float left = s.speed >= 0f ? s.length - s.time : s.time;
			endTime = s.speed == 0f ? float.MaxValue : Time.time + left / Mathf.Abs(s.speed);
			s.time = 0f;
			return true;
		}
	}
}
