using System;
using UnityEngine;

/// <summary>
/// One ending: its prefab, its poster on the wall, its music and whether it is unlocked.
/// </summary>
[Serializable]
public class EndingInfo
{
	public Ending ending;
	public BaseEnding prefab;
	public EndingPoster poster;
	public AudioClip music;
	public bool isUnlocked;

	/// <summary>
	/// The showcase brings this ending's poster before the camera, and the ghost on the wall shows
	/// where it goes.
	/// </summary>
	public void BeginShowcase(PosterShowcase showcase)
	{
		showcase.Hold(poster ? poster.ArtMaterial : null);
		if (poster)
			poster.ShowGhost();
	}

	/// <summary>
	/// The poster has been put on the wall: the wall poster takes the showcase's place.
	/// </summary>
	public void EndShowcase(PosterShowcase showcase)
	{
		if (poster)
		{
			poster.HideGhost();
			poster.ShowOutline(false);
			poster.Show();
		}
		showcase.gameObject.SetActive(false);
	}
}
