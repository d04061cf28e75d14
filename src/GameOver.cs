/*
 * End screen: Activate switches input to the "gameover" mediator, shows the pause menu in win or
 * loss mode and enables this object. Its Update then reloads scene 0 on Return, Escape or right
 * click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOver : SingletonMonoBehaviour<GameOver>
{
	public void Activate (bool win = false)
	{
		SingletonMonoBehaviour<InputMediationManager>.instance.SetCurrentMediator ("gameover");
		SingletonMonoBehaviour<PauseMenu>.instance.Activate (win, 0.0f);
		gameObject.SetActive (true);
	}

	void Start ()
	{
		// Hidden at start, so Update only polls input after Activate.
		gameObject.SetActive (false);
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown (KeyCode.Escape) || Input.GetMouseButtonDown (1)) {
			SceneManager.LoadScene (0);
		}
	}
}
