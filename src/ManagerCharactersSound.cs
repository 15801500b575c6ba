using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Voices of the riders: on a jump or a landing one of the riders in the car (Pocoyo always, Pato
/// and Elly when aboard) shouts one of his clips at the FX volume.
/// </summary>
public class ManagerCharactersSound : MonoBehaviour
{
	[System.Serializable]
	public struct CharacterSounds
	{
		public AudioClip[] jump;
		public AudioClip[] jumpRamp;
		public AudioClip[] landing;
	}

	public CharacterSounds pocoyo;
	public CharacterSounds pato;
	public CharacterSounds elly;
	private AudioSource source;

	void Start()
	{
		source = GetComponent<AudioSource>();
	}

	public void jumpPlayersSound(playerRunning players, bool ramp)
	{
		playCharacters(players, c => ramp ? c.jumpRamp : c.jump);
	}

	public void landingPlayersSound(playerRunning players)
	{
		playCharacters(players, c => c.landing);
	}

	void playCharacters(playerRunning players, System.Func<CharacterSounds, AudioClip[]> clipsOf)
	{
		List<AudioClip> clips = new List<AudioClip>(clipsOf(pocoyo));
		if (players == playerRunning.PR_PATO || players == playerRunning.PR_BOTH)
			clips.AddRange(clipsOf(pato));
		if (players == playerRunning.PR_ELLY || players == playerRunning.PR_BOTH)
			clips.AddRange(clipsOf(elly));

		source.volume = SSoundManager.GetInstance().getVolumeFX();
		source.clip = clips[Random.Range(0, clips.Count)];
		source.Play();
	}
}
