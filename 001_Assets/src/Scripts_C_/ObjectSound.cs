/*
 * Adds numberClip AudioSource components to the object and loads the first numberClip of seven
 * inspector clip and volume pairs into them. Each source is kept both in listAudio and in the
 * matching clip1 to clip7 field. Init is meant to run once, since each call adds a fresh set of
 * components.
 */
using System.Collections.Generic;
using UnityEngine;

// classe du son des objets
public class ObjectSound: MonoBehaviour
{
	public AudioClip audioclip1,audioclip2,audioclip3,audioclip4,audioclip5,audioclip6,audioclip7;
	public AudioSource clip1,clip2,clip3,clip4,clip5,clip6,clip7;
	public float volumeClip1,volumeClip2,volumeClip3,volumeClip4,volumeClip5,volumeClip6,volumeClip7;
	public int numberClip;
	public List<AudioSource> listAudio;

	// init les sons de l'objet
	public void Init()
	{
		listAudio	= new List<AudioSource>();

		// One new AudioSource per requested clip; an earlier call's sources stay on the object and
		// drop out of the rebuilt list.
		for(int i=0; i<numberClip; i++) {
			AudioSource audioTmp	= gameObject.AddComponent<AudioSource>();
			listAudio.Add(audioTmp);
		}

		// Only counts 1 to 7 have a case. With numberClip 3, clip1 to clip3 receive audioclip1 to
		// audioclip3 and their volumes, while clip4 to clip7 keep their inspector values. With 0
		// nothing is created, and above 7 the sources are added but left without clips.
		switch(numberClip) {
			case 1:
				clip1		= listAudio[0];
				clip1.clip	= audioclip1;
				clip1.volume= volumeClip1;
				break;
			case 2:
				clip1		= listAudio[0];
				clip1.clip	= audioclip1;
				clip1.volume= volumeClip1;
				clip2		= listAudio[1];
				clip2.clip 	= audioclip2;
				clip2.volume= volumeClip2;
				break;
			case 3:
				clip1		= listAudio[0];
				clip1.clip	= audioclip1;
				clip1.volume= volumeClip1;
				clip2		= listAudio[1];
				clip2.clip 	= audioclip2;
				clip2.volume= volumeClip2;
				clip3		= listAudio[2];
				clip3.clip 	= audioclip3;
				clip3.volume= volumeClip3;
				break;
			case 4:
				clip1		= listAudio[0];
				clip1.clip	= audioclip1;
				clip1.volume= volumeClip1;
				clip2		= listAudio[1];
				clip2.clip 	= audioclip2;
				clip2.volume= volumeClip2;
				clip3		= listAudio[2];
				clip3.clip 	= audioclip3;
				clip3.volume= volumeClip3;
				clip4		= listAudio[3];
				clip4.clip 	= audioclip4;
				clip4.volume= volumeClip4;
				break;
			case 5:
				clip1		= listAudio[0];
				clip1.clip	= audioclip1;
				clip1.volume= volumeClip1;
				clip2		= listAudio[1];
				clip2.clip 	= audioclip2;
				clip2.volume= volumeClip2;
				clip3		= listAudio[2];
				clip3.clip 	= audioclip3;
				clip3.volume= volumeClip3;
				clip4		= listAudio[3];
				clip4.clip 	= audioclip4;
				clip4.volume= volumeClip4;
				clip5		= listAudio[4];
				clip5.clip 	= audioclip5;
				clip5.volume= volumeClip5;
				break;
			case 6:
				clip1		= listAudio[0];
				clip1.clip	= audioclip1;
				clip1.volume= volumeClip1;
				clip2		= listAudio[1];
				clip2.clip 	= audioclip2;
				clip2.volume= volumeClip2;
				clip3		= listAudio[2];
				clip3.clip 	= audioclip3;
				clip3.volume= volumeClip3;
				clip4		= listAudio[3];
				clip4.clip 	= audioclip4;
				clip4.volume= volumeClip4;
				clip5		= listAudio[4];
				clip5.clip 	= audioclip5;
				clip5.volume= volumeClip5;
				clip6		= listAudio[5];
				clip6.clip 	= audioclip6;
				clip6.volume= volumeClip6;
				break;
			// Seven is the largest set, using every clip and volume pair.
			case 7:
				clip1		= listAudio[0];
				clip1.clip	= audioclip1;
				clip1.volume= volumeClip1;
				clip2		= listAudio[1];
				clip2.clip 	= audioclip2;
				clip2.volume= volumeClip2;
				clip3		= listAudio[2];
				clip3.clip 	= audioclip3;
				clip3.volume= volumeClip3;
				clip4		= listAudio[3];
				clip4.clip 	= audioclip4;
				clip4.volume= volumeClip4;
				clip5		= listAudio[4];
				clip5.clip 	= audioclip5;
				clip5.volume= volumeClip5;
				clip6		= listAudio[5];
				clip6.clip 	= audioclip6;
				clip6.volume= volumeClip6;
				clip7		= listAudio[6];
				clip7.clip 	= audioclip7;
				clip7.volume= volumeClip7;
				break;
		}
		
	}
}
