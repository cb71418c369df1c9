using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The frames (cadres) menu and the secrets (lockets and cards) menu.
public class FrameSecretTests
{
	const string Pages = "PanelTestCadre/CadreCont/Pages/";

	/// <summary>The cut-down map holds the always-built vignettes and their neighbours: these plain ones give the other zones (Kalei, Astrolabe, Spooky, Seaside) an object each, as the full map does.</summary>
	static readonly string[] OtherZones = { "Mirror: ObjectBase", "Rosezenith: ObjectBase", "Sphinx: ObjectBase", "Radiolaria: ObjectBase" };

	/// <summary>The scene's frame art for these objects of a zone: the object (hidden until seen) and its sprite.</summary>
	static string FrameArt(string zone, params string[] objs)
	{
		return "+" + string.Join("\n", objs.Select(o => "ContentCadre/" + zone + "/FullScene/Objects/" + o + "\nContentCadre/" + zone + "/FullScene/Objects/Sprite" + o));
	}

	/// <summary>The menu sounds and materials that the inspector sets.</summary>
	static void Inspector()
	{
		foreach (var f in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioSource) && f.GetValue(R.get.sound) == null))
		{
			var a = R.get.sound.gameObject.AddComponent<AudioSource>();
			a.clip = new AudioClip();
			f.SetValue(R.get.sound, a);
		}
		foreach (var b in R.get.uiManager.GetComponentsInChildren<ButtonUI>(true))
		{
			b.GetComponent<MeshRenderer>().sharedMaterial = new Material();
			b.Init();
		}
		var cm = R.get.uiManager.cadreManager;
		cm.cutoutMat = new Material();
		foreach (Transform page in cm.GetComponent<ScrollRect>().content)
			page.Find("Cadre/RenderFrame").GetComponent<MeshRenderer>().sharedMaterial = new Material();
	}

	static Transform Art(string zone, string name)
	{
		return GameObject.Find("ContentCadre").transform.Find(zone + "/FullScene/Objects/" + name);
	}

	/// <summary>A player past the tutorial on Paperboat (Travel, page 5) opens the frames menu.</summary>
	static CadreManager OpenFrames(params string[] entries)
	{
		Scene.Play(entries.Concat(OtherZones).Concat(new[] { FrameArt("Travel", "Paperboat") }).ToArray());
		Inspector();
		Art("Travel", "Paperboat").gameObject.SetActive(false);
		R.get.saveManager.TutoProgress(4);
		Scene.Visit<Paperboat>("Paperboat");
		R.get.uiManager.ClickCadre();
		Game.Run(1.5f);
		return R.get.uiManager.cadreManager;
	}

	/// <summary>A drag on the frames as the ScrollRect passes it on: the content follows the finger by dx over the time given.</summary>
	static void Swipe(CadreManager cm, float dx, float seconds)
	{
		var content = cm.GetComponent<ScrollRect>().content;
		var e = new PointerEventData();
		cm.OnBeginDrag(e);
		cm.OnDrag(e);
		int n = Mathf.Max(1, Mathf.RoundToInt(seconds * 60f));
		for (int i = 0; i < n; i++)
		{
			content.anchoredPosition = new Vector2(content.anchoredPosition.x + dx / n, 0f);
			Engine.Frame();
			cm.OnDrag(e);
		}
		cm.OnEndDrag(e);
	}

	static float PageX(int page) { return -(page * 800f - 3200f + 400f); }

	[Fact]
	public void J23_FramesMenuOpensOnTheCurrentZoneAndPopsInTheNewlySeenObject()
	{
		var cm = OpenFrames();
		var ui = R.get.uiManager;
		Assert.True(ui.cadreOpen);
		Assert.Equal(PageX(5), cm.GetComponent<ScrollRect>().content.anchoredPosition.x, 1);
		Assert.True(Art("Travel", "Paperboat").gameObject.activeSelf);
		Assert.Equal(Vector3.one, Art("Travel", "Paperboat").localScale);
		Assert.False(Art("Travel", "SpritePaperboat").gameObject.activeSelf);
		Assert.Equal(R.get.paletteManager.listColorZones["Travel"], cm.background.color);
		var frame = GameObject.Find("Canvas").transform.Find(Pages + "Travel/Cadre/RenderFrame").GetComponent<MeshRenderer>();
		Assert.NotNull(frame.sharedMaterial.mainTexture);
		Assert.Same(frame.sharedMaterial.mainTexture, GameObject.Find("ContentCadre").transform.Find("Travel/Camera").GetComponent<Camera>().targetTexture);
		Assert.True(R.get.sound.loopFrameMenu.isPlaying);
		Assert.Equal(0f, R.get.objHolder.currentObject.currentLoop.volume);
	}

	[Fact]
	public void J24_FastSwipeTurnsToTheNextFrameAndItsZoneColour()
	{
		var cm = OpenFrames();
		Swipe(cm, 300f, 0.1f);
		Game.Run(1f);
		Assert.Equal(PageX(4), cm.GetComponent<ScrollRect>().content.anchoredPosition.x, 1);
		Assert.True(R.get.sound.swipeFrame.isPlaying);
		var astrolabe = R.get.paletteManager.listColorZones["Astrolabe"];
		Assert.Equal(astrolabe, cm.background.color);
		Assert.Equal(astrolabe, cm.cutoutMat.GetColor("_Color"));
	}

	[Fact]
	public void SwipeThresholds_SlowShortSwipeFallsBack_SlowLongSwipeTurnsWithoutTheFastSound()
	{
		var cm = OpenFrames();
		var content = cm.GetComponent<ScrollRect>().content;
		Swipe(cm, 200f, 1f);
		Game.Run(1f);
		Assert.Equal(PageX(5), content.anchoredPosition.x, 1);
		Swipe(cm, -300f, 1f);
		Game.Run(1f);
		Assert.Equal(PageX(6), content.anchoredPosition.x, 1);
		Assert.Equal(0, R.get.sound.swipeFrame.playCount);
		Swipe(cm, 900f, 0.1f);
		Game.Run(1f);
		Assert.Equal(PageX(5), content.anchoredPosition.x, 1);
		Assert.Equal(0, R.get.sound.swipeFrame.playCount);
	}

	[Fact]
	public void J25_ClosingTheFramesMenuSlidesItOutReleasesTheTexturesAndRedrawsTheMap()
	{
		var cm = OpenFrames();
		var obj = R.get.objHolder.currentObject;
		R.get.uiManager.ButtonQuitCadre();
		Game.Run(1.5f);
		Assert.False(R.get.uiManager.cadreOpen);
		Assert.False(R.get.uiManager.cadreOpen2);
		Assert.Equal(-1800f, cm.transform.localPosition.y, 1);
		var frame = GameObject.Find("Canvas").transform.Find(Pages + "Travel/Cadre/RenderFrame").GetComponent<MeshRenderer>();
		Assert.Null(frame.sharedMaterial.mainTexture);
		Assert.Null(R.get.listRenderTex);
		Assert.True(R.get.map.isOn);
		Assert.Equal(obj.baseVolumeLoop, obj.currentLoop.volume, 3);
	}
}
