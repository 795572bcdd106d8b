/*
 * Scales the start size, start speed, start rotation and gravity of all child particle systems by
 * a factor. Scaling is always relative to the values captured the first time it runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleScaler : MonoBehaviour
{
    public float factor = 1.0f;
    private float prevFactor;

    /// <summary>
    /// Original start size, speed, rotation and gravity per system. It is filled only once, so
    /// systems added afterwards are never scaled.
    /// </summary>
    private Dictionary<ParticleSystem, float[]> particleDic = new Dictionary<ParticleSystem, float[]>();

    void Start()
    {
        prevFactor = 1.0f;
    }

    void Update()
    {
        // Applies factor only when it changes and is positive, so zero and negative values are
        // ignored. Because prevFactor starts at 1, a factor of 1 does nothing.
        if (prevFactor != factor && factor > 0)
        {
            SetParticleScale(factor);
            prevFactor = factor;
        }
    }

    void CheckParticles()
    {
        ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem particle in particleSystems)
        {
            float[] values = new float[4];
            values[0] = particle.startSize;
            values[1] = particle.startSpeed;
            values[2] = particle.startRotation;
            values[3] = particle.gravityModifier;
            particleDic.Add(particle, values);
        }
    }

    public void SetParticleScale(float scaleFactor)
    {
        factor = scaleFactor;

        if (particleDic.Count == 0)
        {
            CheckParticles();
        }

        foreach (KeyValuePair<ParticleSystem, float[]> valuePair in particleDic)
        {
            // Multiplies the captured originals, not the current values. Scaling by 2 and then by
            // 0.5 therefore gives half the original size, not the original.
            valuePair.Key.startSize = valuePair.Value[0] * scaleFactor;
            valuePair.Key.startSpeed = valuePair.Value[1] * scaleFactor;
            valuePair.Key.startRotation = valuePair.Value[2] * scaleFactor;
            valuePair.Key.gravityModifier = valuePair.Value[3] * scaleFactor;
        }   
    }
}
