// Stand-in for Unity's engine (UnityEngine.Animator and its state/clip types): stores parameters and the state last played; no controller runs.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType
	{
		Float = 1,
		Int = 3,
		Bool = 4,
		Trigger = 9
	}

	public class AnimatorControllerParameter
	{
		public string name;
		public AnimatorControllerParameterType type;

		int hash;

		public int nameHash
		{
			get { return name != null ? Animator.StringToHash(name) : hash; }
			internal set { hash = value; }
		}
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;
		internal int fullPath;
		internal int shortName;
		internal float normalized;

		public int nameHash
		{
			get { return fullPath; }
		}

		public float normalizedTime
		{
			get { return normalized; }
		}

		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			// After Play by hash the stored name is null, so IsName is false here even for a
			// matching name, whereas Unity matches the name's hash against the state.
			return stateName != null && (h == fullPath || h == shortName || name == stateName);
		}
	}

	public struct AnimatorClipInfo
	{
		internal AnimationClip clipValue;
		internal float weightValue;

		public AnimationClip clip
		{
			get { return clipValue; }
		}

		public float weight
		{
			get { return weightValue; }
		}
	}

	public class AnimationEvent
	{
		public string stringParameter = "";
	}

	public class Motion : Object
	{
	}

	public class AnimationClip : Motion
	{
		AnimationEvent[] eventList = new AnimationEvent[0];

		public AnimationEvent[] events
		{
			get { return (AnimationEvent[])eventList.Clone(); }
			set { eventList = value == null ? new AnimationEvent[0] : (AnimationEvent[])value.Clone(); }
		}
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
		{
		}
	}

	// Legacy animation component; the game only looks it up.
	public class Animation : Behaviour
	{
		public AnimationClip clip;

		bool playing;

		public bool Play()
		{
			playing = clip != null;
			return playing;
		}

		public bool Play(string animation)
		{
			// This always returns true, even with no clip of that name, whereas Unity returns
			// false when the animation can't be played.
			playing = true;
			return true;
		}
	}

	public class Animator : Behaviour
	{
		class LayerState
		{
			public string name;
			public int fullPath;
			public int shortName;
			public float enteredAt;
			public float weight;
		}

		// Runtime state, not copied by Instantiate (made on first use).
		[NonSerialized] Dictionary<int, float> floatValues;
		[NonSerialized] Dictionary<int, int> intValues;
		[NonSerialized] Dictionary<int, bool> boolValues;
		[NonSerialized] List<AnimatorControllerParameter> parameterValues;
		[NonSerialized] Dictionary<int, LayerState> layerValues;

		Dictionary<int, float> floats
		{
			get { return floatValues ?? (floatValues = new Dictionary<int, float>()); }
		}

		Dictionary<int, int> ints
		{
			get { return intValues ?? (intValues = new Dictionary<int, int>()); }
		}

		Dictionary<int, bool> bools
		{
			get { return boolValues ?? (boolValues = new Dictionary<int, bool>()); }
		}

		List<AnimatorControllerParameter> parameterList
		{
			get { return parameterValues ?? (parameterValues = new List<AnimatorControllerParameter>()); }
		}

		Dictionary<int, LayerState> layers
		{
			get { return layerValues ?? (layerValues = new Dictionary<int, LayerState>()); }
		}

		public float speed = 1f;

		// The parameters that have been set so far (the stand-in has no controller asset to list them from).
		public AnimatorControllerParameter[] parameters
		{
			get { return parameterList.ToArray(); }
		}

		// Animator.StringToHash: a stable number for the name.
		public static int StringToHash(string name)
		{
			// A stable hash of the name (FNV-1a).
			uint hash = 2166136261u;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				hash = unchecked((hash ^ b) * 16777619u);
			}
			return unchecked((int)hash);
		}

		void Note(string name, int id, AnimatorControllerParameterType type)
		{
			foreach (AnimatorControllerParameter p in parameterList)
			{
				if (p.nameHash == id)
				{
					return;
				}
			}
			AnimatorControllerParameter par = new AnimatorControllerParameter();
			par.name = name;
			par.nameHash = id;
			par.type = type;
			parameterList.Add(par);
		}

		public void SetFloat(string name, float value)
		{
			Note(name, StringToHash(name), AnimatorControllerParameterType.Float);
			floats[StringToHash(name)] = value;
		}

		public float GetFloat(string name)
		{
			return GetFloat(StringToHash(name));
		}

		public float GetFloat(int id)
		{
			float v;
			floats.TryGetValue(id, out v);
			return v;
		}

		public void SetInteger(string name, int value)
		{
			Note(name, StringToHash(name), AnimatorControllerParameterType.Int);
			ints[StringToHash(name)] = value;
		}

		public int GetInteger(string name)
		{
			return GetInteger(StringToHash(name));
		}

		public int GetInteger(int id)
		{
			int v;
			ints.TryGetValue(id, out v);
			return v;
		}

		public void SetBool(string name, bool value)
		{
			Note(name, StringToHash(name), AnimatorControllerParameterType.Bool);
			bools[StringToHash(name)] = value;
		}

		public void SetBool(int id, bool value)
		{
			Note(null, id, AnimatorControllerParameterType.Bool);
			bools[id] = value;
		}

		public bool GetBool(string name)
		{
			return GetBool(StringToHash(name));
		}

		public bool GetBool(int id)
		{
			bool v;
			bools.TryGetValue(id, out v);
			return v;
		}

		public void SetTrigger(string name)
		{
			Note(name, StringToHash(name), AnimatorControllerParameterType.Trigger);
			// The trigger stays set until ResetTrigger, as no transition here consumes it the way
			// Unity's controller does.
			bools[StringToHash(name)] = true;
		}

		public void ResetTrigger(string name)
		{
			bools[StringToHash(name)] = false;
		}

		LayerState Layer(int layerIndex)
		{
			LayerState s;
			if (!layers.TryGetValue(layerIndex, out s))
			{
				s = new LayerState();
				s.weight = layerIndex == 0 ? 1f : 0f;
				layers[layerIndex] = s;
			}
			return s;
		}

		public string GetLayerName(int layerIndex)
		{
			return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex;
		}

		public float GetLayerWeight(int layerIndex)
		{
			return Layer(layerIndex).weight;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			Layer(layerIndex).weight = weight;
		}

		// A name without a layer prefix is taken as a state of that layer ("Base Layer.Name" for layer 0).
		public void Play(string stateName)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			int index = layer < 0 ? 0 : layer;
			LayerState s = Layer(index);
			// The state changes at once, so it is reported in the same frame, whereas Unity
			// switches at the animator's next update.
			s.name = stateName;
			s.fullPath = StringToHash(stateName.Contains(".") ? stateName : GetLayerName(index) + "." + stateName);
			s.shortName = StringToHash(stateName.Substring(stateName.LastIndexOf('.') + 1));
			s.enteredAt = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			LayerState s = Layer(layer < 0 ? 0 : layer);
			s.name = null;
			s.fullPath = stateNameHash;
			s.shortName = stateNameHash;
			s.enteredAt = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTime)
		{
			// There is no blend: the duration is ignored and the state is switched at once, as
			// with Play.
			Play(stateName, layer, normalizedTime);
		}

		public void CrossFade(int stateNameHash, float normalizedTransitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(stateNameHash, layer, normalizedTime);
		}

		// The state last played on the layer; its normalized time runs at one unit per second times speed.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			LayerState s;
			// A layer never played gives an empty info that matches no name, where Unity reports
			// the controller's default state.
			if (layers.TryGetValue(layerIndex, out s))
			{
				info.stateName = s.name;
				info.fullPath = s.fullPath;
				info.shortName = s.shortName;
				info.normalized = Math.Max(0f, (Time.time - s.enteredAt) * speed);
			}
			return info;
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		public bool IsInTransition(int layerIndex)
		{
			// This is always false, as transitions in this stub are instant.
			return false;
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			return new AnimatorClipInfo[0];
		}

		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex)
		{
			return new AnimatorClipInfo[0];
		}
	}
}
