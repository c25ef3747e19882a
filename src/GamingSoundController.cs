/*
 * Plays game sounds by passing clips to the AudioController singleton, as flat one-shots, as
 * effects at a target Transform, or as loops. The first instance to wake becomes Instance, and any
 * later copy destroys its own component. Gun shots pick a clip by gun type and key, and two pairs
 * of keys start a loop instead of a one-shot. The game time at which that loop starts is kept in
 * lastLoopTime, which StopLoopShootSound reads and then clears.
 */
using UnityEngine;

public class GamingSoundController : MonoBehaviour
{
	public AudioClip gunReloadAudio;
	public AudioClip headShotAudio;
	public AudioClip exploreAudio;
	public AudioClip primaryGunAudio;
	public AudioClip sniperGunAudio;
	public AudioClip rpgGunAudio;
	public AudioClip thorGunAudio;
	public AudioClip energyGunAudio;
	public AudioClip droneGunAudio;
	public AudioClip droneAudio;
	public AudioClip decelerateAudio;
	public AudioClip playerDeadAudio;
	public AudioClip dogDeadAudio;
	public AudioClip catDeadAudio;
	public AudioClip rabbitDeadAudio;
	public AudioClip endWinAudio;
	public AudioClip endLoseAudio;
	public AudioClip endBulletAudio;
	public AudioClip[] zombieMove;

	/// <summary>
	/// Zero or below means no shot loop is running; otherwise this is the game time at which the
	/// current loop started.
	/// </summary>
	protected float lastLoopTime;


	// Singleton shortcut
	public static GamingSoundController Instance { get; private set; }

	//--------------------------------------
	// Initialization
	//--------------------------------------


	private void Awake()
	{
		// Singleton enforcement
		if( Instance == null )
		{
			Instance = this;
		}
		else
		{
			// Destroy ourself so only one copy exists
			Destroy( this );
		}
	}

	public void PlayGunReloadSound()
	{
		AudioController.Instance.PlayAudioEffect (gunReloadAudio, false);
	}

	public void PlayHeadShotSound(Transform target)
	{
		AudioController.Instance.PlayAudioEffectAt (headShotAudio, target, 10.0f);
	}

	public void PlayExploreSound(Transform target)
	{
		AudioController.Instance.PlayAudioEffectAt (exploreAudio, target, 10.0f);
	}

	/// <summary>
	/// For example, type 0 or 3 with key "213" starts the energy loop, type 1 plays the sniper
	/// clip, type 4 plays the RPG clip, and any other type, such as 2, plays nothing.
	/// </summary>
	public void PlayGunShootSoundAt(int gunType, string gunKey, Transform target)
	{
		if (gunType == 0 || gunType == 3) {
			if(gunKey.Equals("13") || gunKey.Equals("213"))
			{
				// A loop is started only when none is recorded, so repeated shot calls while
				// firing do not stack extra loops.
				if(lastLoopTime <=0)
				{
					lastLoopTime = TimeManager.GameTime;
					AudioController.Instance.PlayAudioEffectLoopAt (energyGunAudio, target, 1.0f);
				}
			}
			else if(gunKey.Equals("14") || gunKey.Equals("215"))
			{
				if(lastLoopTime <=0)
				{
					lastLoopTime = TimeManager.GameTime;
					AudioController.Instance.PlayAudioEffectLoopAt (thorGunAudio, target, 1.0f);
				}
			}

			else if(gunKey.Equals("304"))
				AudioController.Instance.PlayAudioEffectAt (droneGunAudio, target, 1.0f);
			else
				AudioController.Instance.PlayAudioEffectAt (primaryGunAudio, target, 1.0f);
		} else if (gunType == 1) {
			AudioController.Instance.PlayAudioEffectAt (sniperGunAudio, target, 1.0f);
		} else if (gunType == 4) {
			AudioController.Instance.PlayAudioEffectAt (rpgGunAudio, target, 1.0f);
		}
	}
	/// <summary>
	/// Pair with PlayGunShootSoundAt for looping keys of gun types 0 and 3.
	/// </summary>
	public void StopLoopShootSound(int gunType, string gunKey)
	{
		// Stops are ignored until more than one second has passed since the loop started. For
		// example, with a start at 5.0, a stop at 5.8 does nothing and a stop at 6.2 stops the
		// loop.
		if(TimeManager.GameTime - lastLoopTime >1)
		{
			if (gunType == 0 || gunType == 3) {
				if(gunKey.Equals("13") || gunKey.Equals("213"))
				{
					AudioController.Instance.StopAudioEffectLoop (energyGunAudio);
				}
				else if(gunKey.Equals("14") || gunKey.Equals("215"))
				{
					AudioController.Instance.StopAudioEffectLoop (thorGunAudio);
				}
			}
			// The clear runs for every type and key once the second has passed, even when no loop
			// matched, so the next looping shot can start again.
			lastLoopTime=0;
		}

	}
	public void PlayDroneSound()
	{
		AudioController.Instance.PlayAudioEffect (droneAudio, false);
	}

	public void PlayDecelerateSound()
	{
		// This loop keeps playing until StopDecelerateSound is called with the same clip.
		AudioController.Instance.PlayAudioEffectLoop (decelerateAudio);
	}

	public void StopDecelerateSound()
	{
		AudioController.Instance.StopAudioEffectLoop (decelerateAudio);
	}

	public void PlayPlayerDeadSound (Transform target) {
		AudioController.Instance.PlayAudioEffectAt (playerDeadAudio, target, 1.0f);
	}
	public void PlayDogDeadSound (Transform target) {
		AudioController.Instance.PlayAudioEffectAt (dogDeadAudio, target, 1.0f);
	}
	public void PlayCatDeadSound (Transform target) {
		AudioController.Instance.PlayAudioEffectAt (catDeadAudio, target, 1.0f);
	}
	public void PlayRabbitDeadSound (Transform target) {
		AudioController.Instance.PlayAudioEffectAt (rabbitDeadAudio, target, 1.0f);
	}
	public void PlayZombieMoveSound (Transform target) {
		// Picks one clip at random from zombieMove on each call.
		AudioController.Instance.PlayAudioEffectAt (ContainersUtils.GetRandomItem(zombieMove), target, 10.0f);
	}

	public void PlayEndWinSound()
	{
		AudioController.Instance.PlayAudioEffect (endWinAudio, false);
	}

	public void PlayEndLoseSound()
	{
		AudioController.Instance.PlayAudioEffect (endLoseAudio, false);
	}

	public void PlayEndBulletSound()
	{
		AudioController.Instance.PlayAudioEffect (endBulletAudio, false);
	}


}
