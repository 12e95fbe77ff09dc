/*
 * Plays the attached particle system and, overTime seconds before its duration ends, pulls the
 * particles alive at that moment toward a target point. It then runs the callback and destroys the
 * whole GameObject.
 */
using System;
using System.Collections;
using UnityEngine;

public class ParticleAttractionFx : MonoBehaviour
{
    private ParticleSystem particles;

    private void Awake()
    {
        particles = GetComponent<ParticleSystem>();
    }

    public void Play(Vector3 target, float overTime, Action callback)
    {
        StartCoroutine(Moving(target, overTime, callback));
        particles.Play();
    }

    IEnumerator Moving(Vector3 endPosition, float overTime, Action callback)
    {
        // Example: a duration of 2 and an overTime of 0.5 wait 1.5 seconds before the pull starts.
        float waitTime = particles.duration - overTime;

        yield return new WaitForSeconds(waitTime);

        // Only the particles alive at this snapshot are moved, and ones emitted later are left
        // alone.
        ParticleSystem.Particle[] liveParticles = new ParticleSystem.Particle[particles.particleCount];

        particles.GetParticles(liveParticles);

        float startTime = Time.time;
        // Positions are held as Vector2 and the Vector3 target converts to Vector2, so the moved
        // particles end with a z of 0.
        Vector2[] startPositions = new Vector2[liveParticles.Length];

        for (int c = 0; c < liveParticles.Length; c++)
        {
            startPositions[c] = liveParticles[c].position;
        }

        while (Time.time < startTime + overTime)
        {
            for (int c = 0; c < liveParticles.Length; c++)
            {
                liveParticles[c].position = Vector2.Lerp(startPositions[c], endPosition, (Time.time - startTime) / overTime);
            }

            particles.SetParticles(liveParticles, liveParticles.Length);

            yield return null;
        }

        if(callback != null)
        {
            callback();
        }

        Destroy(this.gameObject);
    }
}
