/*
 * Each test builds a small scene with Game.Root, Game.Build or Scene.Play and attaches one
 * behaviour. It then moves time on with Game.Run or Engine.Frame and asserts on transforms,
 * materials, sounds, animator bools and save values. Tests that build their own objects call
 * Engine.Reset first, and the others start from Scene.Play, so objects left by an earlier test
 * don't leak in. Serialized and MainCamera prepare what the inspector or the scene would give a
 * behaviour, so they have to run before the code that reads those values.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// Small behaviours that only the scene or a prefab attaches (no code creates them).
public class BehaviourTests
{
	/// <summary>A [SerializeField] private field, set as the inspector would.</summary>
	static void Serialized(object c, string field, object value)
	{
		// GetField with NonPublic | Instance only finds a private field declared on the runtime
		// type itself, not one inherited from a base class. A misspelt name makes GetField return
		// null, and SetValue then throws a NullReferenceException.
		c.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, value);
	}

	/// <summary>
	/// Camera.main returns the first enabled, active camera tagged "MainCamera", so the tag is what
	/// makes this camera the one the scripts find.
	/// </summary>
	static Camera MainCamera()
	{
		var cam = Game.Root("Main Camera: Camera").GetComponent<Camera>();
		cam.tag = "MainCamera";
		return cam;
	}

	[Fact]
	public void AutoSpinTurnsAgainstTheCurrentObject()
	{
		Scene.Play();
		var lamp = Scene.Visit<Lamp>("Lamp");
		var spinner = new GameObject("spinner").AddComponent<autoSpin>();
		lamp.transform.localRotation = Quaternion.Euler(0, 90, 0);
		Game.Run(3f);
		// The target undoes the lamp's first link and then the lamp's own turn. The spinner starts
		// at identity, so it has to end more than one degree closer to the target than identity
		// is.
		var target = Quaternion.Inverse(lamp.listLinks[0].transform.localRotation) * Quaternion.Inverse(lamp.transform.localRotation);
		float before = Quaternion.Angle(Quaternion.identity, target);
		Assert.True(Quaternion.Angle(spinner.transform.rotation, target) < before - 1f);
	}

	[Fact]
	public void KaleiCubeSpinKeepsItsLocalTurnWhenItsParentIsTurnedMidTween()
	{
		Engine.Reset();
		var a = Game.Root("A", "cube: KaleiCube").transform;
		var b = Game.Root("B", "cube: KaleiCube").transform;
		a.Find("cube").GetComponent<KaleiCube>().StartKalei();
		b.Find("cube").GetComponent<KaleiCube>().StartKalei();
		Game.Run(1f);
		// Only A's parent is turned, and B is the control. Equal local rotations afterwards show
		// that the tween keeps working on the local rotation while the parent moves.
		a.Rotate(Vector3.up, 90f);
		Game.Run(1f);
		Assert.True(Quaternion.Angle(Quaternion.identity, b.Find("cube").localRotation) > 10f);
		Assert.True(Quaternion.Angle(a.Find("cube").localRotation, b.Find("cube").localRotation) < 0.01f);
	}

	[Fact]
	public void SelfDestructAfterTimeRemovesItsObjectAfterTwoSeconds()
	{
		Engine.Reset();
		var go = new GameObject("sparks");
		go.AddComponent<SelfDestructAfterTime>();
		// Running 1.9 s and then 0.2 s brackets the two-second lifetime. The object still exists
		// at 1.9 s and compares equal to null, as destroyed Unity objects do, by 2.1 s.
		Game.Run(1.9f);
		Assert.True(go != null);
		Game.Run(0.2f);
		Assert.True(go == null);
	}

	[Fact]
	public void TestJSStartAsksTheAppRaterOnce()
	{
		Engine.Reset();
		// The rater is a root object named "KTAppRater". After 0.1 s a count of exactly 1 shows
		// that TestJS asked for the rating page once, not once per frame.
		var rater = Game.Root("KTAppRater: KTAppRater").GetComponent<KTAppRater>();
		Game.Root("test: TestJS");
		Game.Run(0.1f);
		Assert.Equal(1, rater.rateRequests);
	}

	[Fact]
	public void MothFliesAroundItsPlaceFliesAwayAndResets()
	{
		Engine.Reset();
		var moth = Game.Root("mothCont").transform;
		var m = Game.Build(moth, "moth: MothMovement ParticleSystem").Find("moth").GetComponent<MothMovement>();
		// The place is set before Init, and Reset is expected to bring the moth back to exactly
		// this position.
		m.transform.localPosition = new Vector3(1f, 0f, 0f);
		m.Init();
		m.StartFlying();
		Game.Run(2f);
		Assert.NotEqual(new Vector3(1f, 0f, 0f), m.transform.localPosition);
		// While flying around its place the moth moves but stays within 3 units. After flying away
		// for 4 s it must be farther than that.
		Assert.True(Vector3.Distance(new Vector3(1f, 0f, 0f), m.transform.localPosition) < 3f);
		m.flyingAway = true;
		Game.Run(4f);
		Assert.True(Vector3.Distance(new Vector3(1f, 0f, 0f), m.transform.localPosition) > 3f);
		m.Reset();
		Assert.False(m.flyingAway);
		Assert.Equal(new Vector3(1f, 0f, 0f), m.transform.localPosition);
		m.Hide();
		Assert.False(m.GetComponent<ParticleSystem>().enableEmission);
	}

	[Fact]
	public void ComputerTrailerStartsWithEveryDeviceAndTextHidden()
	{
		Engine.Reset();
		var root = Game.Root("Trailer", "phone\nlaptop\ncomputer\ntextMain\ntextItchio");
		// The root is inactive while the component is added and its fields are filled, so the
		// behaviour's wake-up code can't run before Serialized. Reactivating it and running one
		// frame then lets it hide the five children.
		root.SetActive(false);
		var trailer = root.AddComponent<ComputerTrailerHandler>();
		// The three devices are Transform fields and the two texts are GameObject fields, which is
		// why each group is looked up differently.
		foreach (var n in new[] { "phone", "laptop", "computer" }) Serialized(trailer, n, root.transform.Find(n));
		foreach (var n in new[] { "textMain", "textItchio" }) Serialized(trailer, n, root.transform.Find(n).gameObject);
		root.SetActive(true);
		Engine.Frame();
		foreach (Transform t in root.transform) Assert.False(t.gameObject.activeSelf);
	}

	[Fact]
	public void PopTitleDropsTheLettersThenFlipsThroughTheThreePops()
	{
		Engine.Reset();
		var pops = new[] { new GameObject("Pop1").transform, new GameObject("Pop2").transform, new GameObject("Pop3").transform };
		var title = Game.Root("Title", "letters/A: MeshRenderer\nletters/B: MeshRenderer").transform;
		var a = title.Find("letters/A");
		// The pops and the title's letters exist before PopTitle is added, and straight after
		// AddComponent the pops are already hidden and the letters are raised to 1.2 with alpha 0.
		new GameObject("PopTitle").AddComponent<PopTitle>();
		Assert.All(pops, p => Assert.False(p.gameObject.activeSelf));
		Assert.Equal(1.2f, a.localPosition.y);
		Assert.Equal(0f, a.GetComponent<MeshRenderer>().material.GetFloat("_alpha"));
		// Times add up: letters land by 3.6 s. At 5.0 s the title is hidden and Pop3 shows. At 6.3
		// s Pop2 replaces it. At 7.9 s all three show at scale about 1.15, and by 10.1 s they have
		// shrunk to 0.
		Game.Run(3.6f);
		Assert.Equal(0f, a.localPosition.y, 3);
		Assert.Equal(1f, a.GetComponent<MeshRenderer>().material.GetFloat("_alpha"), 3);
		Game.Run(1.4f);
		Assert.False(title.gameObject.activeSelf);
		Assert.True(pops[2].gameObject.activeSelf);
		Game.Run(1.3f);
		Assert.False(pops[2].gameObject.activeSelf);
		Assert.True(pops[1].gameObject.activeSelf);
		Game.Run(1.6f);
		Assert.All(pops, p => Assert.True(p.gameObject.activeSelf));
		Assert.Equal(1.15f, pops[0].localScale.x, 2);
		Game.Run(2.2f);
		Assert.All(pops, p => Assert.Equal(0f, p.localScale.x, 3));
	}

	[Fact]
	public void TestTweenClickLiftsTheLidAndPutsAPotPartInTheBar()
	{
		Scene.Play();
		var pot = Game.Root("Pot: TestTween", "Lid\nPotPart: IngredientSpooky");
		// One frame runs before the click so the pot's components have started when OnMouseUp
		// arrives.
		Engine.Frame();
		pot.transform.SendMessage("OnMouseUp");
		Game.Run(1.5f);
		Assert.True(pot.transform.Find("Lid").localPosition.z > 1f);
		Game.Run(1.5f);
		var em = R.get.eventManager;
		Assert.Single(em.listIng);
		// The bar receives a different object from the pot's own PotPart, parented under
		// "MenuIng", while the lid is back at 0 by 3 s.
		Assert.NotSame(pot.transform.Find("PotPart").gameObject, em.listIng[0].gameObject);
		Assert.Equal("MenuIng", em.listIng[0].transform.parent.name);
		Assert.Equal(0f, pot.transform.Find("Lid").localPosition.z, 3);
	}

	[Fact]
	public void OldInvocationSeesThroughTheMainCameraDropsTheCameraAndSpins()
	{
		Engine.Reset();
		var main = MainCamera();
		main.backgroundColor = new Color(1f, 0f, 0f, 1f);
		var inv = Game.Root("Invocation: Invocation", "rotator/ghostSpin/ghosts/ghost/body\nrotator/Camera: Camera\nrotator/Camera/CameraBack: Camera").GetComponent<Invocation>();
		// Just creating the Invocation turns the main camera's clear flags to Depth and copies its
		// red background onto CameraBack. Disabling it at the end restores Skybox.
		Assert.Equal(CameraClearFlags.Depth, main.clearFlags);
		Assert.Equal(new Color(1f, 0f, 0f, 1f), inv.transform.Find("rotator/Camera/CameraBack").GetComponent<Camera>().backgroundColor);
		var rotator = inv.transform.Find("rotator");
		inv.ShowAnim();
		// ShowAnim starts the camera 10 units up, and within 2.6 s it has come down to 0 while the
		// rotator turns.
		Assert.Equal(10f, inv.cam.transform.localPosition.y);
		var turn = rotator.rotation;
		Game.Run(2.6f);
		Assert.Equal(0f, inv.cam.transform.localPosition.y, 3);
		Assert.NotEqual(turn, rotator.rotation);
		inv.gameObject.SetActive(false);
		Assert.Equal(CameraClearFlags.Skybox, main.clearFlags);
	}

	[Fact]
	public void VirusJewelTurnsAndJumpsAwayFromAClick()
	{
		Engine.Reset();
		var watch = Game.Root("virusWatch", "Camera: Camera\nzoom/jewel: Virus_jewelLP");
		var jewel = watch.transform.Find("zoom/jewel");
		jewel.position = new Vector3(1f, 0f, 5f);
		var turn = jewel.rotation;
		Game.Run(0.5f);
		Assert.NotEqual(turn, jewel.rotation);
		// The click is at the middle of the screen. The jewel moves within 0.05 s and is back
		// within 0.001 of (1, 0, 5) half a second later.
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Game.Run(0.05f);
		Assert.NotEqual(new Vector3(1f, 0f, 5f), jewel.position);
		Game.Run(0.5f);
		Assert.True(Vector3.Distance(new Vector3(1f, 0f, 5f), jewel.position) < 0.001f);
	}

	/// <summary>
	/// Each line is a path under the root, followed by ": " and component names where the object
	/// needs them.
	/// </summary>
	const string BoxBackup = "Box_backup: Box_backup\nroundBox: Animator\nroundBox/roundBox_top/Object/key\nroundBox/roundBox_bottom/jewel0: Rigidbody\nroundBox/roundBox_bottom/jewel1: Rigidbody";

	[Fact]
	public void J73_BoxBackupStaysLockedThenTheKeyOpensItAndTheSecretIsFound()
	{
		Scene.Play(BoxBackup);
		var box = Scene.Visit<Box_backup>("Box_backup");
		var anim = box.transform.Find("roundBox").GetComponent<Animator>();
		var jewels = box.GetComponentsInChildren<Rigidbody>();
		var top = box.transform.Find("roundBox/roundBox_top");
		// The jewels start kinematic so that opening the box can be seen to release them.
		foreach (var j in jewels) j.isKinematic = true;
		Game.Click(box);
		Assert.True(R.get.sound.Get("Box_backup", 3).isPlaying);
		Assert.False(anim.GetBool("open"));
		// Clicking with no secret plays sound 3 and keeps the box shut. Setting the secret to 1
		// changes the click's sound to 4, and after 5 s the next click opens the box, moves the
		// top to -1, marks the secret 99 and blocks switching until it is clicked shut again.
		R.get.saveManager.listSecrets["Box"] = 1;
		Game.Click(box);
		Assert.True(R.get.sound.Get("Box_backup", 4).isPlaying);
		Game.Run(5f);
		Game.Click(box);
		Game.Run(1f);
		Assert.True(anim.GetBool("open"));
		Assert.All(jewels, j => Assert.False(j.isKinematic));
		Assert.Equal(-1f, top.localPosition.x, 3);
		Assert.Equal(99, R.get.saveManager.listSecrets["Box"]);
		Assert.True(R.get.objHolder.noSwitch);
		Game.Click(box);
		Game.Run(1f);
		Assert.False(anim.GetBool("open"));
		Assert.Equal(0f, top.localPosition.x, 3);
		Assert.False(R.get.objHolder.noSwitch);
	}

	[Fact]
	public void J125_SnowballFlakesSwirlOnAfterATurnAndTheGlassFollowsTheTilt()
	{
		Scene.Play("Snowball: Snowball\nsnowball_flakes1\nsnowball_flakes2\nsnowball_flakes3\nsnowball_sphereFront: MeshRenderer");
		var ball = Scene.Visit<Snowball>("Snowball");
		var glass = ball.transform.Find("snowball_sphereFront").GetComponent<MeshRenderer>().sharedMaterial;
		var flakes = ball.transform.Find("snowball_flakes1");
		// A 45 degree tilt is expected to put the glass gradient at 0.5 in the shared material
		// after one frame.
		ball.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
		Engine.Frame();
		Assert.Equal(0.5f, glass.GetFloat("_progGradient"), 2);
		var swirl = flakes.localRotation;
		Game.Run(0.5f);
		Assert.NotEqual(swirl, flakes.localRotation);
	}
}
