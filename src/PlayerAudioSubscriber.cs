/*
 * At Start, connects player events to sounds. Damage plays the lives-left clip for the remaining
 * health, and pickups and shield use play their effects; nothing is connected without an
 * AudioManager.
 */
using UnityEngine;

public class PlayerAudioSubscriber : MonoBehaviour {

	void Start () {
        if (AudioManager.Instance != null) {
            PlayerActor.Instance.OnDamaged.AddListener((t) =>
            {
                AudioManager.Instance.PlayLivesLeft(PlayerActor.Instance.Health);
            });
            PlayerActor.Instance.OnBulletPickup.AddListener(AudioManager.Instance.BulletPickup);
            PlayerActor.Instance.OnShieldPickup.AddListener(AudioManager.Instance.ShieldPickup);
            PlayerActor.Instance.OnShieldSpent.AddListener(AudioManager.Instance.ShieldUse);            
        }
    }    
}
