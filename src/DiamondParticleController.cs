/*
 * Single particle system that StartParticles moves to a given position and plays. It is stopped in
 * Start so it does not play on load.
 */
using UnityEngine;

public class DiamondParticleController : MonoBehaviour {
    public static DiamondParticleController Instance { get; private set; }
    private ParticleSystem particles;

    void Awake ()
    {
        if (Instance != null && Instance != this)
        {
            Destroy (gameObject);
        }
        else
            Instance = this;
        particles = GetComponent<ParticleSystem> ();
    }

    void Start ()
    {
        StopParticles ();
    }

    public void StopParticles ()
    {
        particles.Stop ();
    }

    public void StartParticles (Vector3 position)
    {
        transform.position = position;
        particles.Play ();
    }
}
