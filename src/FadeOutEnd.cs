/*
 * Public hooks that remove this object, load the MainMenu scene, or play the attached audio
 * source.
 */
using UnityEngine;

public class FadeOutEnd : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void EndAnimation()
	{
		Object.Destroy(gameObject);
	}

	public void LoadGame()
	{
		Application.LoadLevel("MainMenu");
	}

	public void PlayClip()
	{
		audio.Play();
	}

	public void animationStopped(string szName)
	{
	}
}
