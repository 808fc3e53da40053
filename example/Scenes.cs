/*
 * Builds the Loader, Game and two level scenes in code, each registered with Player under its
 * name, and fills private serialized fields through reflection. BuildGame makes the camera,
 * managers, UI panels and placeholder audio. BuildLevel makes a monster with a trigger, the given
 * cakes and a hint line. Panel reads a UIManager field back the same way.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The game's scenes, built in code as the scene files would build them. Serialized fields are
/// filled as the scene file fills them; art and sound are blank placeholders.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Each name must match a UIManager GameObject field exactly: BuildGame stores a new panel
	/// under it and Panel reads it back.
	/// </summary>
	private static readonly string[] panels = { "mainMenu", "playMenu", "levelFinish", "failFinish", "levelSelectMenu", "packSelectMenu" };

	public static void Register()
	{
		Player.AddScene("Loader", () => new GameObject("GameLoader").AddComponent<GameLoader>());
		Player.AddScene("Game", BuildGame);
		// Both cakes lie within one unit of the monster's x, inside its trigger's radius of 2.
		Player.AddScene("level0", () => BuildLevel(new Vector3(-1f, 4f, 0f), new Vector3(1f, 8f, 0f)));
		// The cake falls past the monster: a level that fails.
		Player.AddScene("level1", () => BuildLevel(new Vector3(6f, 6f, 0f)));
	}

	/// <summary>
	/// One of UIManager's panels, by its field name; null while no Game scene is open.
	/// </summary>
	public static GameObject Panel(string name)
	{
		// Gives null when no UIManager is loaded. A name UIManager lacks makes Field return null
		// and GetValue throw.
		UIManager ui = Object.FindObjectOfType<UIManager>();
		return ui == null ? null : (GameObject)Field(ui, name).GetValue(ui);
	}

	private static FieldInfo Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}

	/// <summary>
	/// Returns the target it wrote to, so Set(Set(x, "a", 1), "b", 2) fills two fields of x. The
	/// value must fit the field's type, or SetValue throws.
	/// </summary>
	private static T Set<T>(T target, string name, object value)
	{
		Field(target, name).SetValue(target, value);
		return target;
	}

	private static void BuildGame()
	{
		new GameObject("SceneContext").AddComponent<SceneContext>();
		// Tagged MainCamera so that Camera.main finds it, which LineManager uses to turn the
		// pointer into world points.
		GameObject cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
		cameraObject.transform.position = new Vector3(0f, 0f, -10f);
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.orthographicSize = 20f;
		Set(cameraObject.AddComponent<CameraFieldFit>(), "camera", camera);
		GameInstaller installer = new GameObject("GameInstaller").AddComponent<GameInstaller>();
		new GameObject("GameController").AddComponent<GameController>();
		GamePlayManager gamePlay = new GameObject("GamePlayManager").AddComponent<GamePlayManager>();
		LevelLoader levelLoader = new GameObject("LevelLoader").AddComponent<LevelLoader>();
		Set(gamePlay, "lineManager", new GameObject("LineManager").AddComponent<LineManager>());
		UIManager ui = new GameObject("UI").AddComponent<UIManager>();
		Set(Set(installer, "levelLoader", levelLoader), "uiManager", ui);
		foreach (string panel in panels)
		{
			GameObject panelObject = new GameObject(panel);
			// The panel is inactive before components are added, so PackSelectMenu's Awake and
			// OnEnable, and with them Refresh, wait until the panel is first shown and its fields
			// are filled.
			panelObject.SetActive(false);
			Set(ui, panel, panelObject);
		}
		GameObject packSelect = Panel("packSelectMenu");
		PackSelectMenu packs = Set(packSelect.AddComponent<PackSelectMenu>(), "starsText", packSelect.AddComponent<Text>());
		// Refresh pairs buttons and thresholds by index. With 35 stars the first two buttons are
		// interactable and the third is not.
		Set(Set(packs, "packButtons", new[] { packSelect.AddComponent<Button>(), packSelect.AddComponent<Button>(), packSelect.AddComponent<Button>() }), "packStars", new[] { 0, 30, 60 });
		GameObject progress = new GameObject("ProgressUI");
		Set(progress.AddComponent<ProgressUI>(), "bar", progress.AddComponent<Image>());
		GameObject flash = new GameObject("FlashUI");
		Set(flash.AddComponent<FlashUI>(), "image", flash.AddComponent<Image>());
		GameObject sfxObject = new GameObject("SFX");
		SFX sfx = Set(Set(sfxObject.AddComponent<SFX>(), "sound", sfxObject.AddComponent<AudioSource>()), "music", sfxObject.AddComponent<AudioSource>());
		foreach (string clip in new[] { "cakeAte", "cakeGo", "levelCompleted", "gameMusic", "menuMusic", "failMusic" })
		{
			Set(sfx, clip, new AudioClip { name = clip });
		}
		new GameObject("BaiduAdManager").AddComponent<BaiduAdManager>();
	}

	/// <summary>
	/// A monster at (0, -12) with its mouth a unit above, the cakes above it and the hint line.
	/// </summary>
	private static void BuildLevel(params Vector3[] cakes)
	{
		// The root stays at the origin, so local positions are world positions: the monster is at
		// (0, -12) and its mouth at (0, -11).
		Transform root = new GameObject("Level").AddComponent<LevelDefinition>().transform;
		GameObject monster = Child(root, "Monster", new Vector3(0f, -12f, 0f));
		Transform mouth = Child(monster.transform, "Mouth", new Vector3(0f, 1f, 0f)).transform;
		FinishObject finish = Set(monster.AddComponent<FinishObject>(), "anim", monster.AddComponent<Animator>());
		Set(Set(finish, "mouth", mouth), "eatParticles", monster.AddComponent<ParticleSystem>());
		CircleCollider2D trigger = monster.AddComponent<CircleCollider2D>();
		trigger.isTrigger = true;
		trigger.radius = 2f;
		foreach (Vector3 position in cakes)
		{
			GameObject cake = Child(root, "Cake", position);
			cake.tag = "Collect";
			CollectableItem item = cake.AddComponent<CollectableItem>();
			Set(Set(item, "sprites", new[] { new Sprite(), new Sprite() }), "image", cake.AddComponent<SpriteRenderer>());
			Rigidbody2D body = cake.AddComponent<Rigidbody2D>();
			// Gravity starts only with the line.
			body.gravityScale = 0f;
			Set(Set(item, "myBody", body), "myCollider", cake.AddComponent<CircleCollider2D>());
		}
		// ProgressUI.SetHint sums this V's two segments, each sqrt(5² + 2²) ≈ 5.39, giving a hint
		// length of about 10.77.
		GameObject hint = Child(root, "Hint", Vector3.zero);
		hint.tag = "Hint";
		hint.AddComponent<LevelHint>();
		LineRenderer line = hint.AddComponent<LineRenderer>();
		line.positionCount = 3;
		line.SetPosition(0, new Vector3(-5f, 0f, 0f));
		line.SetPosition(1, new Vector3(0f, -2f, 0f));
		line.SetPosition(2, new Vector3(5f, 0f, 0f));
	}

	/// <summary>
	/// SetParent keeps the world position, so localPosition is set afterwards to place the child
	/// relative to its parent.
	/// </summary>
	private static GameObject Child(Transform parent, string name, Vector3 localPosition)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent);
		child.transform.localPosition = localPosition;
		return child;
	}
}
