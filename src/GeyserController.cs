/*
 * After 1 to 3 seconds, starts a small idle emitter. While the public enabled flag is set, the
 * first collider entering the trigger starts the main eruption, plays sound if prefs allow, and
 * stops idle emission. Every non-kinematic rigidbody inside is then pushed with forceToAdd each
 * physics step. After disableTime seconds the eruption stops and the trigger is turned off.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeyserController : MonoBehaviour 
{
    [SerializeField] Collider collider;
    [SerializeField] ParticleSystem particleSystem;
    [SerializeField] ParticleSystem particleSystemIdle;
    [SerializeField] AudioSource audioSource;

	public bool enabled;
	private float timeStarted;
	public float disableTime = 3.0f;
	private bool emissionStarted;

    private List<Rigidbody> _affectedRBs;
    /// <summary>
    /// The list is created on first access, so the trigger and physics callbacks never see it as
    /// null.
    /// </summary>
    public List<Rigidbody> affectedRBs
    {
        get
        {
            if (_affectedRBs == null)
            {
                _affectedRBs = new List<Rigidbody>();
            }
            return _affectedRBs;
        }

        set
        {
            _affectedRBs = value;
        }
    }

    public Vector3 forceToAdd;

    void Awake () 
    {
        Invoke("EnableEmissionIdle", Random.Range(1f,3f));
    }

    void EnableEmissionIdle () 
    {
        particleSystemIdle.enableEmission = true;
        particleSystemIdle.emissionRate = Random.Range(0.3f, 1.5f);
        particleSystemIdle.startDelay = Random.Range(0.3f, 1.5f);
    }

    void OnTriggerEnter ( Collider other )
    {
		if(enabled)
		{
			// Only the first entry starts the eruption and its timer; later entries only add their
			// rigidbody.
			if(!emissionStarted)
			{
				particleSystem.enableEmission = true;
				timeStarted = Time.time;
				emissionStarted = true;
                particleSystemIdle.Emit( 10 );
                particleSystemIdle.enableEmission = false;

                if ( PrefsManager.instance.GetSound() )
                    audioSource.Play();
			}
            // A collider without a rigidbody has nothing to push, so it is not added.
            if (other.attachedRigidbody != null)
                affectedRBs.Add (other.attachedRigidbody);
		}
    }

    void OnTriggerExit ( Collider other )
    {
		if(enabled)
		{
            // Remove deletes one occurrence, matching one Add per enter.
            affectedRBs.Remove (other.attachedRigidbody);
		}
    }

	void FixedUpdate()
	{
		if (enabled)
		{
            foreach (Rigidbody rb in affectedRBs)
            {
                // Force is applied at the geyser's position rather than the body's center, so it
                // can also spin the body.
                if (!rb.isKinematic)
                    rb.AddForceAtPosition(forceToAdd, transform.position);
            }
		}
	}

	void Update()
	{
		if(enabled)
		{
			if(emissionStarted)
			{
				if(Time.time - timeStarted > disableTime)
				{
					particleSystem.enableEmission = false;
                    // Turning off the trigger ends the geyser. No exit event comes after that, so
                    // the rigidbodies still in the list are let go here.
                    collider.enabled = false;
                    affectedRBs.Clear();
				
				}
			}
		}
	}
}
