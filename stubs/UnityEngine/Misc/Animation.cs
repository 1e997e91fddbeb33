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
		public float defaultFloat;
		public int defaultInt;
		public bool defaultBool;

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
		internal float stateSpeed;

		public int fullPathHash
		{
			get { return fullPath; }
		}

		public int shortNameHash
		{
			get { return shortName; }
		}

		public int nameHash
		{
			get { return fullPath; }
		}

		public float normalizedTime
		{
			get { return normalized; }
		}

		public float length
		{
			get { return 1f; }
		}

		public float speed
		{
			get { return stateSpeed; }
		}

		public float speedMultiplier
		{
			get { return 1f; }
		}

		public int tagHash
		{
			get { return 0; }
		}

		public bool loop
		{
			get { return false; }
		}

		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return stateName != null && (h == fullPath || h == shortName || name == stateName);
		}

		public bool IsTag(string tag)
		{
			return false;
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
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public string functionName = "";
		public float time;
	}

	public class Motion : Object
	{
	}

	public class AnimationClip : Motion
	{
		AnimationEvent[] eventList = new AnimationEvent[0];

		public float length;
		public float frameRate = 60f;
		public bool legacy;

		public AnimationEvent[] events
		{
			get { return (AnimationEvent[])eventList.Clone(); }
			set { eventList = value == null ? new AnimationEvent[0] : (AnimationEvent[])value.Clone(); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			AnimationEvent[] e = new AnimationEvent[eventList.Length + 1];
			eventList.CopyTo(e, 0);
			e[eventList.Length] = evt;
			eventList = e;
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
		{
		}

		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash)
		{
		}
	}

	// Legacy animation component; the game only looks it up.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;

		bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		public bool Play()
		{
			playing = clip != null;
			return playing;
		}

		public bool Play(string animation)
		{
			playing = true;
			return true;
		}

		public void Stop()
		{
			playing = false;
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
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool applyRootMotion;

		// The parameters that have been set so far (the stand-in has no controller asset to list them from).
		public AnimatorControllerParameter[] parameters
		{
			get { return parameterList.ToArray(); }
		}

		public int parameterCount
		{
			get { return parameterList.Count; }
		}

		public int layerCount
		{
			get { return Math.Max(1, layers.Count); }
		}

		public bool isInitialized
		{
			get { return true; }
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

		public void SetFloat(int id, float value)
		{
			Note(null, id, AnimatorControllerParameterType.Float);
			floats[id] = value;
		}

		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			SetFloat(name, value);
		}

		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			SetFloat(id, value);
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

		public void SetInteger(int id, int value)
		{
			Note(null, id, AnimatorControllerParameterType.Int);
			ints[id] = value;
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
			bools[StringToHash(name)] = true;
		}

		public void SetTrigger(int id)
		{
			Note(null, id, AnimatorControllerParameterType.Trigger);
			bools[id] = true;
		}

		public void ResetTrigger(string name)
		{
			bools[StringToHash(name)] = false;
		}

		public void ResetTrigger(int id)
		{
			bools[id] = false;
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

		public void CrossFade(string stateName, float normalizedTransitionDuration)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
		{
			Play(stateName, layer, float.NegativeInfinity);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTime)
		{
			Play(stateName, layer, normalizedTime);
		}

		public void CrossFade(int stateNameHash, float normalizedTransitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(stateNameHash, layer, normalizedTime);
		}

		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1)
		{
			Play(stateName, layer, float.NegativeInfinity);
		}

		// The state last played on the layer; its normalized time runs at one unit per second times speed.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			LayerState s;
			if (layers.TryGetValue(layerIndex, out s))
			{
				info.stateName = s.name;
				info.fullPath = s.fullPath;
				info.shortName = s.shortName;
				info.normalized = Math.Max(0f, (Time.time - s.enteredAt) * speed);
			}
			info.stateSpeed = 1f;
			return info;
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		public bool IsInTransition(int layerIndex)
		{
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

		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			return null;
		}

		public T[] GetBehaviours<T>() where T : StateMachineBehaviour
		{
			return new T[0];
		}

		public void Update(float deltaTime)
		{
		}

		public void Rebind()
		{
			floats.Clear();
			ints.Clear();
			bools.Clear();
			layers.Clear();
		}
	}
}
