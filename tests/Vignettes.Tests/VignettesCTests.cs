/*
 * Scenario tests that drive each interactive scene object through Scene.Play, Scene.Visit,
 * simulated clicks, mouse drags and timed Game.Run steps, then assert transforms, renderer flags,
 * sound slots, save data and focus state. A scene is described by a text spec in which each line
 * gives a child path and, after a colon, the components that path carries. Scene.BeforeWake edits
 * prefab assets before they wake, and Set writes private inspector fields through reflection.
 * Helpers build specs (Folk, Tuto3Spec, UrchinSpec, VenuscombSpec) or bring an object into focus
 * (FocusTV, FocusUrchin), and several tests reuse them. The singletons reached through R.get keep
 * their state from one step to the next, so each assertion depends on the order of the clicks and
 * on the game time already run.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class VignettesCTests
{
	/// <summary>
	/// Looks up the n-th sound of the named object. Tests only read isPlaying, playCount or
	/// lastOneShot on it, so the index must match the slot the object itself plays.
	/// </summary>
	static AudioSource S(string name, int n) { return R.get.sound.Get(name, n); }

	/// <summary>A private inspector field ([SerializeField]) set as the scene would.</summary>
	internal static void Set(object o, string field, object value)
	{
		// The field must be an instance field that GetField finds on the object's runtime type. A
		// misspelt or case-mismatched name makes GetField return null, and SetValue then throws a
		// NullReferenceException.
		o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
	}

	/// <summary>A SeasideFolk at path p: legs, 4 heads (then Head and Face), 3 eyes and 4 mouths, as SeasideFolk.Init reads them.</summary>
	static string Folk(string p)
	{
		// Each entry is a suffix joined to p, so Folk("model/folk") yields lines such as
		// "model/folk/Head/H0: MeshRenderer". The first entry has no slash, so p itself carries
		// the SeasideFolk component.
		var parts = new[] { ": SeasideFolk", "/Legs: SkinnedMeshRenderer", "/Head/H0: MeshRenderer", "/Head/H1: MeshRenderer", "/Head/H2: MeshRenderer", "/Head/H3: MeshRenderer",
			"/Head/Head: MeshRenderer", "/Head/Face/E0: MeshRenderer", "/Head/Face/E1: MeshRenderer", "/Head/Face/E2: MeshRenderer",
			"/Head/Face/M0: MeshRenderer", "/Head/Face/M1: MeshRenderer", "/Head/Face/M2: MeshRenderer", "/Head/Face/M3: MeshRenderer" };
		// Entries are joined with newlines, like every other spec here, so the result can be
		// appended to a larger spec after a "\n".
		return string.Join("\n", parts.Select(x => p + x));
	}

	/// <summary>
	/// Holds the left button with fixed mouse axes for the given game time, then zeroes both axes
	/// and releases. Drag(0, 0, 0) runs no time and only releases a button pressed by hand, as the
	/// Roseruin test does.
	/// </summary>
	static void Drag(float x, float y, float seconds)
	{
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", x);
		Input.SetAxis("Mouse Y", y);
		Game.Run(seconds);
		// Both axes are cleared before the button goes up, so the frames that follow see no mouse
		// movement.
		Input.SetAxis("Mouse X", 0f);
		Input.SetAxis("Mouse Y", 0f);
		Input.SetMouseButton(0, false);
	}

	/// <summary>
	/// Two rotations count as equal when they are less than half a degree apart.
	/// </summary>
	static bool Near(Quaternion a, Quaternion b) { return Quaternion.Angle(a, b) < 0.5f; }

	[Fact]
	public void J115_PocketknifeOpensTheNextBladeFreezingTheSwitchAndClosesAgain()
	{
		// A pocketknife with a single blade child whose MeshFilter receives the current blade
		// mesh.
		Scene.Play("Pocketknife: Pocketknife\nblade: MeshFilter MeshRenderer");
		var knife = Scene.Visit<Pocketknife>("Pocketknife");
		// Two blade meshes are assigned after the visit. The first opening shows blades[0], and
		// the third click swaps in blades[1].
		knife.blades = new[] { new Mesh(), new Mesh() };
		var blade = knife.transform.Find("blade");
		Game.Click(knife);
		Game.Run(0.3f);
		Assert.Same(knife.blades[0], blade.GetComponent<MeshFilter>().mesh);
		// Once open, the blade stands at 1 degree of yaw and noSwitch keeps the object from being
		// switched away.
		Assert.True(Near(Quaternion.Euler(0, 1, 0), blade.localRotation));
		Assert.True(R.get.objHolder.noSwitch);
		Assert.True(S("Pocketknife", 3).isPlaying);
		Game.Click(knife);
		Game.Run(0.3f);
		// The second click closes the blade to -180 degrees of yaw and clears noSwitch.
		Assert.True(Near(Quaternion.Euler(0, -180, 0), blade.localRotation));
		Assert.False(R.get.objHolder.noSwitch);
		Assert.True(S("Pocketknife", 4).isPlaying);
		Game.Click(knife);
		// This is checked straight after the click, with no time run, so the next blade mesh must
		// be swapped in immediately.
		Assert.Same(knife.blades[1], blade.GetComponent<MeshFilter>().mesh);
	}

	static Pot PlayPot()
	{
		// The spec gives the pot a lid, an IngredientSpooky child that produces the ingredient,
		// and a pattern renderer whose material the test reads.
		Scene.Play("Pot: Pot\nLid\nPotPart: IngredientSpooky\npattern: MeshRenderer");
		return Scene.Visit<Pot>("Pot");
	}

	[Fact]
	public void J116_PotLiftsItsLidAndGivesALeafIngredient()
	{
		var pot = PlayPot();
		var mat = pot.transform.Find("pattern").GetComponent<MeshRenderer>().sharedMaterial;
		Assert.Contains(mat.GetTexture("_tex"), R.get.paletteManager.listPalette);
		// _progGradient is expected to equal 1 minus the dot product of world forward and link 1's
		// forward, clamped to 0..1. A link facing forward gives 0, one at 90 degrees gives 1, and
		// one facing backward gives 2, which is clamped to 1.
		Assert.Equal(Mathf.Clamp01(1 - Vector3.Dot(Vector3.forward, pot.listLinks[1].transform.forward)), mat.GetFloat("_progGradient"), 4);
		var lid = pot.transform.Find("Lid");
		Game.Click(pot);
		Assert.True(S("Pot", 3).isPlaying);
		// The click freezes switching through objHolder.freezed, and the freeze lasts until the
		// leaf ingredient has been handed over.
		Assert.True(R.get.objHolder.freezed);
		Game.Run(1.1f);
		// The lid is raised to z = 2 at 1.1 s and is back at 0 by 3.0 s in total.
		Assert.Equal(2f, lid.localPosition.z, 2);
		Game.Run(1.9f);
		Assert.Equal(0f, lid.localPosition.z, 3);
		// Single also checks that exactly one ingredient was added. It must be of type "L" and
		// shown on the menu.
		var leaf = R.get.eventManager.listIng.Single();
		Assert.Equal("L", leaf.ingredientType);
		Assert.True(leaf.onMenu);
		Assert.False(R.get.objHolder.freezed);
	}

	/// <summary>The Radiolaria with n bubbles and its particles, private inspector fields.</summary>
	static Radiolaria PlayRadiolaria(int n)
	{
		// Builds n bumper children, each with a sphere collider and a RadiolariaBumper, plus two
		// particle systems and a folk from Folk under the root, so the folk's activeSelf can be
		// checked later.
		Scene.Play("Radiolaria: Radiolaria SphereCollider\n" + string.Join("\n", Enumerable.Range(0, n).Select(i => "bumpers/b" + i + ": MeshRenderer SphereCollider RadiolariaBumper")) + "\npop: ParticleSystem\nfail: ParticleSystem\n" + Folk("SeasideFolk"));
		var radio = Scene.Visit<Radiolaria>("Radiolaria");
		// Both particle fields are private, so they are set by reflection after the visit.
		// GetField matches names case-sensitively, which is why "FailParticles" keeps its capital
		// F.
		Set(radio, "popParticles", radio.transform.Find("pop").GetComponent<ParticleSystem>());
		Set(radio, "FailParticles", radio.transform.Find("fail").GetComponent<ParticleSystem>());
		return radio;
	}

	[Fact]
	public void J117_RadiolariaAllBubblesPoppedGivesTheCockleStepAndTheFolkSwims()
	{
		var radio = PlayRadiolaria(4);
		var bumpers = radio.GetComponentsInChildren<RadiolariaBumper>();
		Game.Click(radio);
		Assert.True(radio.onFocus);
		int shown = 0;
		// Runs at most 60*30 = 1800 frames and stops once cockle step 0 is saved. Each frame,
		// every bumper that is not free, meaning its bubble is showing, is clicked and counted.
		for (int f = 0; f < 60 * 30 && R.get.saveManager.saveCockle[0] == 0; f++)
		{
			Engine.Frame();
			foreach (var b in bumpers.Where(b => !b.isFree)) { shown++; b.SendMessage("OnMouseDown"); }
		}
		// Exactly 25 bubbles must have been shown and popped before the step is saved.
		Assert.Equal(25, shown);
		Assert.Equal(1, R.get.saveManager.saveCockle[0]);
		Assert.True(S("Radiolaria", 6).isPlaying);
		// Within 8 s the focus has ended and the folk has swum away, so it is inactive.
		Game.Run(8f);
		Assert.False(radio.onFocus);
		Assert.False(radio.transform.Find("SeasideFolk").gameObject.activeSelf);
	}

	[Fact]
	public void Radiolaria_ABubbleLeftTooLongFailsAndQuitsTheFocus()
	{
		// enough bubbles that none is shown again before the first one's time runs out
		var radio = PlayRadiolaria(10);
		var bumpers = radio.GetComponentsInChildren<RadiolariaBumper>();
		Game.Click(radio);
		// After 1.7 s exactly one bubble is showing; Single fails if there are none or several.
		Game.Run(1.7f);
		var shown = bumpers.Single(b => !b.isFree);
		Game.Run(5f); // its shake (90 steps of 0.04 s, 3 frames each) ends: fail
		Assert.True(S("Radiolaria", 5).isPlaying);
		Assert.True(radio.transform.Find("fail").GetComponent<ParticleSystem>().isPlaying);
		Game.Run(1f);
		Assert.False(radio.onFocus);
		// On failure every bumper is freed and hidden, and none is shown during the next 3 s, so
		// the cockle step stays unsaved.
		Assert.True(bumpers.All(b => b.isFree && !b.GetComponent<MeshRenderer>().enabled));
		Game.Run(3f); // no more bubbles
		Assert.True(bumpers.All(b => b.isFree));
		Assert.Equal(0, R.get.saveManager.saveCockle[0]);
	}

	[Fact]
	public void Roundcase_AfterTheAdventureItsSocksTipOutBeforeTheFocus()
	{
		Scene.Play();
		R.get.eventManager.ActivateAventureZone("meadow"); // as a shortcut into the adventure leaves it
		// With onAventure set to 2, the test expects the roundcase to tip its socks out before it
		// takes the focus.
		R.get.eventManager.onAventure = 2;
		var rc = Scene.Visit<Roundcase>("Roundcase");
		var socks = rc.GetComponentsInChildren<Sock>();
		// Nine socks, each stored inside with a kinematic body; only link 0 is open.
		Assert.Equal(9, socks.Length);
		Assert.True(socks.All(s => s.isIn && s.rig.isKinematic));
		Assert.True(rc.listLinks[0].okSwitch);
		Assert.False(rc.listLinks[1].okSwitch);
		Game.Click(rc);
		Game.Run(0.5f);
		Assert.True(S("Roundcase", 4).isPlaying);
		// 0.5 s after the click every sock is unparented and driven by physics, yet the focus has
		// not begun.
		Assert.True(socks.All(s => s.transform.parent == null && !s.rig.isKinematic));
		Assert.False(rc.onFocus);
		Game.Run(1.5f);
		// The focus begins between 0.5 s and 2 s after the click.
		Assert.True(rc.onFocus);
	}

	[Fact]
	public void J118_RingClickCyclesItsThreeJewels()
	{
		Scene.Play("Ring: Ring\nring_jewel0: MeshRenderer\nring_jewel1: MeshRenderer\nring_jewel2: MeshRenderer\nsparkles: ParticleSystem");
		var ring = Scene.Visit<Ring>("Ring");
		var jewels = Enumerable.Range(0, 3).Select(i => ring.transform.Find("ring_jewel" + i).GetComponent<MeshRenderer>()).ToArray();
		Game.Click(ring);
		// Each click enables only the next jewel. One click shows jewel 1, and after three clicks
		// the cycle has wrapped round to jewel 0 (1, 2, 0).
		Assert.Equal(new[] { false, true, false }, jewels.Select(j => j.enabled));
		Assert.True(ring.transform.Find("sparkles").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(S("Ring", 3).isPlaying);
		Game.Click(ring);
		Game.Click(ring);
		Assert.Equal(new[] { true, false, false }, jewels.Select(j => j.enabled));
	}

	[Fact]
	public void J119_RoadmapStepsTheCursorByTheCompassAndOpensTheSpookyLinksAtTwoThree()
	{
		// The second spec argument, marked with "+", adds the roadmap content: cursor sprites, the
		// witch's house sprite and a camera. These sit outside the Roadmap and are reached below
		// with GameObject.Find.
		Scene.Play("Roadmap: Roadmap SkinnedMeshRenderer BoxCollider\nroadMapCenter\nroadMapTexture: SkinnedMeshRenderer",
			"+ContentRoadmap/CursorPosition/SpriteCursor1: SpriteRenderer\nContentRoadmap/CursorPosition/SpriteCursor2: SpriteRenderer\nContentRoadmap/WitchHouse: SpriteRenderer\nContentRoadmap/Camera: Camera");
		var map = Scene.Visit<Roadmap>("Roadmap");
		var ev = R.get.eventManager;
		// The meadow zone is activated before any compass move, so the cursor starts at cell
		// (1,1).
		ev.ActivateAventureZone("meadow");
		var cursor = GameObject.Find("ContentRoadmap/CursorPosition").transform;
		ev.ChangeCompassPosition(0); // north: (1,1) -> (1,2), the mountain
		Game.Click(map);
		Assert.True(map.onFocus);
		Game.Run(4f);
		// The asserted positions fit 5 units per cell offset by -7.5. Column 1 gives -2.5 and row
		// 2 gives 2.5; later, column 2 and row 3 give 2.5 and 7.5.
		Assert.True(Vector3.Distance(new Vector3(-2.5f, 2.5f, -0.1f), cursor.localPosition) < 0.01f);
		Assert.Equal("mountain", ev.currentAventureName);
		// Skip(1) leaves out link 0. At the mountain, links 1 and 2 are open.
		Assert.Equal(new[] { true, true, false, false }, map.listLinks.Skip(1).Select(l => l.okSwitch));
		// Quitting the focus takes less than 0.6 s and leaves onAventure at 2.
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(0.6f);
		Assert.False(map.onFocus);
		Assert.Equal(2, ev.onAventure);
		ev.ChangeCompassPosition(1); // north-east: (2,3), the witch's house
		Game.Click(map);
		Game.Run(4f);
		Assert.True(Vector3.Distance(new Vector3(2.5f, 7.5f, -0.1f), cursor.localPosition) < 0.01f);
		// At the witch's house the open pair moves to links 3 and 4.
		Assert.Equal(new[] { false, false, true, true }, map.listLinks.Skip(1).Select(l => l.okSwitch));
	}

	[Fact]
	public void J120_RoseruinSpunTearsOffAPetalAndSetsTheSpinnersTurning()
	{
		Scene.Play("Roseruin: Roseruin\ncenterFlyingPetals/a\ncenterFlyingPetals/b\ncenterFlyingPetals/c\npetals/p0: roseFreePetal\npetals/p1: roseFreePetal");
		var rose = Scene.Visit<Roseruin>("Roseruin");
		var petal = rose.transform.Find("petals/p0");
		var spinner = rose.transform.Find("centerFlyingPetals/a");
		// The button is held by hand rather than through Drag, so the loop can stop on the first
		// frame the petal shrinks; 60*20 = 1200 frames is the cap.
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", 3f);
		Input.SetAxis("Mouse Y", 3f);
		for (int f = 0; f < 60 * 20 && petal.localScale.x == 1f; f++) Engine.Frame();
		// Releases the button and zeroes the axes without running any time.
		Drag(0f, 0f, 0f);
		// The drag has also made the rose the current object.
		Assert.Same(rose, R.get.objHolder.currentObject);
		Assert.True(petal.localScale.x < 1f);
		Assert.False(Near(Quaternion.identity, spinner.localRotation));
		Game.Run(1.5f);
		// 1.5 s later the torn petal is deactivated.
		Assert.False(petal.gameObject.activeSelf);
		// spun past the speed limit, its extra turn is held at the limit, wherever the rose itself stands
		R.get.objHolder.FreezeSwitch();
		// Each frame turns the rose 30 degrees further, 24 steps up to 720 degrees. Since 30 is
		// above 700/60 (about 11.67), deltaAngle is expected to sit at 11.67 to one decimal place.
		for (int f = 1; f <= 24; f++) { rose.transform.rotation = Quaternion.Euler(0, 30 * f, 0); Engine.Frame(); }
		Assert.Equal(700f / 60, rose.deltaAngle, 1);
	}

	[Fact]
	public void J121_RosezenithStemLagsBehindTheTurnAndSettles()
	{
		Scene.Play("Rosezenith: Rosezenith\nrose/roseBaseBone");
		var rose = Scene.Visit<Rosezenith>("Rosezenith");
		var stem = rose.transform.Find("rose/roseBaseBone");
		// A 0.5 s diagonal drag leaves the stem bone more than 1 degree behind its parent. Within
		// 3 more seconds it is back within half a degree.
		Drag(3f, 3f, 0.5f);
		Assert.True(Quaternion.Angle(stem.parent.rotation, stem.rotation) > 1f);
		Game.Run(3f);
		Assert.True(Near(stem.parent.rotation, stem.rotation));
	}

	[Fact]
	public void J122_RoundcaseOpensItsLidInFocusAndThenLaunchesSocks()
	{
		Scene.Play();
		var rc = Scene.Visit<Roundcase>("Roundcase");
		Game.Click(rc);
		Game.Run(0.5f);
		Assert.True(rc.onFocus);
		// After 0.5 s in focus the lid stands at -100 degrees of yaw.
		Assert.True(Near(Quaternion.Euler(0, -100, 0), rc.transform.Find("roundcase/lid").localRotation));
		Assert.True(S("Roundcase", 3).isPlaying);
		// A second click in focus launches a sock at once: the sock found is flagged as launched,
		// is no longer kinematic and has its mesh shown.
		Game.Click(rc);
		var sock = Object.FindObjectOfType<Sock>();
		Assert.True(sock.hasBeenLaunched);
		Assert.False(sock.rig.isKinematic);
		Assert.True(sock.mesh.enabled);
		Assert.True(S("Roundcase", 5).isPlaying);
	}

	[Fact]
	public void J123_SignallightBlinksRedThenTurnsGreen()
	{
		Scene.Play("Signallight: Signallight\nlight1: MeshRenderer\nlight2: MeshRenderer\nlight3: MeshRenderer");
		var sig = Scene.Visit<Signallight>("Signallight");
		var l = Enumerable.Range(1, 3).Select(i => sig.transform.Find("light" + i).GetComponent<MeshRenderer>()).ToArray();
		// Light 1 shows at the start, light 2 by 0.7 s and light 3 by 11.7 s in total.
		Assert.Equal(new[] { true, false, false }, l.Select(m => m.enabled));
		Game.Run(0.7f);
		Assert.Equal(new[] { false, true, false }, l.Select(m => m.enabled));
		Game.Run(11f);
		Assert.Equal(new[] { false, false, true }, l.Select(m => m.enabled));
	}

	[Fact]
	public void J124_SkullTakesBothJewelsThenLaughsAndUnlocksItsSecret()
	{
		Scene.Play("Skull: Skull\nskull_normal: MeshRenderer\nskull_sad: MeshRenderer\nskull_evil: MeshRenderer\nleftEye\nrightEye\njewelLeft/gem: MeshRenderer\njewelRight/gem: MeshRenderer\nmaw");
		var ev = R.get.eventManager;
		// activePotion is set before the visit, and right after the visit the evil face shows
		// instead of the normal one.
		ev.activePotion = 3;
		var skull = Scene.Visit<Skull>("Skull");
		Assert.True(skull.transform.Find("skull_evil").GetComponent<MeshRenderer>().enabled);
		Assert.False(skull.transform.Find("skull_normal").GetComponent<MeshRenderer>().enabled);
		// no jewel yet: the maw opens and shuts the links
		Game.Click(skull);
		Game.Run(0.4f);
		Assert.True(Near(Quaternion.Euler(23, 0, 0), skull.transform.Find("maw").localRotation));
		Assert.False(skull.listLinks[0].okSwitch || skull.listLinks[1].okSwitch);
		Game.Click(skull);
		// A second click opens both links again immediately.
		Assert.True(skull.listLinks[0].okSwitch && skull.listLinks[1].okSwitch);
		Assert.True(S("Skull", 4).isPlaying);
		// the crown's and the microscope's jewels, then the laugh
		ev.hasJewelCrown = true;
		ev.hasJewelMicroscope = true;
		Game.Click(skull);
		Game.Run(2.7f);
		Assert.True(skull.transform.Find("jewelLeft/gem").GetComponent<MeshRenderer>().enabled);
		Assert.False(skull.transform.Find("jewelRight/gem").GetComponent<MeshRenderer>().enabled);
		Game.Click(skull);
		Game.Run(2.7f);
		Assert.True(skull.transform.Find("jewelRight/gem").GetComponent<MeshRenderer>().enabled);
		Assert.True(S("Skull", 5).isPlaying);
		// With both gems placed the secret is still 0. The next click plays the laugh and, within
		// 3 s, sets the secret to 99.
		Assert.Equal(0, R.get.saveManager.listSecrets["Skull"]);
		Game.Click(skull);
		Assert.True(S("Skull", 6).isPlaying);
		Game.Run(3f);
		Assert.Equal(99, R.get.saveManager.listSecrets["Skull"]);
	}
	[Fact]
	public void J126_SphinxAnswersByThePotion()
	{
		Scene.Play("Sphinx: Sphinx\nsphinx_cap/sphinx_arm0: MeshRenderer\nsphinx_cap/sphinx_arm1: MeshRenderer\nsphinx_cap/sphinx_arm2: MeshRenderer\nbatsPoof: ParticleSystem\nsphinx_creatureBody: MeshRenderer\ntoothPart: IngredientSpooky");
		var ev = R.get.eventManager;
		var sph = Scene.Visit<Sphinx>("Sphinx");
		var cap = sph.transform.Find("sphinx_cap");
		var bats = sph.transform.Find("batsPoof").GetComponent<ParticleSystem>();
		var creature = sph.transform.Find("sphinx_creatureBody").GetComponent<MeshRenderer>();
		// With activePotion at -1 the click leaves the cap shut, link 0 open and the bats idle.
		ev.activePotion = -1;
		Game.Click(sph);
		Game.Run(0.3f);
		Assert.True(Near(Quaternion.identity, cap.localRotation) && sph.listLinks[0].okSwitch && !bats.isPlaying);
		ev.activePotion = 0; // bats: the cap opens, then shuts
		Game.Click(sph);
		Game.Run(0.3f);
		Assert.True(Near(Quaternion.Euler(-30, 0, 0), cap.localRotation));
		Assert.False(sph.listLinks[0].okSwitch);
		Assert.True(bats.isPlaying && S("Sphinx", 3).isPlaying);
		// A second click with the same potion shuts the cap, reopens link 0 and stops the bats.
		Game.Click(sph);
		Game.Run(0.3f);
		Assert.True(Near(Quaternion.identity, cap.localRotation));
		Assert.True(sph.listLinks[0].okSwitch);
		Assert.True(!bats.isPlaying && S("Sphinx", 6).isPlaying);
		ev.activePotion = 3; // the creature's arm grabs
		Game.Click(sph);
		// The creature shows and link 0 closes immediately; both are undone within 1 s.
		Assert.True(creature.enabled && S("Sphinx", 4).isPlaying);
		Assert.False(sph.listLinks[0].okSwitch);
		Game.Run(1f);
		Assert.True(!creature.enabled && sph.listLinks[0].okSwitch);
		ev.activePotion = 1; // a tooth for the ingredients
		Game.Click(sph);
		Assert.True(S("Sphinx", 5).isPlaying);
		Game.Run(3.5f);
		// After 3.5 s exactly one ingredient, of type "T", is on the menu.
		var tooth = ev.listIng.Single();
		Assert.Equal("T", tooth.ingredientType);
		Assert.True(tooth.onMenu);
	}

	[Fact]
	public void J127_SpookydollTakesKnivesAndLeavingGivesTheFirstDagger()
	{
		Scene.Play("Spookydoll: Spookydoll\nKnifeCont: Rigidbody BoxCollider KnifeDoll\nKnifeCont/inside\nCenterKnife\ncreepyDoll/joint: Rigidbody");
		var ev = R.get.eventManager;
		var doll = Scene.Visit<Spookydoll>("Spookydoll");
		ev.activePotion = 3;
		ev.hasDagger = false;
		Game.Click(doll);
		// Range(3, 4) covers slots 3 to 6, and the click must play exactly one of them.
		Assert.Equal(1, Enumerable.Range(3, 4).Count(n => S("Spookydoll", n).isPlaying));
		Game.Click(doll);
		Game.Run(0.4f);
		var knives = doll.GetComponentsInChildren<KnifeDoll>();
		Assert.Equal(2, knives.Length);
		// The second click leaves two knives. Only the first is flagged as the first dagger, and
		// both insides are at full scale.
		Assert.Equal(new[] { true, false }, knives.Select(k => k.isFirstDagger));
		Assert.True(knives.All(k => k.inside.localScale == Vector3.one));
		// Leaving through link 0 sets hasDagger and releases both knives: they are unparented, the
		// second is no longer kinematic, and none remains under the doll.
		R.get.objHolder.ChangeObjectFromLink(doll.listLinks[0]);
		Assert.True(ev.hasDagger);
		Assert.True(knives.All(k => k.transform.parent == null));
		Assert.False(knives[1].rig.isKinematic);
		Assert.Empty(doll.GetComponentsInChildren<KnifeDoll>());
	}

	[Fact]
	public void J128_StatueRuinLeavesSwayWithTheTurnAndSettle()
	{
		// the leaves are the children placed away from the centre (set in the prefab)
		Scene.BeforeWake = () => ((GameObject)Resources.Load("StatueRuin")).transform.Find("leaf").localPosition = new Vector3(1f, 2f, 0f);
		Scene.Play("StatueRuin: StatueRuin MeshCollider\nleaf\nstatue\nleafParticles: ParticleSystem");
		var statue = Scene.Visit<StatueRuin>("StatueRuin");
		var leaf = statue.transform.Find("leaf");
		// A horizontal drag sways the leaf by more than 1 degree while the statue child stays put;
		// 3 s later the leaf has settled.
		Drag(3f, 0f, 0.5f);
		Assert.True(Quaternion.Angle(Quaternion.identity, leaf.localRotation) > 1f);
		Assert.True(Near(Quaternion.identity, statue.transform.Find("statue").localRotation));
		Game.Run(3f);
		Assert.True(Near(Quaternion.identity, leaf.localRotation));
	}

	[Fact]
	public void J128_AClickOnTheStatueBurstsTheLeavesWhereItsRayHitsAndPlaysItsSound()
	{
		// the statue's volume: its renderer's bounds (set in the scene); the camera looks at it from 10 units back
		Scene.BeforeWake = () => ((GameObject)Resources.Load("StatueRuin")).GetComponent<MeshRenderer>().bounds = new Bounds { size = new Vector3(2f, 2f, 2f) };
		Scene.Play("StatueRuin: StatueRuin MeshCollider MeshRenderer\nleafParticles: ParticleSystem");
		var statue = Scene.Visit<StatueRuin>("StatueRuin");
		Camera.main.transform.position = new Vector3(0f, 0f, -10f);
		var leaves = statue.GetComponentInChildren<ParticleSystem>();
		Input.mousePosition = new Vector3(10f, 10f, 0f); // a corner: the ray misses the statue
		Game.Click(statue);
		Assert.False(leaves.isPlaying);
		Assert.False(S("StatueRuin", 3).isPlaying);
		// A ray from this position hits the front face of the 2-unit bounds at z = -1, so this
		// click plays the leaf burst and the sound.
		Input.mousePosition = new Vector3(960f, 540f, 0f);
		Game.Click(statue);
		Assert.True(leaves.isPlaying);
		Assert.True(S("StatueRuin", 3).isPlaying);
		Assert.True(leaves.transform.position == new Vector3(0f, 0f, -2f)); // the hit (0, 0, -1), a unit toward the camera
	}

	[Fact]
	public void J129_StreetlightWithTheMothsSecretMakesThemFlyAndCompletesIt()
	{
		Scene.Play("Streetlight: Streetlight\nmothCont/m0: MothMovement ParticleSystem\nmothCont/m1: MothMovement ParticleSystem");
		// The secret is set to 1 before the visit. After the visit the moth is active and moving,
		// and the secret has been raised to 99.
		R.get.saveManager.listSecrets["Moths"] = 1;
		var light = Scene.Visit<Streetlight>("Streetlight");
		var moth = light.transform.Find("mothCont/m0");
		Assert.True(moth.gameObject.activeSelf);
		var before = moth.localPosition;
		Game.Run(0.5f);
		Assert.NotEqual(before, moth.localPosition);
		Assert.Equal(99, R.get.saveManager.listSecrets["Moths"]);
	}

	[Fact]
	public void J130_TitleLettersDropInThenTheNightPaletteAndATapSquashesALetter()
	{
		Scene.Play();
		// Scene.Play() with no spec starts on the title, so the current object is cast to Title
		// without any visit.
		var title = (Title)R.get.objHolder.currentObject;
		var letter = title.transform.Find("letters/A");
		Assert.Equal(1, R.get.paletteManager.currentPalette);
		// On the title only links 2 and 3 are open.
		Assert.Equal(new[] { false, false, true, true }, title.listLinks.Select(l => l.okSwitch));
		Assert.Equal(1f, letter.GetComponent<MeshRenderer>().material.GetFloat("_alpha"));
		Assert.Equal(0f, letter.localPosition.y, 3);
		Game.Click(letter.GetComponent<TapTitle>());
		Assert.True(letter.localScale.x < 1f);
		var s = R.get.sound;
		// The tap plays exactly one of the four locket sounds.
		Assert.Equal(1, new[] { s.openLocket, s.closeLocket, s.zoomLocket, s.quitZoomLocket }.Count(a => a.isPlaying));
		Game.Run(0.5f);
		Assert.Equal(1f, letter.localScale.x, 3);
		var hand = R.get.tutoHelpers.hand;
		// The hint hand starts at zero scale and is fully grown 4.5 s after the tap.
		Assert.Equal(0f, hand.localScale.x);
		Game.Run(4f); // the swipe hint, 4 s after the anim (the tutorial is not seen)
		Assert.Equal(1f, hand.localScale.x, 3);
	}

	[Fact]
	public void J131_ToasterPushesTheHandlesThenLaunchesTheToastsAndAToastTurns()
	{
		// Each bread is a physics body with a renderer, particles and a ToasterToast, and gets
		// three variant children, v0 to v2. The string starts with ": " so that it can follow a
		// bare path name.
		const string bread = ": Rigidbody BoxCollider MeshRenderer ParticleSystem ToasterToast\n";
		Scene.Play("Toaster: Toaster\ntoaster/handles\nbread1" + bread + "bread1/v0\nbread1/v1\nbread1/v2\nbread2" + bread + "bread2/v0\nbread2/v1\nbread2/v2");
		var toaster = Scene.Visit<Toaster>("Toaster");
		// The visit alone is expected to leave seenTuto at 4.
		Assert.Equal(4, R.get.saveManager.seenTuto);
		var handles = toaster.transform.Find("toaster/handles");
		var toast = toaster.transform.Find("bread1");
		Game.Click(toaster);
		Game.Run(0.3f);
		// The first click pushes the handles to x = 2 within 0.3 s. The second click returns them
		// to 0 and launches the toasts.
		Assert.Equal(2f, handles.localPosition.x, 3);
		Assert.True(S("Toaster", 3).isPlaying);
		Game.Click(toaster);
		Game.Run(0.2f);
		Assert.Equal(0f, handles.localPosition.x, 3);
		Assert.True(S("Toaster", 4).isPlaying);
		Assert.Null(toast.parent);
		Assert.False(toast.GetComponent<Rigidbody>().isKinematic);
		Game.Click(toast);
		Assert.False(toast.GetComponent<MeshRenderer>().enabled);
		// Clicking a launched toast hides its mesh, shows exactly one of its three variants and
		// plays its particles.
		Assert.Equal(1, Enumerable.Range(0, 3).Count(i => toast.GetChild(i).gameObject.activeSelf));
		Assert.True(toast.GetComponent<ParticleSystem>().isPlaying);
	}

	/// <summary>
	/// A torchlight with a main renderer, a mobile model shown in focus, a path element and, below
	/// the path, an amphora that takes clicks.
	/// </summary>
	internal const string TorchlightSpec = "Torchlight: Torchlight MeshRenderer BoxCollider\nmobileModel: MeshRenderer\npath/pathelmt: MeshRenderer\npath/pathelmt/destination/amphora: AmphoraClick BoxCollider";

	[Fact]
	public void J132_TorchlightLightsThePathPansItAndTheAmphoraLeadsUnderwater()
	{
		var mats = new[] { new Material(), new Material() };
		// The private pathMats and radiuses fields are set on the prefab before it wakes. The test
		// then expects each material's _radius to equal the matching radius, 2 and 3.
		Scene.BeforeWake = () =>
		{
			var t = ((GameObject)Resources.Load("Torchlight")).GetComponent<Torchlight>();
			Set(t, "pathMats", mats);
			Set(t, "radiuses", new[] { 2f, 3f });
		};
		Scene.Play(TorchlightSpec);
		R.get.eventManager.ActivateAventureZone("meadow");
		var torch = Scene.Visit<Torchlight>("Torchlight");
		var palettes = R.get.paletteManager;
		// With the meadow active, the gradient material blends palettes 8 and 15.
		Assert.Same(palettes.listPalette[8], palettes.gradientMat.GetTexture("_tex0"));
		Assert.Same(palettes.listPalette[15], palettes.gradientMat.GetTexture("_tex1"));
		Game.Click(torch);
		Game.Run(1f);
		Assert.True(torch.onFocus && S("Torchlight", 3).isPlaying);
		// In focus the mobile model replaces the main renderer, and material 0's _alphaLerp
		// reaches 1 within 1 s.
		Assert.True(torch.transform.Find("mobileModel").GetComponent<MeshRenderer>().enabled && !torch.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(new[] { 2f, 3f }, mats.Select(m => m.GetFloat("_radius")));
		Assert.Equal(1f, mats[0].GetFloat("_alphaLerp"), 3);
		var path = torch.transform.Find("path/pathelmt");
		Assert.True(path.GetComponent<MeshRenderer>().enabled);
		Input.mousePosition = new Vector3(Screen.width * 0.9f, Screen.height * 0.5f, 0f); // the spotlight to the right: the path pans left
		Drag(0f, 0f, 1f);
		Assert.True(path.position.x < -0.1f);
		// Clicking the amphora switches the underwater background on. 2 s later palette 15 is
		// current, onAventure is 0 and the Amphora is the current object.
		Game.Click(torch.GetComponentInChildren<AmphoraClick>());
		Assert.True(Object.FindObjectOfType<UnderwaterBackground>().isOn);
		Game.Run(2f);
		Assert.Equal(15, palettes.currentPalette);
		Assert.Equal(0, R.get.eventManager.onAventure);
		Assert.Equal("Amphora", R.get.objHolder.currentObject.name);
	}

	const string TrumpetSpec = "Trumpet: Trumpet Animator BoxCollider\ntrumpet_body/trumpet_piston1: PistonTrumpet BoxCollider\ntrumpet_body/trumpet_piston2: PistonTrumpet BoxCollider\ntrumpet_body/trumpet_piston3: PistonTrumpet BoxCollider\nsnakeSpawner";

	/// <summary>
	/// Clicks the listed pistons one after another with no time between them, then runs 0.4 s once.
	/// Progress through the tune carries over from one call to the next.
	/// </summary>
	static void Pistons(Trumpet trumpet, params int[] ids)
	{
		foreach (var id in ids) Game.Click(trumpet.transform.Find("trumpet_body/trumpet_piston" + id).GetComponent<PistonTrumpet>());
		Game.Run(0.4f);
	}

	[Fact]
	public void J133_TrumpetPlayedOneThreeOneTwoOneLetsTheSnakeOut()
	{
		Scene.Play(TrumpetSpec);
		// The trumpet secret is marked as known before the visit, which the tune needs in order to
		// count.
		R.get.saveManager.listSecrets["Trumpet"] = 1;
		var trumpet = Scene.Visit<Trumpet>("Trumpet");
		Game.Click(trumpet);
		Assert.True(trumpet.onFocus);
		Pistons(trumpet, 1);
		Assert.True(S("Trumpet", 3).isPlaying);
		// A single press plays slot 3 and sets the "poot" animator trigger.
		Assert.Equal("poot", trumpet.anim.lastTrigger);
		Pistons(trumpet, 3, 1, 2, 1);
		// 3, 1, 2, 1 completes the tune 1, 3, 1, 2, 1: both sounds play, onSnake is set and the
		// snake shows. 6.2 s later the focus ends and the secret is 99.
		Assert.True(S("Trumpet", 4).isPlaying && S("Trumpet", 5).isPlaying);
		Assert.True(R.get.eventManager.onSnake);
		Assert.True(R.get.freesnake.snake.gameObject.activeSelf);
		Game.Run(6.2f);
		Assert.False(trumpet.onFocus);
		Assert.Equal(99, R.get.saveManager.listSecrets["Trumpet"]);
	}

	[Fact]
	public void Trumpet_SequenceCountsOnlyInOrderAndOnlyOnceTheSecretIsKnown()
	{
		Scene.Play(TrumpetSpec);
		var trumpet = Scene.Visit<Trumpet>("Trumpet");
		Game.Click(trumpet);
		Pistons(trumpet, 1, 3, 1, 2, 1); // secret not found yet
		Assert.False(R.get.eventManager.onSnake);
		R.get.saveManager.listSecrets["Trumpet"] = 1;
		Pistons(trumpet, 1, 3, 1, 3, 2, 1); // the second 3 breaks the tune
		Assert.False(R.get.eventManager.onSnake);
		Pistons(trumpet, 1, 3, 2, 1, 3, 1, 2); // broken by the 2, then a fresh start
		Assert.False(R.get.eventManager.onSnake);
		// The 1, 3, 1, 2 that ended the previous call plus this 1 make the whole tune, which shows
		// that progress is kept between Pistons calls.
		Pistons(trumpet, 1);
		Assert.True(R.get.eventManager.onSnake);
	}

	[Fact]
	public void J134_Tuto1PlatesBounceAndTheEyeSwipeHintComes()
	{
		Scene.Play(Scene.Tuto1);
		var tuto = Scene.Visit<Tuto1>("Tuto1");
		var plate = tuto.transform.Find("plate1");
		Game.Click(tuto);
		Assert.True(S("Tuto1", 3).isPlaying);
		// The click pushes plate1 back to a negative z, and it is back at 0 by 1.2 s.
		Assert.True(plate.localPosition.z < 0f);
		Game.Run(1.2f);
		Assert.Equal(0f, plate.localPosition.z, 3);
		Game.Run(1.5f); // 3.5 s after arriving
		Assert.True(R.get.tutoHelpers.hand.localScale.x > 0f);
	}

	[Fact]
	public void J135_Tuto2OpensItsDoorsShowsTheEyeAndThenItsLink()
	{
		Scene.Play("Tuto2: Tuto2 BoxCollider\ntuto2_door1\ntuto2_door2\ntuto2_plate1\ntuto2_plate2\ntuto2_button/tuto2_stick\ntuto2_eyeMask: MeshRenderer");
		var tuto = Scene.Visit<Tuto2>("Tuto2");
		// Link 0 stays closed from the click until the doors have opened.
		Assert.False(tuto.listLinks[0].okSwitch);
		Game.Click(tuto);
		Assert.True(tuto.transform.Find("tuto2_eyeMask").GetComponent<MeshRenderer>().enabled);
		// The click shows the eye mask and turns off the root collider. Link 0 opens only once
		// door 1 reaches -105 degrees, within 1.1 s.
		Assert.False(tuto.GetComponent<BoxCollider>().enabled);
		Assert.True(S("Tuto2", 3).isPlaying);
		Assert.False(tuto.listLinks[0].okSwitch);
		Game.Run(1.1f);
		Assert.True(Near(Quaternion.Euler(0, -105, 0), tuto.transform.Find("tuto2_door1").localRotation));
		Assert.True(tuto.listLinks[0].okSwitch);
		// Going to the lamp and back re-enables the collider, and a new click shows the eye mask
		// again.
		Scene.Visit<ObjectBase>("Lamp");
		Scene.Visit<Tuto2>("Tuto2");
		Assert.True(tuto.GetComponent<BoxCollider>().enabled);
		Game.Click(tuto);
		Assert.True(tuto.transform.Find("tuto2_eyeMask").GetComponent<MeshRenderer>().enabled);
	}

	static string Tuto3Spec()
	{
		// Each lock i gets an on/off sphere, a clickable lock child with tuto3_lock, a text label
		// and sparks.
		var locks = Enumerable.Range(0, 4).Select(i => "lock" + i + "/tuto3_onOffSphere: MeshRenderer\nlock" + i + "/lock: SphereCollider tuto3_lock\nlock" + i + "/lock/tuto3_lock/Canvas/Text: TextMeshProUGUI\nlock" + i + "/lock/sparks: ParticleSystem");
		return "Tuto3: Tuto3 SphereCollider\ntuto3_lobe1\ntuto3_lobe2\ntuto3_discL/tuto3_plate1L/tuto3_stickL\ntuto3_discL/tuto3_plate2L\ntuto3_discR/tuto3_plate1R/tuto3_stickR\ntuto3_discR/tuto3_plate2R\ntuto3_eyeHide: MeshRenderer\nbutton: SphereCollider tuto3_button\n" + string.Join("\n", locks);
	}

	[Fact]
	public void J136_Tuto3FourLocksOpenTheLobesAndItsLinks()
	{
		Scene.BeforeWake = () => { // as in the prefab, the locks and the button take clicks only in focus
			// Every SphereCollider in the prefab is disabled except the one on the object that
			// carries Tuto3 itself.
			foreach (var c in ((GameObject)Resources.Load("Tuto3")).GetComponentsInChildren<SphereCollider>()) c.enabled = c.GetComponent<Tuto3>() != null; };
		Scene.Play(Tuto3Spec());
		var tuto = Scene.Visit<Tuto3>("Tuto3");
		var locks = tuto.GetComponentsInChildren<tuto3_lock>();
		var button = tuto.GetComponentInChildren<tuto3_button>();
		Game.Click(tuto);
		Assert.True(tuto.onFocus);
		// Focusing flips the colliders: the locks and the button now take clicks and the root no
		// longer does.
		Assert.True(locks.All(l => l.GetComponent<SphereCollider>().enabled) && button.GetComponent<SphereCollider>().enabled && !tuto.GetComponent<SphereCollider>().enabled);
		locks[0].SendMessage("OnMouseEnter");
		// Hovering a lock switches to the click cursor.
		Assert.Same(R.get.texCursorClick, Cursor.current);
		Input.SetMouseButton(0, true); // the button only turns
		// OnMouseOver with the button held for one frame turns the button, and 0.2 s later it
		// rests at about 20.6 degrees on x and -20.6 on y without unlocking anything.
		button.SendMessage("OnMouseOver");
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Game.Run(0.2f);
		Assert.True(Near(Quaternion.Euler(20.623f, -20.623f, 0f), button.transform.localRotation));
		Game.Click(locks[0]);
		Assert.True(locks[0].unlocked);
		Assert.NotNull(S("Tuto3", 3).lastOneShot);
		// Once a lock is unlocked, its sphere tint has a green value of 213/255.
		Assert.Equal(213 / 255f, locks[0].transform.parent.Find("tuto3_onOffSphere").GetComponent<MeshRenderer>().material.GetColor("_TintColor").g, 3);
		// Unlocking the other three plays slot 5 and uncovers the eye. The links open 2 s later,
		// and by then the left stick is at full scale.
		foreach (var l in locks.Skip(1)) Game.Click(l);
		Assert.True(S("Tuto3", 5).isPlaying);
		Assert.False(tuto.transform.Find("tuto3_eyeHide").GetComponent<MeshRenderer>().enabled);
		Assert.False(tuto.listLinks[0].okSwitch);
		Game.Run(2f);
		Assert.True(tuto.listLinks[0].okSwitch && tuto.listLinks[1].okSwitch);
		Assert.Equal(1f, tuto.transform.Find("tuto3_discL/tuto3_plate1L/tuto3_stickL").localScale.x, 3);
		// left and visited again: it is closed, and the four locks open it once more
		var turned = locks[0].transform.GetChild(0).localRotation;
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(0.5f);
		Scene.Visit<ObjectBase>("Lamp");
		Scene.Visit<Tuto3>("Tuto3");
		// The revisit resets the stick to zero scale.
		Assert.Equal(0f, tuto.transform.Find("tuto3_discL/tuto3_plate1L/tuto3_stickL").localScale.x, 3);
		Assert.True(Near(turned * Quaternion.Euler(0, 180, 0), locks[0].transform.GetChild(0).localRotation));
		Game.Click(tuto);
		foreach (var l in locks) Game.Click(l);
		Game.Run(2f);
		Assert.True(tuto.listLinks[0].okSwitch && tuto.listLinks[1].okSwitch);
	}

	static TV FocusTV()
	{
		// The prefab gets 1x1 idle and render textures before it wakes, so the screen material can
		// be compared with them by reference.
		Scene.BeforeWake = () =>
		{
			var p = ((GameObject)Resources.Load("TV")).GetComponent<TV>();
			p.screenIdleTexture = new Texture2D(1, 1);
			p.screenRenderTexture = new RenderTexture(1, 1, 0, RenderTextureFormat.ARGB32);
		};
		// Four TVbutton children; TVCamera is a separate object that Press finds by name.
		Scene.Play("TV: TV BoxCollider\nTVscreen: MeshRenderer\n" + string.Join("\n", Enumerable.Range(0, 4).Select(i => "ButtonCont/b" + i + ": SphereCollider TVbutton")), "+TVCamera: Camera");
		var tv = Scene.Visit<TV>("TV");
		Game.Click(tv);
		Game.Run(0.5f);
		Assert.True(tv.onFocus);
		// In focus the button colliders are on and the TV's own box collider is off.
		Assert.True(tv.GetComponentsInChildren<TVbutton>().All(b => b.GetComponent<SphereCollider>().enabled) && !tv.GetComponent<BoxCollider>().enabled);
		return tv;
	}

	/// <summary>Presses button i and lets the screen answer: true when the channel came in clear (the TV turned on, the focus left).</summary>
	static bool Press(TV tv, int i)
	{
		var screen = tv.transform.Find("TVscreen").GetComponent<MeshRenderer>().sharedMaterial;
		Game.Click(tv.GetComponentsInChildren<TVbutton>()[i]);
		Game.Run(0.3f);
		// Whatever the channel, after 0.3 s the screen shows the render texture and the TV camera
		// is on.
		Assert.Same(tv.screenRenderTexture, screen.GetTexture("_MainTex"));
		Assert.True(GameObject.Find("TVCamera").GetComponent<Camera>().enabled);
		// Static of 0.8 or more counts as a miss and the focus must remain. Otherwise static must
		// be 0 and the focus must be gone.
		if (screen.GetFloat("_static") >= 0.8f) { Assert.True(tv.onFocus); return false; }
		Assert.Equal(0f, screen.GetFloat("_static"), 3);
		Assert.False(tv.onFocus);
		return true;
	}

	[Fact]
	public void J137_TVFourthPressFindsTheChannelUnlocksItsSecretAndAClickTurnsItOff()
	{
		var tv = FocusTV();
		var screen = tv.transform.Find("TVscreen").GetComponent<MeshRenderer>().sharedMaterial;
		// || stops at the first true result, so this passes only if the presses on buttons 0, 0
		// and 1 all miss.
		Assert.False(Press(tv, 0) || Press(tv, 0) || Press(tv, 1));
		Assert.True(Press(tv, 2));
		Assert.True(S("TV", 3).isPlaying);
		// After 3 s the secret is 99 and the channel is still on screen.
		Game.Run(3f);
		Assert.Equal(99, R.get.saveManager.listSecrets["TV"]);
		Assert.Same(tv.screenRenderTexture, screen.GetTexture("_MainTex"));
		// Clicking the TV then ends the focus, turns the camera off and shows the idle texture
		// with _static at 0.01.
		Game.Click(tv);
		Game.Run(1f);
		Assert.False(tv.onFocus);
		Assert.True(S("TV", 4).isPlaying);
		Assert.False(GameObject.Find("TVCamera").GetComponent<Camera>().enabled);
		Assert.Same(tv.screenIdleTexture, screen.GetTexture("_MainTex"));
		Assert.Equal(0.01f, screen.GetFloat("_static"), 3);
	}

	[Fact]
	public void TV_OnceKnownOnlyTheRandomButtonBringsTheChannelAWrongOneStatic()
	{
		var tv = FocusTV();
		R.get.saveManager.listSecrets["TV"] = 99;
		var screen = tv.transform.Find("TVscreen").GetComponent<MeshRenderer>().sharedMaterial;
		// the button drawn at random when the focus began (no public path to it)
		int good = (int)typeof(TV).GetField("goodButtonID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tv);
		for (int i = 0; i < 4; i++) // a wrong button, even a fourth time, gives static only
		{
			// (good + 1) % 4 always names a different button; for example, good = 3 gives 0.
			Assert.False(Press(tv, (good + 1) % 4));
			Game.Run(3.5f); // the static passes and the screen goes back off
			Assert.False(GameObject.Find("TVCamera").GetComponent<Camera>().enabled);
			Assert.Same(tv.screenIdleTexture, screen.GetTexture("_MainTex"));
		}
		// The drawn button still brings the channel in after four misses.
		Assert.True(Press(tv, good));
		Assert.True(S("TV", 3).isPlaying);
	}

	static string UrchinSpec()
	{
		// Six spike lines of four spikes each, 24 UrchinSpike children in all, plus the folk.
		return "Urchin: Urchin SphereCollider\n" + string.Join("\n", Enumerable.Range(0, 6).SelectMany(i => Enumerable.Range(0, 4).Select(j => "spikes/spikeLine" + i + "/s" + j + ": MeshFilter SphereCollider UrchinSpike"))) + "\n" + Folk("SeasideFolk");
	}

	/// <summary>
	/// The two rows worked on for each closestAngle: angle 0 uses rows 1 and 2, angle 1 rows 5 and
	/// 0, angle 2 rows 3 and 4.
	/// </summary>
	static readonly int[][] UrchinSides = { new[] { 1, 2 }, new[] { 5, 0 }, new[] { 3, 4 } };

	static Urchin FocusUrchin()
	{
		Scene.Play(UrchinSpec());
		var urchin = Scene.Visit<Urchin>("Urchin");
		// Both spike meshes are assigned before the click that starts the focus.
		urchin.meshSpike1 = new Mesh();
		urchin.meshSpike2 = new Mesh();
		Game.Click(urchin);
		Game.Run(0.6f);
		return urchin;
	}

	/// <summary>Each spike of the row once: every spike is flipped by the other three (an odd count).</summary>
	static void FlipRow(Urchin urchin, int row)
	{
		foreach (Transform spike in urchin.transform.Find("spikes/spikeLine" + row))
		{
			Game.Click(spike.GetComponent<UrchinSpike>());
			// 0.9 s per click lets each spike's bump finish, since a click made while bumping is
			// ignored.
			Game.Run(0.9f);
		}
	}

	[Fact]
	public void J138_UrchinAllSpikesFlippedGivesTheCockleStepAndTheFolkSwims()
	{
		var urchin = FocusUrchin();
		Assert.True(urchin.onFocus);
		for (int side = 0; side < 3; side++)
			foreach (var row in UrchinSides[urchin.closestAngle]) FlipRow(urchin, row);
		// CheckIfComplete then reports true and cockle step 1 is saved.
		Assert.True(urchin.CheckIfComplete());
		Assert.Equal(1, R.get.saveManager.saveCockle[1]);
		Game.Run(0.5f);
		Assert.True(S("Urchin", 7).isPlaying);
		Game.Run(8f);
		Assert.False(urchin.onFocus);
		Assert.False(urchin.transform.Find("SeasideFolk").gameObject.activeSelf);
	}

	[Fact]
	public void Urchin_TurnsOnlyOnceTheFacingSideIsDoneAndIgnoresClicksWhileBumping()
	{
		var urchin = FocusUrchin();
		int first = urchin.closestAngle;
		var row = urchin.transform.Find("spikes/spikeLine" + UrchinSides[first][0]);
		Game.Click(row.GetChild(0).GetComponent<UrchinSpike>());
		Game.Click(row.GetChild(1).GetComponent<UrchinSpike>()); // still bumping: ignored
		Game.Run(0.9f);
		// Only the first click counted: spike 0 stayed at 1 and its three neighbours flipped to 2.
		Assert.Equal(new[] { 1, 2, 2, 2 }, row.GetComponentsInChildren<UrchinSpike>().Select(s => s.meshId));
		foreach (var r in UrchinSides[(first + 1) % 3]) FlipRow(urchin, r); // another side: no turn
		Assert.Equal(first, urchin.closestAngle);
		// Finishing the side's second row alone does not turn the urchin either, because its first
		// row is still mixed.
		FlipRow(urchin, UrchinSides[first][1]);
		Assert.Equal(first, urchin.closestAngle);
		Game.Click(row.GetChild(1).GetComponent<UrchinSpike>()); // 1,2,2,2 -> 2,2,1,1: not done
		Game.Run(0.9f);
		Game.Click(row.GetChild(2).GetComponent<UrchinSpike>()); // -> 1,1,1,2
		Game.Run(0.9f);
		Assert.Equal(first, urchin.closestAngle);
		Game.Click(row.GetChild(3).GetComponent<UrchinSpike>()); // -> 2,2,2,2
		Game.Run(0.9f);
		Assert.All(row.GetComponentsInChildren<UrchinSpike>(), s => Assert.Equal(2, s.meshId));
		int next = urchin.closestAngle;
		// next is the side that is neither first nor (first + 1) % 3. For first 0 that is 3 - 0 -
		// 1 = 2; first 1 gives 0 and first 2 gives 1.
		Assert.Equal(3 - first - (first + 1) % 3, next);
		// The urchin now faces that side's focus angle, and no cockle step has been saved yet.
		Assert.True(Near(Quaternion.Euler(urchin.listFocusAngles[next]), urchin.transform.rotation));
		Assert.Equal(0, R.get.saveManager.saveCockle[1]);
	}

	static string VenuscombSpec()
	{
		// Nine ribs, each with a mesh collider and a mesh child, and the folk placed under model.
		return "Venuscomb: Venuscomb SphereCollider\nmodel\n" + Folk("model/folk") + "\n" + string.Join("\n", Enumerable.Range(0, 9).Select(i => "model/ribs/r" + i + ": MeshCollider VenuscombRib\nmodel/ribs/r" + i + "/mesh"));
	}

	static void Ribs(Venuscomb comb, params int[] ids)
	{
		// Clicks ribs by their index in GetComponentsInChildren, all at the same moment with no
		// time run between clicks.
		var ribs = comb.GetComponentsInChildren<VenuscombRib>();
		foreach (var id in ids) Game.Click(ribs[id]);
	}

	[Fact]
	public void J139_VenuscombRepeatedInThreeRoundsGivesTheCockleStep()
	{
		Scene.Play(VenuscombSpec());
		var comb = Scene.Visit<Venuscomb>("Venuscomb");
		Game.Click(comb);
		Assert.True(comb.onFocus);
		Assert.True(comb.transform.Find("model/folk").gameObject.activeSelf);
		Game.Run(1.5f); // the folk sings 2, 7: the ribs take no input
		int sung = S("Venuscomb", 5).playCount;
		Ribs(comb, 2);
		// The click made while the folk was singing left slot 5's play count unchanged.
		Assert.Equal(sung, S("Venuscomb", 5).playCount);
		Game.Run(1.5f);
		// Three rounds are answered, 2,7 then 2,7,4,2 then 2,7,4,2,8,4, each after the folk has
		// sung it.
		Ribs(comb, 2, 7);
		Game.Run(5f);
		Ribs(comb, 2, 7, 4, 2);
		Game.Run(6.5f);
		// Nothing is saved before the last round.
		Assert.Equal(0, R.get.saveManager.saveCockle[3]);
		int played = S("Venuscomb", 11).playCount;
		Ribs(comb, 2, 7, 4, 2, 8, 4);
		// The last rib of the final round plays slot 11 once and saves cockle step 3 immediately.
		Assert.Equal(played + 1, S("Venuscomb", 11).playCount);
		Assert.Equal(1, R.get.saveManager.saveCockle[3]);
		Game.Run(1f);
		Assert.True(S("Venuscomb", 12).isPlaying);
		Game.Run(8f);
		Assert.False(comb.onFocus);
		Assert.False(comb.transform.Find("model/folk").gameObject.activeSelf);
	}

	[Fact]
	public void Venuscomb_EachRoundReplaysALongerTuneAndAWrongRibQuits()
	{
		Scene.Play(VenuscombSpec());
		var comb = Scene.Visit<Venuscomb>("Venuscomb");
		Game.Click(comb);
		// After 3 s the first tune has been sung, and the play counts of slots 5 and 7 are taken
		// as baselines.
		Game.Run(3f);
		int two = S("Venuscomb", 5).playCount, four = S("Venuscomb", 7).playCount;
		Ribs(comb, 2, 7);
		Game.Run(5f);
		Assert.Equal(two + 3, S("Venuscomb", 5).playCount); // the click, then 2,7,4,2 sung
		Assert.Equal(four + 1, S("Venuscomb", 7).playCount);
		Assert.True(comb.onFocus);
		// 2, 7, 2 goes wrong at the third rib, where 4 was expected, and the focus ends within 2.5
		// s with nothing saved.
		Ribs(comb, 2, 7, 2);
		Game.Run(2.5f);
		Assert.False(comb.onFocus);
		Assert.Equal(0, R.get.saveManager.saveCockle[3]);
	}
}
