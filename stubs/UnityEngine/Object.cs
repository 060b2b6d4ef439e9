// Stand-in for Unity (not the real engine): objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		/// <summary>
		/// Each object keeps its own name here, and a component only copies its object's name when
		/// it is added. In Unity a component's name is its GameObject's name, so renaming either
		/// one renames both.
		/// </summary>
		public string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object o)
		{
			return o is Object && this == (Object)o;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			// Only the short type name is shown here. Unity's Object.ToString gives the full name
			// with its namespace, such as UnityEngine.GameObject.
			return name + " (" + GetType().Name + ")";
		}

		internal Object Clone()
		{
			return (Object)MemberwiseClone();
		}

		// Called by Destroy for objects that are neither a GameObject nor a Component.
		internal virtual void OnDestroyed()
		{
		}

		/// <summary>
		/// The object and its components are torn down at once here, OnDisable and OnDestroy
		/// included. Unity waits until the current frame's update is over before it destroys
		/// anything.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj))
				return;
			if (obj is GameObject)
				((GameObject)obj).DestroyObject();
			else if (obj is Component)
				((Component)obj).DestroyComponent();
			else {
				obj.destroyed = true;
				obj.OnDestroyed();
			}
		}

		// Copies a GameObject with its components and children; references inside the copied
		// hierarchy point at the copies, as in Unity. Other objects are copied member by member.
		public static Object Instantiate(Object original)
		{
			if (original is Component)
				return ((GameObject)Instantiate(((Component)original).gameObject)).GetComponent(original.GetType());
			if (!(original is GameObject)) {
				Object copy = original.Clone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = GameObject.CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Value is Component)
					Serializer.Remap(pair.Value, map);
			}
			clone.SetActive(source.activeSelf);
			return clone;
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Player.AllObjects()) {
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType(c))
						found.Add(c);
				}
			}
			// An array of the type asked for, as Unity gives (scripts cast it: "as T[]").
			Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(typed);
			return typed;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public enum Space
	{
		World,
		Self
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		bool active = true;
		string objectTag = "Untagged";

		// Host setters: the tag and layer a scene gives the object.
		public string tag
		{
			get { return objectTag; }
			// Any string is taken here. Unity throws when the tag is not defined in the project.
			set { objectTag = value; }
		}

		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			Player.objects.Add(this);
			AddComponent(typeof(Transform));
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		internal bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool before = activeInHierarchy;
			active = value;
			if (before != activeInHierarchy)
				Activated(!before);
		}

		// Awake/OnEnable on activation (deferred Awake of inactive objects), OnDisable on deactivation,
		// for this object and its children that are themselves active.
		internal void Activated(bool nowActive)
		{
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null)
					continue;
				if (nowActive) {
					mb.AwakeOnce();
					if (mb.enabled && !mb.destroyed)
						mb.CallMessage("OnEnable", null, false);
				}
				else {
					if (mb.enabled)
						mb.CallMessage("OnDisable", null, false);
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform child in transform.children.ToArray()) {
				if (child.gameObject.active)
					child.gameObject.Activated(nowActive);
			}
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(require.m_Type) == null)
					AddComponent(require.m_Type);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.name = name;
			c.go = this;
			Serializer.FillDefaults(c, 0);
			components.Add(c);
			c.OnAdded();
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy) {
				mb.AwakeOnce();
				if (mb.enabled && !mb.destroyed)
					mb.CallMessage("OnEnable", null, false);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// This is internal here, so scripts can only use the generic form. Unity's
		/// GetComponent(Type) is public.
		/// </summary>
		internal Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public static GameObject FindWithTag(string tag)
		{
			// A tag that no object has gives null here, even when the tag is not defined. Unity
			// throws for an undefined tag.
			return Player.AllObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
		}

		internal void DestroyObject()
		{
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyObject();
			bool wasActive = activeInHierarchy;
			foreach (Component c in components.ToArray())
				c.DestroyComponent(wasActive);
			destroyed = true;
			if (transform.parent != null)
				transform.parent.children.Remove(transform);
			Player.objects.Remove(this);
		}

		internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.active = false;
			clone.tag = source.tag;
			clone.layer = source.layer;
			map[source] = clone;
			map[source.transform] = clone.transform;
			Transform t = clone.transform;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			if (parent != null)
				t.parent = parent;
			foreach (Component c in source.components) {
				if (c is Transform)
					continue;
				// MemberwiseClone copies every field, private and non-serialized ones too, so the
				// copy shares arrays, lists and nested class instances with the original. Unity's
				// Instantiate copies only serialized fields and gives the copy its own arrays and
				// objects.
				Component copy = (Component)c.Clone();
				copy.go = clone;
				copy.destroyed = false;
				if (copy is MonoBehaviour)
					((MonoBehaviour)copy).ClearState();
				clone.components.Add(copy);
				copy.OnCloned(c);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) {
				GameObject childClone = CloneTree(child.gameObject, t, map);
				childClone.active = child.gameObject.active;
			}
			return clone;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go.transform; }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		public GUITexture guiTexture
		{
			get { return GetComponent<GUITexture>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return go.GetComponent<T>();
		}

		internal Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		// The components of this object and its children, active objects only.
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(go, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject obj, List<T> found) where T : Component
		{
			if (!obj.activeInHierarchy)
				return;
			found.AddRange(obj.components.OfType<T>());
			foreach (Transform child in obj.transform.children)
				Collect(child.gameObject, found);
		}

		public void SendMessage(string methodName)
		{
			Send(methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Send(methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Send(methodName, value, true, options);
		}

		void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy) {
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
					received |= mb.CallMessage(methodName, value, hasValue);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Called once the engine has attached a new component to its object, before Awake.
		internal virtual void OnAdded()
		{
		}

		// Called on the copy made by Instantiate, with the component it copies.
		internal virtual void OnCloned(Component original)
		{
		}

		internal void DestroyComponent()
		{
			DestroyComponent(go.activeInHierarchy);
			go.components.Remove(this);
		}

		internal virtual void DestroyComponent(bool wasActive)
		{
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null && wasActive) {
				if (mb.enabled)
					mb.CallMessage("OnDisable", null, false);
				if (mb.awoken)
					mb.CallMessage("OnDestroy", null, false);
			}
			if (mb != null)
				mb.StopAllCoroutines();
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && go != null && go.activeInHierarchy && mb.awoken)
					mb.CallMessage(value ? "OnEnable" : "OnDisable", null, false);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void print(object message)
		{
			Debug.Log(message);
		}

		internal void AwakeOnce()
		{
			if (awoken)
				return;
			awoken = true;
			CallMessage("Awake", null, false);
		}

		internal void ClearState()
		{
			awoken = false;
			started = false;
			coroutines = new List<Coroutine>();
			invokes = new List<KeyValuePair<string, float>>();
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			methods[key] = found;
			return found;
		}

		// Calls a message method found by name; a method with no parameter is called even when a
		// value is given. Exceptions are logged, as Unity does, and the frame goes on.
		internal bool CallMessage(string methodName, object value, bool hasValue)
		{
			MethodInfo method = FindMethod(GetType(), methodName);
			if (method == null || destroyed)
				return false;
			Call(method, value, hasValue);
			return true;
		}

		internal object Call(MethodInfo method, object value, bool hasValue)
		{
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = null;
			if (parameters.Length == 1) {
				if (!hasValue) {
					Debug.LogError("Failed to call function " + method.Name + " of class " + GetType().Name + ": it requires 1 parameter");
					return null;
				}
				args = new object[] { value };
			}
			try {
				object result = method.Invoke(this, args);
				if (result is IEnumerator)
					return StartCoroutine((IEnumerator)result);
				return result;
			}
			catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
			catch (ArgumentException) {
				Debug.LogError("Failed to call function " + method.Name + " of class " + GetType().Name + ": wrong parameter type");
				return null;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// Nothing here checks that the object is active. Unity logs an error and starts no
			// coroutine when the GameObject is inactive.
			Coroutine co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = FindMethod(GetType(), methodName);
			return method == null ? null : Call(method, null, false) as Coroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines)
				co.done = true;
			coroutines.Clear();
		}

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
		}

		public void CancelInvoke()
		{
			invokes.Clear();
		}

		internal void RunDueInvokes()
		{
			foreach (KeyValuePair<string, float> invoke in invokes.ToArray()) {
				if (invoke.Value <= Time.time && invokes.Remove(invoke))
					CallMessage(invoke.Key, null, false);
			}
		}

		internal void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray()) {
				if (!co.done && co.Ready(endOfFrame))
					co.Step();
				if (co.done)
					coroutines.Remove(co);
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
		MonoBehaviour owner;
		IEnumerator routine;
		object waitingFor;
		float resumeTime;
		int yieldFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		// Runs the routine up to its next yield.
		internal void Step()
		{
			bool more;
			try {
				more = routine.MoveNext();
			}
			catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (!more || owner.destroyed) {
				done = true;
				return;
			}
			waitingFor = routine.Current;
			yieldFrame = Time.frameCount;
			if (waitingFor is WaitForSeconds)
				resumeTime = Time.time + ((WaitForSeconds)waitingFor).seconds;
		}

		internal bool Ready(bool endOfFrame)
		{
			if (waitingFor is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || yieldFrame >= Time.frameCount)
				return false;
			if (waitingFor is WaitForSeconds)
				return Time.time >= resumeTime;
			if (waitingFor is WWW)
				return ((WWW)waitingFor).isDone;
			if (waitingFor is AsyncOperation)
				return ((AsyncOperation)waitingFor).isDone;
			if (waitingFor is Coroutine)
				return ((Coroutine)waitingFor).done;
			// WaitForFixedUpdate falls through to here and resumes on the next frame, like any
			// other yielded value. Unity resumes it after the next physics step.
			return true;
		}
	}

	// Unity's serializer: what a field shown in the inspector holds when the scene gives it nothing.
	static class Serializer
	{
		static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
				&& !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		static bool IsSerializableClass(Type t)
		{
			if (t == typeof(GUIContent) || t == typeof(GUIStyle) || t == typeof(RectOffset))
				return true;
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && t.Assembly != typeof(object).Assembly
				&& !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
		}

		internal static void FillDefaults(object target, int depth)
		{
			if (depth > 4)
				return;
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!Serialized(f))
						continue;
					Type ft = f.FieldType;
					object value = f.GetValue(target);
					if (value == null) {
						if (ft == typeof(string))
							value = "";
						else if (ft.IsArray)
							value = Array.CreateInstance(ft.GetElementType(), 0);
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
							value = Activator.CreateInstance(ft);
						else if (IsSerializableClass(ft))
							value = Activator.CreateInstance(ft);
						f.SetValue(target, value);
					}
					if (value != null && IsSerializableClass(ft))
						FillDefaults(value, depth + 1);
				}
			}
		}

		// Points the copied component's references into the copied hierarchy.
		internal static void Remap(object target, Dictionary<Object, Object> map)
		{
			// Only fields that hold an Object directly are remapped, so references inside arrays,
			// lists or nested serializable classes still point into the original hierarchy. Unity
			// remaps those as well.
			for (Type t = target.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					Object value = f.GetValue(target) as Object;
					Object copy;
					if (!ReferenceEquals(value, null) && map.TryGetValue(value, out copy))
						f.SetValue(target, copy);
				}
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type;

		public RequireComponent(Type requiredComponent)
		{
			m_Type = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
