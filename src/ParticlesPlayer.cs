/*
 * Plays particle effects selected by FxType and renders them through a camera on the same
 * GameObject. A static Instance, set in OnEnable, exposes the player to other code. The playing
 * methods enable the camera and raise OnPlay. DisableFx turns the camera off, deactivates every
 * system and raises OnStop. A one-shot play schedules DisableAfterPlay, and each new play, emit or
 * continuous start first cancels any pending coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ParticlesPlayer : MonoBehaviour
{
	/// <summary>
	/// The most recently enabled player wins, and this is never cleared.
	/// </summary>
	public static ParticlesPlayer Instance = null;
	
	public UnityEvent OnPlay;
	
	public UnityEvent OnStop;
	
	[Serializable]
	private class ParticleFX
	{
		[SerializeField] private FxType _type;
		[SerializeField] private ParticleSystem _particles;

		public FxType Type
		{
			get => _type;
			private set => _type = value;
		}

		public UnityEngine.ParticleSystem Particles
		{
			get => _particles;
			private set => _particles = value;
		}
	}
	
	[SerializeField]
	private List<ParticleFX> _particlesFx;

	/// <summary>
	/// If no Camera is on this GameObject, this stays null and the enable and disable calls fail.
	/// </summary>
	private Camera _fxCamera;
	
	protected ParticlesPlayer()
	{
	}


	public void OnEnable()
	{
		Instance = this;
	}

	private void Awake()
	{
		_fxCamera = GetComponent<Camera>();
		// The events must exist before DisableFx below invokes OnStop.
		if (OnStop == null)
			OnStop = new UnityEvent();
		
		if (OnPlay == null)
			OnPlay = new UnityEvent();
		
		StopAll();
		DisableFx();
	}

	public void Update()
	{
		if (Input.GetKeyUp(KeyCode.Q))
		{
			Instance.PlayParticles(FxType.Confetti);
		}
	}

	public void StopAll()
	{
		for (int i = 0; i < _particlesFx.Count; i++)
		{
			StopEmission(_particlesFx[i].Type);
		}
	}

	/// <summary>
	/// This emits a burst immediately without Play. No coroutine is scheduled, so the camera stays
	/// on until something calls DisableFx.
	/// </summary>
	public void EmitParticles(FxType fx, int count = 10)
	{
		 StopAllCoroutines();
		EnableFx();
		ParticleSystem particles = getParticlesByType(fx);
		particles.gameObject.SetActive(true);
		particles.Emit(count);
	}

	public void PlayParticles(FxType fx)
	{
		StopAllCoroutines();
		EnableFx();
		DisableAll();
		_particlesFx.Find(x => x.Type == fx).Particles.gameObject.SetActive(true);
		ParticleSystem particles = getParticlesByType(fx);
		particles.Play();
		var main = particles.main;
		// Only the constant lifetime is used. For example, with 5 seconds the sound plays at 0.5 s
		// and the effect is disabled at 5 s.
		StartCoroutine(DisableAfterPlay(main.startLifetime.constant));
	}

	private void DisableAll()
	{
		foreach (var particleFx in _particlesFx)
		{
			particleFx.Particles.gameObject.SetActive(false);
		}
	}

	public void StartContinuousEmission(FxType fx)
	{
		StopAllCoroutines();
		EnableFx();
		ParticleSystem particles = getParticlesByType(fx);
		var main = particles.main;
		// The loop stays on until StopEmission clears it, and no timer turns the camera off.
		main.loop = true;
		particles.gameObject.SetActive(true);
		particles.Play();
	}
	
	public void StopEmission(FxType fx)
	{
		ParticleSystem particles = getParticlesByType(fx);
		var main = particles.main;
		main.loop = false;
		particles.Stop();
	}

	private ParticleSystem getParticlesByType(FxType fx)
	{
		// Find returns null for an unlisted type, so callers then throw when they read Particles.
		return _particlesFx.Find(x => x.Type == fx).Particles;
	}

	public void DisableFx()
	{
		_fxCamera.enabled = false;
		DisableAll();
		OnStop.Invoke();
	}

	public void EnableFx()
	{
		_fxCamera.enabled = true;
		OnPlay.Invoke();
	}
	
	public IEnumerator DisableAfterPlay(float animTime)
	{
		// The wait is split 10% before the sound and 90% after it.
		yield return new WaitForSeconds(animTime * 0.1f);
		AudioManager.PlaySound(Sounds.Firework);
		yield return new WaitForSeconds(animTime * 0.9f);
		DisableFx();
	}

}
