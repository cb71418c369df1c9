/*
 * Palettes are textures whose colors are read at fixed pixels: (5,5) for background, (4,36) for
 * main and (36,58) for special. Init fills per-zone color tables and applies palette 0. The
 * setters copy a texture onto the object, interface and shiny materials, then update the camera
 * background and HUD unless in the viewer. SetPaletteOS turns on alwaysPalette, which makes most
 * setters return early and makes the color getters read from paletteOS. InitLerpPalette binds
 * three palettes to gradientMat, and LerpPalette then blends between them with a signed value.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

// classe qui gere les palettes de couleur
public class PaletteManager : MonoBehaviour
{
	[HideInInspector]
	public int currentPalette;
	[HideInInspector]
	public Color backgroundColor;
	[HideInInspector]
	public Color mainColor;
	public Material objectMat;
	public Material interfaceMat;
	public Material shinyMat;
	public Material gradientMat;
	/// <summary>
	/// Palette indices stored by InitLerpPalette and read by LerpPalette.
	/// </summary>
	private int paletteLerp1,paletteLerp2,paletteLerpBase;
	public List<Texture2D> listPalette;
	public bool debugPalette;
	/// <summary>
	/// When true, most setters do nothing and the getters return paletteOS colors.
	/// </summary>
	public bool alwaysPalette;
	public Dictionary<string, Color> listColorZones;
	public Dictionary<string, Color> listMainColorZones;
	/// <summary>
	/// Assigned only by SetPaletteOS.
	/// </summary>
	private Texture2D paletteOS;

	// Init les palettes
	public void Init()
	{
		// This returns early when alwaysPalette is already true, but the rest of Init still runs.
		ResetLerpPalette();
		listColorZones	= new Dictionary<string, Color>();
		// "None" and "Base" both map to palette 0, and indices 2 and 10 to 14 have no zone.
		// listPalette needs at least 16 entries.
		listColorZones["None"]			= listPalette[0].GetPixel(5,5);
		listColorZones["Base"]			= listPalette[0].GetPixel(5,5);

		listColorZones["Chill"]			= listPalette[1].GetPixel(5,5);
		listColorZones["Kalei"]			= listPalette[3].GetPixel(5,5);
		listColorZones["Secret"]		= listPalette[4].GetPixel(5,5);
		listColorZones["Astrolabe"]		= listPalette[5].GetPixel(5,5);
		listColorZones["Ruin"]			= listPalette[6].GetPixel(5,5);
		listColorZones["Zenith"]		= listPalette[7].GetPixel(5,5);
		listColorZones["Travel"]		= listPalette[8].GetPixel(5,5);
		listColorZones["Spooky"]		= listPalette[9].GetPixel(5,5);
		listColorZones["Seaside"]		= listPalette[15].GetPixel(5,5);

		listMainColorZones	= new Dictionary<string, Color>();
		listMainColorZones["None"]		= listPalette[0].GetPixel(4,36);
		listMainColorZones["Base"]		= listPalette[0].GetPixel(4,36);
		listMainColorZones["Chill"]		= listPalette[1].GetPixel(4,36);
		listMainColorZones["Kalei"]		= listPalette[3].GetPixel(4,36);
		listMainColorZones["Secret"]	= listPalette[4].GetPixel(4,36);
		listMainColorZones["Astrolabe"]	= listPalette[5].GetPixel(4,36);
		listMainColorZones["Ruin"]		= listPalette[6].GetPixel(4,36);
		listMainColorZones["Zenith"]	= listPalette[7].GetPixel(4,36);
		listMainColorZones["Travel"]	= listPalette[8].GetPixel(4,36);
		listMainColorZones["Spooky"]	= listPalette[9].GetPixel(4,36);
		listMainColorZones["Seaside"]	= listPalette[15].GetPixel(4,36);

		currentPalette	= 0;

		// Init applies palette 0 regardless of alwaysPalette and leaves the camera and HUD alone.
		objectMat.mainTexture = listPalette[0];
		interfaceMat.mainTexture = listPalette[0];
		shinyMat.mainTexture = listPalette[0];
		backgroundColor = listPalette[0].GetPixel(5,5);
		mainColor = listPalette[0].GetPixel(4,36);
	}

	// change la palette
	public void SetPalette(int _idPalette)
	{
		// The index is stored before the lock check, so currentPalette follows requests even while
		// the OS palette holds the look.
		currentPalette	= _idPalette;

		if(alwaysPalette)
			return;

		objectMat.mainTexture = listPalette[currentPalette];
		interfaceMat.mainTexture = listPalette[currentPalette];
		shinyMat.mainTexture = listPalette[currentPalette];
		backgroundColor = listPalette[currentPalette].GetPixel(5,5);
		mainColor = listPalette[currentPalette].GetPixel(4,36);

		if(!R.get.inViewer) {
			Camera.main.backgroundColor	= backgroundColor;
			R.get.uiManager.UpdateColorHud();
		}
	}

	// change la palette pour le debug
	public void SetPaletteForTest(Texture2D testPalette)
	{
		if(alwaysPalette)
			return;

		objectMat.mainTexture = testPalette;
		interfaceMat.mainTexture = testPalette;
		shinyMat.mainTexture = testPalette;
		backgroundColor = testPalette.GetPixel(5,5);
		mainColor = testPalette.GetPixel(4,36);

		if(!R.get.inViewer) {
			Camera.main.backgroundColor	= backgroundColor;
			R.get.uiManager.UpdateColorHud();
		}
	}

	// retourne la main zone de la zone
	public Color GetMainColorFromZone(string zone)
	{
		if(alwaysPalette)
			return paletteOS.GetPixel(4,36);

		// An unknown zone name throws KeyNotFoundException.
		return listMainColorZones[zone];
	}

	// retourne la couleur de fond de la palette
	public Color GetBackgroundColorFromPalette(int idPalette)
	{
		if(alwaysPalette)
			return paletteOS.GetPixel(5,5);

		return listPalette[idPalette].GetPixel(5,5);
	}

	// retourne la couleur principale de la palette
	public Color GetMainColorFromPalette(int idPalette)
	{
		if(alwaysPalette)
			return paletteOS.GetPixel(4,36);

		return listPalette[idPalette].GetPixel(4,36);
	}

	// retourne la couleur spéciale de la palette
	public Color GetSpecialColorFromPalette(int idPalette)
	{
		if(alwaysPalette)
			return paletteOS.GetPixel(36,58);

		return listPalette[idPalette].GetPixel(36,58);
	}

	// fait changer la couleur du backgroud
	public void ForceBackgroundColor(Color colorBack)
	{
		// Only backgroundColor changes; the materials and mainColor keep their values.
		if(alwaysPalette)
			return;

		backgroundColor = colorBack;

		if(!R.get.inViewer) {
			Camera.main.backgroundColor	= backgroundColor;
			R.get.uiManager.UpdateColorHud();
		}
	}

	// Init la palette lerp
	public void InitLerpPalette(int paletteBase,int palette1,int palette2, float lerpValue = 0)
	{
		if(alwaysPalette)
			return;

		// The three indices become the shader textures _tex0, _tex1 and _tex2.
		paletteLerpBase		= paletteBase;
		paletteLerp1		= palette1;
		paletteLerp2		= palette2;

		gradientMat.SetTexture("_tex0", listPalette[paletteLerpBase]);
		gradientMat.SetTexture("_tex1", listPalette[paletteLerp1]);
		gradientMat.SetTexture("_tex2", listPalette[paletteLerp2]);
	}

	// Fait un lerp de palette
	public void LerpPalette(float lerpValue)
	{
		if(alwaysPalette)
			return;

		// The sign picks the target: positive blends toward paletteLerp1, negative toward
		// paletteLerp2 by the magnitude. For example, -0.25 moves 25% toward paletteLerp2, and 0
		// leaves both colors as they were.
		if(lerpValue>0) {
			backgroundColor = Color.Lerp( GetBackgroundColorFromPalette(paletteLerpBase), GetBackgroundColorFromPalette(paletteLerp1), lerpValue);
			mainColor		= Color.Lerp( GetMainColorFromPalette(paletteLerpBase), GetMainColorFromPalette(paletteLerp1), lerpValue);
		} else if(lerpValue<0) {
			backgroundColor = Color.Lerp( GetBackgroundColorFromPalette(paletteLerpBase), GetBackgroundColorFromPalette(paletteLerp2), lerpValue*-1);
			mainColor		= Color.Lerp( GetMainColorFromPalette(paletteLerpBase), GetMainColorFromPalette(paletteLerp2), lerpValue*-1);
		}

		// The shader receives the signed value unchanged.
		gradientMat.SetFloat("_lerpVal", lerpValue);

		if(!R.get.inViewer) {
			Camera.main.backgroundColor	= backgroundColor;
			R.get.uiManager.UpdateColorHud();
		}
	}
	
	// réinitialiser le lerp de palette
	public void ResetLerpPalette()
	{
		if(alwaysPalette)
			return;

		gradientMat.SetFloat("_lerpVal", 0);
	}

	// Debug la palette
	public void SetDebugPalette(Texture2D tex)
	{
		// Ignores alwaysPalette and leaves currentPalette as it was.
		debugPalette = true;
		objectMat.mainTexture = tex;
		interfaceMat.mainTexture = tex;
		shinyMat.mainTexture = tex;
		backgroundColor = tex.GetPixel(5,5);
		mainColor 		= tex.GetPixel(4,36);

		if(!R.get.inViewer) {
			Camera.main.backgroundColor	= backgroundColor;
			R.get.uiManager.UpdateColorHud();
		}
	}

	// Debug la palette
	public void SetPaletteOS(Texture2D tex)
	{
		// No inViewer check here, so the camera and HUD are updated in every case.
		alwaysPalette = true;
		paletteOS = tex;
		objectMat.mainTexture = tex;
		interfaceMat.mainTexture = tex;
		shinyMat.mainTexture = tex;
		backgroundColor = tex.GetPixel(5,5);
		mainColor 		= tex.GetPixel(4,36);
		Camera.main.backgroundColor	= backgroundColor;
		R.get.uiManager.UpdateColorHud();
	}

	// change la palette de l'interface
	public void SetPaletteInterface(int id)
	{
		if(alwaysPalette)
			return;
			
		// Only the interface material changes; the camera, backgroundColor and mainColor stay as
		// they are.
		interfaceMat.mainTexture = listPalette[id];
		R.get.uiManager.UpdateColorHud();
	}

	// arrête la palette OS
	public void StopPaletteOS()
	{
		// Only lifts the lock; the materials keep the OS texture until another setter runs.
		alwaysPalette = false;
	}

	// change la palette en douceur
	public void FadeBackgroundTo(Color color)
	{
		if(alwaysPalette)
			return;

		// The camera color tweens over 0.35s, and backgroundColor and the HUD catch up only when
		// ForceBackgroundColor runs on completion.
		Camera.main.DOColor(color,0.35f).SetEase(Ease.InOutSine).OnComplete(()=>ForceBackgroundColor(color));
	}
}
