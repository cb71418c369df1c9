/*
 * Locket scene with a fan whose helix spins every frame whether or not the scene is started; only
 * the wind and petal particles pause on reset and resume on start.
 */
using UnityEngine;

public class SceneFan : SceneLocket
{
	private Transform helix;
	private ParticleSystem petals;
	private ParticleSystem wind;

	public override void Init()
	{
		base.Init();
		helix = this.transform.Find("Scene/Fan/fanHelix");
		petals = this.transform.Find("Scene/Fan/petals").GetComponent<ParticleSystem>();
		wind = this.transform.Find("Scene/Fan/wind").GetComponent<ParticleSystem>();
	}

	public override void ResetScene()
	{
		base.ResetScene();
		wind.Pause();
		petals.Pause();
	}

	public override void StartScene()
	{
		base.StartScene();
		wind.Play();
		petals.Play();
	}

	void Update()
	{
		// 450 degrees per second about local z, in the negative direction.
		helix.Rotate(Vector3.forward, -450 * Time.deltaTime);
	}
}
