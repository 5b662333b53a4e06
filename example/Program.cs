// The start: does the engine's part for the game and no more. It builds each scene's objects by build
// index and wires their fields as the editor would, loads scene 0, then runs frames from the commands it
// reads, one a line: press METHOD, key KEY, swipe DX DY, wait SECONDS, show.
using System;
using System.IO;
using System.Linq;
using GlobalInfo;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main() => Run(Console.In);

	public static void Run(TextReader input)
	{
		Engine.scenes[0] = () => new GameObject("splash").AddComponent<SplashBehaviour>();
		Engine.scenes[1] = Menu;
		// The menu loads 2 and Next and Replay load 3: both are the loading scene.
		Engine.scenes[2] = Engine.scenes[3] = () => new GameObject("loading").AddComponent<LoadinBehaviour>();
		Engine.scenes[4] = Mission;
		Engine.quit = false;
		Engine.Load(0);
		Execute(input);
	}

	/// <summary>Runs the commands on the scene that is loaded.</summary>
	public static void Execute(TextReader input)
	{
		string line;
		while (!Engine.quit && (line = input.ReadLine()) != null)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch (words.FirstOrDefault())
			{
				case "press":
					// A tap on a button: the public method on every active behaviour that has it, then a frame.
					foreach (var behaviour in Engine.Live().ToList())
					{
						var method = behaviour.GetType().GetMethod(words[1]);
						if (method != null) Engine.Invoke(method, behaviour, new object[method.GetParameters().Length]);
					}
					Engine.Frame();
					break;
				case "key":
					Input.keysDown.Add(Enum.Parse<KeyCode>(words[1]));
					Engine.Frame();
					break;
				case "swipe":
					TouchController.swipeX = float.Parse(words[1]);
					TouchController.swipeY = float.Parse(words[2]);
					Engine.Frame();
					TouchController.swipeX = TouchController.swipeY = 0;
					break;
				case "wait":
					for (float t = Engine.step; t <= float.Parse(words[1]) + 1e-3f; t += Engine.step) Engine.Frame();
					break;
				case "show":
					Show();
					break;
				case null:
					break;
				default:
					Console.WriteLine("unknown command: " + line);
					break;
			}
		}
	}

	static void Show()
	{
		var active = Engine.objects.Where(o => o.activeInHierarchy).ToList();
		Console.WriteLine("in scene " + Engine.scene + ", time scale " + Time.timeScale);
		Console.WriteLine("active: " + string.Join(", ", active.GroupBy(o => o.name).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key)));
		foreach (var label in active.Select(o => o.GetComponent<UILabel>()).Where(l => l != null)) Console.WriteLine(label.name + ": " + label.text);
		Console.WriteLine(string.Join(" ", typeof(MainGameInfo).GetFields().Select(f => f.Name + "=" + f.GetValue(null))));
	}

	static void Menu()
	{
		var menu = Wire(new GameObject("menu").AddComponent<MainMenuBehaviour>(), 0, "featurePanel", "mainCanvas", "briefObject", "briefSound");
		menu.soundButton.gameObject.AddComponent<Image>();
		var ads = new GameObject("ads");
		ads.AddComponent<UnityAdsShowing>().UnityAds_id = "1234567";
		var banner = ads.AddComponent<OnClickAd>();
		banner.adCategory = AdCategory.Banner;
		banner.adType = AdType.ShowBanner;
		ads.AddComponent<OnClickAd>().adTriggerType = AdTriggerType.OnClick;
	}

	// The mission scene. Every mission starts at the origin, looking along z; its members stand at bearings
	// in degrees from there, to the right positive.
	static void Mission()
	{
		var gm = new GameObject("gameManager").AddComponent<GameManager>();
		gm.mainPlayer = Wire(new GameObject("player").AddComponent<PlayerBehaviour>()).transform;
		Wire(gm, 6, "mainUIPanel", "briefingCam");
		// Mission 0: five pop-up targets, raised in this order.
		for (int i = 0; i < 5; i++)
		{
			var target = Place(Wire(new GameObject("trainingTarget").AddComponent<TargetBehaviour>()), gm.levelMemebers[0], 10 * i - 20, 30);
			target.target.gameObject.AddComponent<BoxCollider>().enabled = false;
			target.arrow.gameObject.SetActive(false);
		}
		// Missions 1 to 5: a row of deer of each type in turn, as many as the kills needed; in missions 3
		// to 5 those past the kills that start the second phase stand in it. Patrols and runners walk to
		// and fro along their bearing.
		int[] kills = { 0, 3, 5, 10, 13, 14 }, firstPhase = { 0, 3, 5, 5, 6, 7 };
		var secondPhases = new[] { gm.level4_SecondPhase, gm.level5_SecondPhase, gm.level6_SecondPhase };
		for (int m = 1; m <= 5; m++)
			for (int i = 0; i < kills[m]; i++)
			{
				var deer = Animal("deer", i < firstPhase[m] ? gm.levelMemebers[m] : secondPhases[m - 3], 5 * i, 50).AddComponent<DeerBehaviour>();
				deer.deerType = (DeerBehaviour.DeerType)(i % 4);
				deer.waypoints = Route(gm.levelMemebers[m], 5 * i, 60, 75);
				Wire(deer);
			}
		// Missions 2 to 5: a wolf, facing the player, that comes for it after the first shot.
		for (int m = 2; m <= 5; m++)
		{
			var wolf = Animal("wolf", gm.levelMemebers[m], -20, 40).AddComponent<WolfBehaviour>();
			wolf.transform.rotation = Quaternion.Euler(new Vector3(0, 160, 0));
			wolf.gameObject.AddComponent<AudioSource>();
			wolf.buttonSound = wolf.gameObject;
			wolf.mainPlayer = gm.mainPlayer;
			wolf.waypoints = Route(gm.levelMemebers[m], -20, 20, 6);
			Wire(wolf);
		}
		// Mission 2: a military vehicle with four wheels, its route and its target.
		var vehicle = Place(new GameObject("vehicle").AddComponent<MilitaryVehicleBehaviour>(), gm.levelMemebers[2], -60, 100);
		vehicle.gameObject.AddComponent<NavMeshAgent>();
		vehicle.gameObject.AddComponent<AudioSource>();
		vehicle.rotSpd = 5;
		vehicle.waypoints = Route(gm.levelMemebers[2], -60, 150, 200);
		vehicle.target = Route(gm.levelMemebers[2], -60, 250)[0];
		Wire(vehicle, 4);
	}

	// An animal: its body's collider and Animator, and a collider tagged "Head" above the body.
	static GameObject Animal(string name, GameObject parent, float bearing, float distance)
	{
		var body = new GameObject(name);
		body.AddComponent<Animator>();
		body.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		var head = new GameObject("head") { tag = "Head" };
		head.AddComponent<BoxCollider>();
		head.transform.parent = body.transform;
		head.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		head.transform.localPosition = new Vector3(0, 3, 0);
		return Place(body.transform, parent, bearing, distance).gameObject;
	}

	static T Place<T>(T thing, GameObject parent, float bearing, float distance) where T : Component
	{
		thing.transform.parent = parent.transform;
		thing.transform.rotation = Quaternion.Euler(new Vector3(0, bearing, 0));
		thing.transform.position = thing.transform.forward * distance;
		return thing;
	}

	static Transform[] Route(GameObject parent, float bearing, params float[] distances) => distances.Select(d => Place(new GameObject("waypoint").transform, parent, bearing, d)).ToArray();

	// Fills each empty public field of b as the editor would: a GameObject or a component on an object
	// named after the field, under b's object (a GameObject hidden unless named in shown), or a clip or
	// sprite; an array gets count of them.
	static T Wire<T>(T b, int count = 1, params string[] shown) where T : MonoBehaviour
	{
		foreach (var field in typeof(T).GetFields().Where(f => f.GetValue(b) == null))
		{
			var type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
			var items = Array.CreateInstance(type, field.FieldType.IsArray ? count : 1);
			for (int i = 0; i < items.Length; i++) items.SetValue(Make(type, field.Name, b.transform, shown.Contains(field.Name)), i);
			field.SetValue(b, field.FieldType.IsArray ? items : items.GetValue(0));
		}
		return b;
	}

	static object Make(Type type, string name, Transform parent, bool shown)
	{
		if (type == typeof(AudioClip) || type == typeof(Sprite))
		{
			var asset = (UnityEngine.Object)Activator.CreateInstance(type);
			asset.name = name;
			return asset;
		}
		if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return null;
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.SetActive(shown || type != typeof(GameObject));
		return type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : go.AddComponent(type);
	}
}
