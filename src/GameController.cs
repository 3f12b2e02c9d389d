/*
 * Holds the run state for one game scene: the GameStates value, points, diamonds, and static
 * events raised as play moves from main menu to tutorial or play and then to game over. One
 * Instance is kept and a second copy destroys itself; without an AudioManager the scene goes back
 * to scene 0. Update turns touches into starting play after the tutorial, and into a restart once
 * game over has settled. GameOver writes points and diamonds through SoomlaStart before
 * subscribers are notified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
public class GameController : MonoBehaviour
{
	public delegate void PointsChanged();
	public delegate void GameStartEvent();
	public delegate void GamePlayEvent();
	public delegate void GameOverEvent();
	public delegate void TutorialEvent();
	public int points;
	public int diamonds;
	public GameStates Gamestate;
	public bool tapToStart;
	/// <summary>
	/// One-frame latch: on the frame after a tap starts play, Update clears it together with
	/// tapToStart and skips the rest of that frame.
	/// </summary>
	private bool tutorialExit;
	private bool tapTorestart;
	public static GameController Instance
	{
		get;
		private set;
	}
	public static event GameController.PointsChanged OnPointsChanged;
	public static event GameController.GameStartEvent OnGameStart;
	public static event GameController.GamePlayEvent OnGamePlay;
	public static event GameController.GameOverEvent OnGameOver;
	public static event GameController.TutorialEvent OnTutorial;
	private void Awake()
	{
		if (AudioManager.instance == null)
		{
			// The return comes before Instance is set, so in this case the object is neither
			// registered nor destroyed.
			SceneManager.LoadScene(0);
			return;
		}
		if (GameController.Instance != null && GameController.Instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
			GameController.Instance = this;
	}
	private void Start()
	{
		this.Gamestate = GameStates.MainMenu;
		if (GameController.OnGameStart != null)
		{
			GameController.OnGameStart();
		}
	}
	private void Update()
	{
		if (this.tutorialExit)
		{
			this.tutorialExit = false;
			this.tapToStart = false;
			return;
		}
		if (this.tapToStart && 0 < UnityEngine.Input.touchCount && UnityEngine.Input.GetTouch(0).phase == TouchPhase.Began)
		{
			this.tutorialExit = true;
			this.Play();
		}
		// A restart tap must begin on this frame, must not hit anything the event system raycasts
		// against, and must lie above the bottom eighth of the screen: on a screen 1920 pixels
		// high, y must exceed 240.
		if (this.tapTorestart && 0 < UnityEngine.Input.touchCount && UnityEngine.Input.GetTouch(0).phase == TouchPhase.Began && !this.IsPointerOverUIObject(UnityEngine.Input.GetTouch(0)) && UnityEngine.Input.GetTouch(0).position.y > Screen.height / 8f)
		{
			this.tapTorestart = false;
			UnityEngine.Object.FindObjectOfType<GuiController>().ReloadScene();
		}
	}
	public void PlayOrTutorial()
	{
		// Best scores of 0, 1 and 2 go to the tutorial; 3 or more start play directly.
		if (SoomlaStart.GetBestScore() < 3)
		{
			this.Tutorial();
			return;
		}
		this.Play();
	}
	public void Tutorial()
	{
		this.Gamestate = GameStates.Tutorial;
		if (GameController.OnTutorial != null)
		{
			GameController.OnTutorial();
		}
		SfxManager.Instance.PlayGUITap();
		this.tapToStart = true;
	}
	public void Play()
	{
		this.Gamestate = GameStates.Play;
		if (GameController.OnGamePlay != null)
		{
			GameController.OnGamePlay();
		}
		AudioManager.instance.PlayMusic();
		SfxManager.Instance.PlayMove();
		UnityEngine.Camera.main.GetComponent<CameraFollow>().GrayScaleOut();
	}
	public void GameOver()
	{
		this.Gamestate = GameStates.GameOver;
		AudioManager.instance.StopMusic();
		SfxManager.Instance.PlayFall();
		UnityEngine.Camera.main.GetComponent<CameraFollow>().GraysScaleIn();
		// These stats are written before OnGameOver fires.
		SoomlaStart.SetBestScore(this.points);
		SoomlaStart.AddDiamonds(this.diamonds);
		SoomlaStart.lastPoints = this.points;
		SoomlaStart.gamesPlayedSession++;
		if (GameController.OnGameOver != null)
		{
			GameController.OnGameOver();
		}
		// Restart taps are ignored until SetTapToRestart sets the flag 0.5 s after game over.
		base.Invoke("SetTapToRestart", 0.5f);
	}
	private void SetTapToRestart()
	{
		this.tapTorestart = true;
	}
	public void PointUp()
	{
		this.points++;
		if (GameController.OnPointsChanged != null)
		{
			GameController.OnPointsChanged();
		}
	}
	public void GivePoints(int points)
	{
		this.points += points;
		if (GameController.OnPointsChanged != null)
		{
			GameController.OnPointsChanged();
		}
	}
	public void ReloadScene()
	{
		base.StartCoroutine(this.ReloadSceneCoroutine());
	}
	private IEnumerator ReloadSceneCoroutine()
	{
		UnityEngine.Camera.main.GetComponent<CameraFollow>().FadeOut();
		yield return new WaitForSeconds(0.1f);
		SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
		yield break;
	}
	private bool IsPointerOverUIObject(UnityEngine.Touch t)
	{
		// Returns true when any raycaster of the current EventSystem reports a hit at the touch
		// position.
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
		pointerEventData.position = new Vector2(t.position.x, t.position.y);
		List<RaycastResult> list = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerEventData, list);
		return list.Count > 0;
	}
}
