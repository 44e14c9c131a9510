// Stand-in for the game's two scene files, LoadingScreen and Game: what the engine would read from them, built in
// code. Register() hands the builders to the engine stand-in (EngineLoop.RegisterScene). The Game scene is split by
// area: GameScene.Ui.cs, GameScene.Town.cs, GameScene.Battle.cs. Art is blank placeholder sprites named as the code
// looks them up.
//
// How objects are made: a scene root is created INACTIVE, its tree, components and fields are set while nothing has
// woken, then the roots are activated in order (Awake runs inside activation, as the engine wakes a loaded scene).
// Prefabs live under an inactive holder that is never activated; their copies wake when instantiated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static bool registered;

		/// <summary>Registers the animation data and the builders of the LoadingScreen and Game scenes (once).</summary>
		public static void Register()
		{
			if (!registered)
			{
				registered = true;
				Animator.AddClipEvent("DialogFadeOut", "MaybeHide");
				Animator.AddStateBehaviour<battle.UnitShootStateMachine>("shooting");
				Animator.AddStateBehaviour<battle.UnitDeadStateMachine>("dead");
			}
			EngineLoop.RegisterScene("LoadingScreen", BuildLoadingScreen);
			EngineLoop.RegisterScene("Game", BuildGame);
		}

		// ------------------------------------------------------------------ LoadingScreen

		static void BuildLoadingScreen()
		{
			GameObject root = Root("App");
			var errors = root.AddComponent<scene.ErrorController>();
			errors.networkNotReachable = Inactive(Obj("networkNotReachable", root));
			errors.internalJson = Inactive(Obj("internalJson", root));
			var loading = root.AddComponent<scene.LoadingScreenController>();
			loading.errorController = errors;
			loading.lowMemoryWarning = Inactive(Obj("lowMemoryWarning", root));
			var app = root.AddComponent<drataVio.App>();
			app.loadingScreenController = loading;
			app.errorController = errors;
			root.SetActive(true);
		}

		// ------------------------------------------------------------------ Game

		/// <summary>Holder of the prefabs: never active, so its objects never wake; copies of them do.</summary>
		static GameObject prefabHolder;

		static void BuildGame()
		{
			prefabHolder = Root("Prefabs");
			var roots = new List<GameObject>();
			roots.AddRange(BuildUi());
			roots.AddRange(BuildTown());
			// Scene data is read before any object wakes: fill what the builders left null, then wake the roots.
			foreach (GameObject root in roots.Concat(new[] { prefabHolder })) FillAll(root);
			foreach (GameObject root in roots) root.SetActive(true);
			Debug.Log("Player: Game scene built");
			scene.ui.UiController.InitializedEvent += ReportStart;
		}

		/// <summary>What the Player observes once the UI is initialized, and a second later the town's buildings as shown.</summary>
		static void ReportStart()
		{
			Debug.Log("Player: UI initialized");
			if (town != null) town.StartCoroutine(ReportBuildings());
		}

		static System.Collections.IEnumerator ReportBuildings()
		{
			yield return new WaitForSeconds(1);
			foreach (drataVio.town.BuildingController b in town.buildingList)
				Debug.Log("Player: building " + b.tag + (b.built.activeSelf ? " built" : " ruin") + ", level text '" + b.infoText.text + "'"
					+ (b.upgradingIcon.gameObject.activeSelf ? ", upgrading" : ""));
		}

		// ------------------------------------------------------------------ helpers

		/// <summary>A scene root, inactive until the builder activates it.</summary>
		public static GameObject Root(string name)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		/// <summary>A new active child of parent (a root when parent is null), tagged when tag is given.</summary>
		public static GameObject Obj(string name, GameObject parent, string tag = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			if (tag != null) go.tag = tag;
			return go;
		}

		/// <summary>A new child carrying T.</summary>
		public static T Make<T>(string name, GameObject parent, string tag = null) where T : Component
		{
			return Obj(name, parent, tag).AddComponent<T>();
		}

		/// <summary>A new prefab carrying T, under the prefab holder.</summary>
		public static T Prefab<T>(string name) where T : Component
		{
			return Make<T>(name, prefabHolder);
		}

		public static GameObject Inactive(GameObject go)
		{
			go.SetActive(false);
			return go;
		}

		/// <summary>
		/// Sets the serialized fields of engine types that are still null (GameObject, Transform, Text, Image,
		/// Button, ...) to new children carrying them, as the engine does on wake: for objects whose fields are used
		/// before they have ever been active. Project-typed fields are the builder's business.
		/// </summary>
		public static T Fill<T>(T component) where T : Component
		{
			for (Type t = component.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(component) != null) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					Type ft = f.FieldType;
					if (ft.Assembly != typeof(GameObject).Assembly) continue;
					if (ft == typeof(GameObject)) f.SetValue(component, Obj(f.Name, component.gameObject));
					else if (typeof(Transform).IsAssignableFrom(ft)) f.SetValue(component, Obj(f.Name, component.gameObject).transform);
					else if (ft == typeof(Animator) || ft == typeof(NavMeshAgent) || ft == typeof(Rigidbody) || ft == typeof(Camera))
						f.SetValue(component, component.gameObject.GetComponent(ft));
					else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !notAddable.Contains(ft))
						f.SetValue(component, Obj(f.Name, component.gameObject).AddComponent(ft));
				}
			}
			return component;
		}

		static readonly Type[] notAddable = { typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Renderer), typeof(Collider) };

		/// <summary>Fill for every project component of the object and its children.</summary>
		public static void FillAll(GameObject root)
		{
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
				if (mb.GetType().Assembly != typeof(GameObject).Assembly) Fill(mb);
		}

		/// <summary>A blank placeholder sprite with the name the code looks it up by.</summary>
		public static Sprite Sprite(string name)
		{
			Sprite s = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			s.name = name;
			return s;
		}

		public static Sprite[] Sprites(IEnumerable<string> names)
		{
			return names.Select(Sprite).ToArray();
		}

		/// <summary>Sprites named from..to (int-keyed tables).</summary>
		public static Sprite[] Sprites(int from, int to)
		{
			return Sprites(Enumerable.Range(from, to - from + 1).Select(i => i.ToString()));
		}
	}
}
