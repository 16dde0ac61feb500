/*
 * Keeps every live particle spinning about the z axis. Start sizes a buffer to maxParticles and
 * sets the axis on the particles already alive. Each Update then reads the particles, sets the
 * axis, adds deltaTime times RotationSpeed to their rotation and writes them back.
 */
using UnityEngine;

public class PS_SetRotationAxis : MonoBehaviour 
{
    private ParticleSystem.Particle[] particles;
    public float RotationSpeed = 1f;

    // Use this for initialization
    void Start () 
    {
        particles = new ParticleSystem.Particle[ this.GetComponent<ParticleSystem>().maxParticles ];
        int length = this.GetComponent<ParticleSystem>().GetParticles( particles ); 
  
        for(int i=0;i<length;i++ ) 
        { 
            particles[i].axisOfRotation = Vector3.forward;
        }
        this.GetComponent<ParticleSystem>().SetParticles( particles, length );
    }
	
    // Update is called once per frame
    void Update () 
    {
        int length = this.GetComponent<ParticleSystem>().GetParticles(particles);
        for(int i=0;i<length;i++ ) 
        { 
            particles[i].axisOfRotation = Vector3.forward;
            particles[i].rotation += Time.deltaTime * RotationSpeed;
        }
        GetComponent<ParticleSystem>().SetParticles( particles, length );       
    }
}
