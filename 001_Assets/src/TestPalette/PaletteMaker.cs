/*
 * Debug tool that paints eight colors into a 64x64 palette texture. The texture is a grid of two
 * columns and four rows, each block 32x16 pixels. The result is sent to PaletteManager as a debug
 * or OS palette, or saved as a PNG. CopyCurrentPalette samples one pixel inside each block of the
 * active palette, so editing can start from it. Each action rebuilds the texture from the current
 * colors.
 */
using UnityEngine;
using System;
using System.IO;

// pour faire du debug (tester les palettes de couleur)
public class PaletteMaker : MonoBehaviour
{
	public Color color1;
	public Color color2;
	public Color color3;
	public Color color4;
	public Color color5;
	public Color color6;
	public Color color7;
	public Color color8;
	private Texture2D tex;

	// Init la palette
	public void Init()
	{
		color1			= Color.white;
		color2			= Color.white;
		color3			= Color.white;
		color4			= Color.white;
		color5			= Color.white;
		color6			= Color.white;
		color7			= Color.white;
		color8			= Color.white;
	}

	// créer la palette debug
	public void MakeTextureDebug()
	{
		// A new texture is created on every call.
		tex				= new Texture2D(64,64,TextureFormat.ARGB32,false);

		// Rows 0 to 15: color1 on the left half, color2 on the right. PaletteManager's background
		// sample at (5,5) therefore reads color1, its main color at (4,36) reads color5, and its
		// special color at (36,58) reads color8.
		for(int j=0;j<16;j++) {
			for(int i=0;i<64;i++) {
				if(i<32) {
					tex.SetPixel(i,j,color1);
				} else {
					tex.SetPixel(i,j,color2);
				}
			}
		}

		for(int j=16;j<32;j++) {
			for(int i=0;i<64;i++) {
				if(i<32) {
					tex.SetPixel(i,j,color3);
				} else {
					tex.SetPixel(i,j,color4);
				}
			}
		}

		for(int j=32;j<48;j++) {
			for(int i=0;i<64;i++) {
				if(i<32) {
					tex.SetPixel(i,j,color5);
				} else {
					tex.SetPixel(i,j,color6);
				}
			}
		}
		for(int j=48;j<64;j++) {
			for(int i=0;i<64;i++) {
				if(i<32) {
					tex.SetPixel(i,j,color7);
				} else {
					tex.SetPixel(i,j,color8);
				}
			}
		}

		tex.Apply();
	}

	// changer la palette
	public void ChangePalette()
	{
		MakeTextureDebug();
		R.get.paletteManager.SetDebugPalette(tex);
	}

	// changer la palette OS
	public void SetPaletteOS()
	{
		MakeTextureDebug();
		R.get.paletteManager.SetPaletteOS(tex);
	}

	// reprendre la palette actuelle
	public void CopyCurrentPalette()
	{
		// Each sample sits inside one block. For example, (40,21) is the right column of rows 16
		// to 31, so it maps to color4.
		color1	= R.get.paletteManager.listPalette[R.get.paletteManager.currentPalette].GetPixel(5,5);
		color2	= R.get.paletteManager.listPalette[R.get.paletteManager.currentPalette].GetPixel(40,5);
		color3	= R.get.paletteManager.listPalette[R.get.paletteManager.currentPalette].GetPixel(5,21);
		color4	= R.get.paletteManager.listPalette[R.get.paletteManager.currentPalette].GetPixel(40,21);
		color5	= R.get.paletteManager.listPalette[R.get.paletteManager.currentPalette].GetPixel(5,38);
		color6	= R.get.paletteManager.listPalette[R.get.paletteManager.currentPalette].GetPixel(40,38);
		color7	= R.get.paletteManager.listPalette[R.get.paletteManager.currentPalette].GetPixel(5,54);
		color8	= R.get.paletteManager.listPalette[R.get.paletteManager.currentPalette].GetPixel(40,54);
	}

	//sauvegarde la palette
	public void SavePaletteAsPNG()
	{ 
		MakeTextureDebug();
		byte[] bytes = tex.EncodeToPNG();
		// Writes to an ExportTextures folder beside the Assets folder, with the tick count making
		// each name unique. File.WriteAllBytes throws if that folder does not exist.
		File.WriteAllBytes(Application.dataPath + "/../ExportTextures/palette-" + (DateTime.Now.Ticks) + ".png", bytes);
	}
}
