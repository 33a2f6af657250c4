using UnityEngine;

/// <summary>
/// An ending's place on the wall (tagged PosterSlot, with a collider): the poster itself, the
/// outline shown while the ending is locked, and the ghost shown while the poster is being placed.
/// </summary>
public class EndingPoster : MonoBehaviour
{
	[SerializeField] private GameObject art;
	[SerializeField] private GameObject outline;
	[SerializeField] private GameObject ghost;

	/// <summary>
	/// The poster's look, handed to the showcase.
	/// </summary>
	public Material ArtMaterial
	{
		get
		{
			var r = art.GetComponent<Renderer>();
			return r ? r.sharedMaterial : null;
		}
	}

	public void Show()
	{
		art.SetActive(true);
	}

	public void Hide()
	{
		art.SetActive(false);
	}

	public void ShowOutline(bool show)
	{
		outline.SetActive(show);
	}

	public void ShowGhost()
	{
		ghost.SetActive(true);
	}

	public void HideGhost()
	{
		ghost.SetActive(false);
	}
}
