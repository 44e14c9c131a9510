// Stand-in for the engine's Animator, AnimatorStateInfo, AnimationEvent and StateMachineBehaviour. No animation
// curves: the Animator runs states by a plain rule.
//
// States (the controller asset's part, registered by the Player's scene builders, shared by every Animator):
//   Animator.AddStateBehaviour<T>(state)   a StateMachineBehaviour of the state (one instance per Animator);
//   Animator.AddClipEvent(state, function)  an animation event at the end of the state's clip.
// Rule:
// - Play(state) (and SetTrigger(name) when a state of that name is registered) makes it the current state: the
//   previous one exits (OnStateExit), the new one enters (OnStateEnter); after Animator.stateLength seconds of game
//   time (0.5 s) its clip ends and each clip event is sent to the object's scripts (with an AnimationEvent whose
//   animatorStateInfo is that state). The state stays current until the next Play.
// - A bool parameter is a state of the same name while it is true: at the next Animator update it enters, each
//   frame it gets OnStateUpdate (normalizedTime = seconds in the state / stateLength, so a loop per stateLength),
//   and it exits once the bool is false again.
// - Deactivating the object resets the animator (no current state; bool states exit without callbacks).
// GetTime() is the animator's running time in seconds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		const float stateLength = 0.5f;

		static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
		static readonly Dictionary<string, List<Type>> stateBehaviours = new Dictionary<string, List<Type>>();
		static readonly Dictionary<string, List<string>> clipEvents = new Dictionary<string, List<string>>();

		public static void AddStateBehaviour<T>(string state) where T : StateMachineBehaviour
		{
			if (!stateBehaviours.ContainsKey(state)) stateBehaviours[state] = new List<Type>();
			stateBehaviours[state].Add(typeof(T));
		}

		public static void AddClipEvent(string state, string functionName)
		{
			if (!clipEvents.ContainsKey(state)) clipEvents[state] = new List<string>();
			clipEvents[state].Add(functionName);
		}

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				hashNames[h] = name;
				return h;
			}
		}

		class State
		{
			public string name;
			public double start;
			public bool clipEnded;
			public List<StateMachineBehaviour> behaviours;
		}

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, StateMachineBehaviour> instances = new Dictionary<string, StateMachineBehaviour>();
		readonly List<State> boolStates = new List<State>();
		[NonSerialized] State current;
		[NonSerialized] double time;

		public double GetTime() { return time; }

		public void Play(string stateName) { Enter(stateName); }

		public void SetTrigger(string name)
		{
			if (stateBehaviours.ContainsKey(name) || clipEvents.ContainsKey(name)) Enter(name);
		}

		public void SetBool(int id, bool value) { bools[hashNames[id]] = value; }

		bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }

		/// <summary>Resets the animator: no current state, bool states left without callbacks.</summary>
		internal void Rebind()
		{
			current = null;
			boolStates.Clear();
		}

		AnimatorStateInfo Info(State s)
		{
			return new AnimatorStateInfo(s.name, (float)((time - s.start) / stateLength));
		}

		List<StateMachineBehaviour> BehavioursOf(string state)
		{
			List<Type> types;
			if (!stateBehaviours.TryGetValue(state, out types)) return new List<StateMachineBehaviour>();
			return types.Select(t =>
			{
				string key = state + "|" + t.FullName;
				StateMachineBehaviour b;
				if (!instances.TryGetValue(key, out b)) instances[key] = b = (StateMachineBehaviour)Activator.CreateInstance(t);
				return b;
			}).ToList();
		}

		void Enter(string state)
		{
			if (current != null) Exit(current);
			current = new State { name = state, start = time, behaviours = BehavioursOf(state) };
			AnimatorStateInfo info = Info(current);
			foreach (StateMachineBehaviour b in current.behaviours) EngineLoop.Guard(() => b.OnStateEnter(this, info, 0));
		}

		void Exit(State s)
		{
			AnimatorStateInfo info = Info(s);
			foreach (StateMachineBehaviour b in s.behaviours) EngineLoop.Guard(() => b.OnStateExit(this, info, 0));
		}

		internal override void EngineUpdate()
		{
			time += Time.deltaTime;

			foreach (State s in boolStates.ToList())
				if (!GetBool(s.name))
				{
					boolStates.Remove(s);
					Exit(s);
				}
			foreach (var p in bools.ToList())
				if (p.Value && !boolStates.Any(s => s.name == p.Key))
				{
					State s = new State { name = p.Key, start = time, behaviours = BehavioursOf(p.Key) };
					boolStates.Add(s);
					AnimatorStateInfo info = Info(s);
					foreach (StateMachineBehaviour b in s.behaviours) EngineLoop.Guard(() => b.OnStateEnter(this, info, 0));
				}
			foreach (State s in boolStates.ToList())
			{
				if (!boolStates.Contains(s)) continue;
				AnimatorStateInfo info = Info(s);
				foreach (StateMachineBehaviour b in s.behaviours) EngineLoop.Guard(() => b.OnStateUpdate(this, info, 0));
			}

			State c = current;
			if (c == null) return;
			AnimatorStateInfo ci = Info(c);
			foreach (StateMachineBehaviour b in c.behaviours) EngineLoop.Guard(() => b.OnStateUpdate(this, ci, 0));
			if (!c.clipEnded && current == c && time - c.start >= stateLength)
			{
				c.clipEnded = true;
				List<string> events;
				if (clipEvents.TryGetValue(c.name, out events))
					foreach (string fn in events)
						foreach (MonoBehaviour mb in gameObject.components.OfType<MonoBehaviour>().ToList())
							if (!mb.destroyed && gameObject.activeInHierarchy) EngineLoop.SendTo(mb, fn, new AnimationEvent { animatorStateInfo = ci });
			}
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string _name;
		readonly float _normalizedTime;

		public AnimatorStateInfo(string name, float normalizedTime)
		{
			_name = name;
			_normalizedTime = normalizedTime;
		}

		public bool IsName(string name) { return name == _name; }
		public float normalizedTime { get { return _normalizedTime; } }
	}

	public sealed class AnimationEvent
	{
		public AnimatorStateInfo animatorStateInfo { get; set; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
