using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using DG.Tweening;

// classe qui gere les sons
// Scene: each child of "SoundManager" is named as an object (e.g. "Chest") and holds that object's AudioSources
// in order: 1 entry, 2 loop, 3 and up its interactions. The menu sounds below are set in the inspector.
public class SoundManager : MonoBehaviour
{
	public AudioSource tapButton;
	public AudioSource openAnyMenu;
	public AudioSource closeAnyMenu;
	public AudioSource openMap;
	public AudioSource closeMap;
	public AudioSource loopFrameMenu;
	public AudioSource loopSecretMenu;
	public AudioSource loopSnake;
	public AudioSource openLocket;
	public AudioSource closeLocket;
	public AudioSource zoomLocket;
	public AudioSource quitZoomLocket;
	public AudioSource swipeFrame;
	public AudioSource creditsSong;
	public AudioSource focusObject;
	public AudioSource unfocusObject;
	public AudioSource unlockNewSecret;

	public AudioMixerGroup loopGroup;
	public float lengthFade = 1f;

	private Dictionary<string, AudioSource[]> listSources;

	// Init les sons des objets
	public void Init()
	{
		listSources = new Dictionary<string, AudioSource[]>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			listSources[child.name] = child.GetComponents<AudioSource>();
		}
	}

	// retourne le son n de l'objet (1 entry, 2 loop, 3+ interactions), null s'il n'existe pas
	public AudioSource Get(string objName, int index)
	{
		AudioSource[] sources;
		if (!listSources.TryGetValue(objName, out sources) || index < 1 || index > sources.Length)
			return null;
		return sources[index - 1];
	}

	// lance une boucle en fondu
	public void FadeLoopIn(AudioSource source)
	{
		DOTween.Kill(source, true);
		if (!source.isPlaying)
		{
			float volume = source.volume;
			source.volume = 0;
			source.Play();
			source.DOFade(volume, lengthFade).SetEase(Ease.OutSine);
		}
	}

	// arrete une boucle en fondu (son volume est remis pour la prochaine fois)
	public void FadeLoopOut(AudioSource source)
	{
		DOTween.Kill(source, true);
		float volume = source.volume;
		source.DOFade(0, lengthFade).SetEase(Ease.InSine).OnComplete(delegate { source.Stop(); source.volume = volume; });
	}

	// baisse la boucle de l'objet courant sur la map
	public void GoMap()
	{
		ObjectBase obj = R.get.objHolder.currentObject;
		DOTween.Kill("fadeMap");
		if (obj.currentLoop.clip != null)
			obj.currentLoop.DOFade(obj.baseVolumeLoop * 0.5f, lengthFade).SetEase(Ease.InSine).SetId("fadeMap");
	}

	// remet la boucle de l'objet courant en quittant la map
	public void LeaveMap()
	{
		ObjectBase obj = R.get.objHolder.currentObject;
		DOTween.Kill("fadeMap");
		if (obj.currentLoop.clip != null)
			obj.currentLoop.DOFade(obj.baseVolumeLoop, lengthFade).SetEase(Ease.OutSine).SetId("fadeMap");
	}
}
