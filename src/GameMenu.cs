/*
 * Drives the in-level menus: pausing, the game-over and level-finished screens, scene loading with
 * a progress bar, and the on-screen touch controls. Each menu screen opens through the
 * TakeSnapshot coroutine, which renders a blurred, reduced copy of the main camera view onto this
 * object's Image as a backdrop and then runs a callback that shows the screen. Pause, game over
 * and finish all set Time.timeScale to 0 and unlock the cursor. Resume and the scene loaders set
 * it back to 1. FinishLevel scores the run, updates achievements and per-level records in
 * MainMenu.GameData, then saves them through DataAccess.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class GameMenu : MonoBehaviour {
	
	public GameObject PauseScreen;
	public GameObject GameOverScreen;
	public GameObject WinScreen;
	public GameObject HUD;
	public Image Loading;
	public GameObject Fade;
	public Image LevelFade;
	public GameObject ResultStar_1;
	public GameObject ResultStar_2;
	public GameObject ResultStar_3;
	public GameObject SavingProgress;
	public GameObject HelpScreen;

	public Text ResultTime;
	public Text ResultText;
	public Text ResultLevelScore;
	public Text ResultTotalScore;

	public Text BadTimeText;
	public Text GoodTimeText;
	public Text BestTimeText;
	public Text LevelNumberText;

	public RectTransform Touchpad;
	public RectTransform Joystick;

	public int PerfectTime;
	public int GoodTime;

	private string load_level = string.Empty;

	private bool loading_timer = false;

	private bool restarting;
	private Texture2D texture;

	void Start()
	{
		LevelNumberText.text = "等级 " + Application.loadedLevel;
	}
	
	void Update()
	{
		// Escape toggles pause only while a Player-tagged object exists and neither the finish nor
		// the fail screen is in the scene. A timeScale of exactly 1 is treated as running.
		if (Input.GetKeyDown (KeyCode.Escape) && GameObject.FindGameObjectWithTag("Player") != null && !GameObject.Find("FinishScreen") && !GameObject.Find("FailScreen"))
		{	
			if (Time.timeScale == 1)
			{
				PauseGame();
			}
            else
            {
				ResumeGame();
			}
		}
		// Each control is sized to half of this rect's width. For a width of 1200, both are
		// 600x600 and the touchpad sits 600 units left of the joystick.
		Touchpad.anchoredPosition = new Vector2(-GetComponent<RectTransform>().sizeDelta.x / 2, 0);
		Touchpad.sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x / 2, 600);
        Joystick.anchoredPosition = Vector2.zero;
        Joystick.sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x / 2, 600);
    }

    void FixedUpdate()
    {
        // Raises the fade overlay's alpha by 0.01 per physics step during the 2 second delay
        // before GameOver. Once GameOver sets timeScale to 0, physics steps stop and so does the
        // fade.
        if (restarting)
            LevelFade.color = new Color(1, 1, 1, LevelFade.color.a + 0.01f);
    }

    public void PauseGame(){
		HUD.SetActive(false);
		GameController.CursorLocked = false;
		Time.timeScale = 0;
		StartCoroutine(TakeSnapshot(() => {
			GetComponent<Image> ().enabled = true;
			PauseScreen.SetActive (true); 
		}));
	}
	
	public void ResumeGame(){
		UIAnimation[] animated = FindObjectsOfType<UIAnimation>();
		foreach (UIAnimation anim in animated)
		{
			anim.Stop();
		}
		GameController.CursorLocked = true;
		Time.timeScale = 1;
		PauseScreen.SetActive (false);
		// Resets the pause screen to its main panel so the next pause does not open on Settings.
		PauseScreen.transform.Find ("Pause").gameObject.SetActive (true);
        PauseScreen.transform.Find("Settings").gameObject.SetActive(false);
        HUD.SetActive (true);
		GetComponent<Image>().enabled = false;
	}

	/// <summary>
	/// Waits for the end of the frame so the scene has finished drawing. It then renders the main
	/// camera through a temporary blurred camera at a third of the screen size (1920x1080 gives
	/// 640x360). The result becomes this Image's sprite, and the callback runs only after the
	/// sprite is set.
	/// </summary>
	public IEnumerator TakeSnapshot(System.Action callback)  {
		yield return new WaitForEndOfFrame();
		RenderTexture RenderTo = new RenderTexture (Screen.width / 3, Screen.height / 3, 24, RenderTextureFormat.ARGB32);
		RenderTexture.active = RenderTo;
		GameObject obj = new GameObject();
		obj.name = "RenderObject";
		Camera cam = obj.AddComponent<Camera>();
		BlurOptimized blur = obj.AddComponent<BlurOptimized>();
		blur.blurIterations = 1;
		blur.CheckResources ();
		cam.CopyFrom(Camera.main);
		cam.enabled = false;
		cam.targetTexture = RenderTo;
		cam.cullingMask = Camera.main.cullingMask;
		cam.Render();
		// Frees the previous snapshot so repeated pauses do not pile up textures.
		if(texture != null)
			Destroy(texture);
		texture = null;
		texture = new Texture2D(RenderTo.width, RenderTo.height, TextureFormat.RGB24, true);
		// ReadPixels copies from the active render texture, so RenderTo must still be active here.
		texture.ReadPixels(new Rect(0, 0, RenderTo.width, RenderTo.height), 0, 0);
		texture.Apply();
		RenderTexture.active = RenderTo;
		Destroy(obj);
		RenderTexture.active = null;
		Destroy(RenderTo);
		GetComponent<Image> ().sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		callback ();
	}

    public void LevelComplete()
    {
		StartCoroutine (TakeSnapshot (() => {
            GetComponent<Image>().enabled = true;
            WinScreen.SetActive (true);    
		}));
    }

    public void MainMenu(){
		StartCoroutine(SceneLoading("Menu"));
	}	
	
	public void LoadScene(string scene)
	{
		// timeScale is global and survives scene loads, so it is restored before loading from a
		// paused or failed state.
		Time.timeScale = 1;
		StartCoroutine(SceneLoading(scene));
	}

	public void LoadScene(int scene)
	{
		Time.timeScale = 1;
		StartCoroutine(SceneLoading(scene));
	}

	IEnumerator SceneLoading(string name)
	{
		Loading.gameObject.SetActive(true);
		AsyncOperation asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (name);
		// Copies load progress into the bar once per frame until the async load reports done.
		while (!asyncLoad.isDone)
		{
			Loading.transform.Find("Progressbar").GetComponent<Image>().fillAmount = asyncLoad.progress;
			yield return null;
		}
	}

	IEnumerator SceneLoading(int index)
	{
		Loading.gameObject.SetActive(true);
		AsyncOperation asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (index);
		while (!asyncLoad.isDone)
		{
			Loading.transform.Find("Progressbar").GetComponent<Image>().fillAmount = asyncLoad.progress;
			yield return null;
		}
	}

	public void RestartCurrentLevel()
	{
		restarting = true;
		// Invoke runs on scaled time, so GameOver fires after 2 seconds of gameplay time.
		Invoke("GameOver", 2);
	}

    void GameOver()
    {
        HUD.SetActive(false);
		GameController.CursorLocked = false;
		Time.timeScale = 0;
		StartCoroutine (TakeSnapshot (() => {
			GetComponent<Image>().enabled = true;
			GameOverScreen.SetActive (true);
			GameOverScreen.transform.Find ("Fail").GetComponent<UIAnimation> ().Animate ("Open");
		}));     
	}

	public void RestartLevel()
	{
		LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

	/// <summary>
	/// Formats whole seconds as mm:ss; 125 gives 2 minutes and 5 seconds, "02:05".
	/// </summary>
	private string GetTimeText(int time){
		int minutesInt = Mathf.FloorToInt (time / 60f);
		int secondsInt = Mathf.RoundToInt (time % 60);
		if (secondsInt >= 60) {
			secondsInt = 0;
			minutesInt++;
		}
		return minutesInt.ToString("00") + ":" + secondsInt.ToString("00");
	}

    public void FinishLevel()
    {
        HUD.SetActive(false);
		LevelFade.gameObject.SetActive (false);
		GameController.CursorLocked = false;
		Time.timeScale = 0;

		int time = GameController.GetTimeTotalSeconds ();

		ResultTime.text = "你的时间\n" + GameController.GetFormattedTime ();

		BadTimeText.text = "> " + GetTimeText(GoodTime);
		GoodTimeText.text = GetTimeText (GoodTime);
		BestTimeText.text = GetTimeText (PerfectTime);

		SavingProgress.SetActive (true);

		// Stars by time: at or under PerfectTime gives 3, at or under GoodTime gives 2, otherwise
		// 1. With PerfectTime 60, GoodTime 90 and time 75, the run gets 2 stars.
		int stars = 1;
		if (time <= PerfectTime)
        {
            ResultText.text = "优秀!";
			ResultStar_1.GetComponent<UIAnimation>().Animate("Open");
			ResultStar_2.GetComponent<UIAnimation>().Animate("Open");
			ResultStar_3.GetComponent<UIAnimation>().Animate("Open");
			stars = 3;
		}
		if (time > PerfectTime && time <= GoodTime)
		{
			ResultText.text = "很好!";
			ResultStar_1.GetComponent<UIAnimation>().Animate("Open");
			ResultStar_2.GetComponent<UIAnimation>().Animate("Open");
			stars = 2;
		}
		if (time > GoodTime)
		{
			ResultText.text = "你可以更快!";
            ResultStar_1.GetComponent<UIAnimation>().Animate("Open");
			stars = 1;
		}

		// Multiplication runs before division. With 2 stars on level 3 in 90 seconds: 2*9000 =
		// 18000, then 18000/90 = 200.
		int levelScore = stars * (3000 * Application.loadedLevel) / time;
		
		GameController.Achievements.TotalScore += levelScore;
		// Levels is indexed from scene index minus one. Only the improvement over the stored star
		// count is added; a stored 1 and a new 3 add 2. This runs before the callback below
		// updates the stored count.
		if (global::MainMenu.GameData.Levels [Application.loadedLevel - 1].Stars < stars)
			GameController.Achievements.Stars += stars - global::MainMenu.GameData.Levels [Application.loadedLevel - 1].Stars;

		ResultLevelScore.text = "等级评分: " + levelScore;
		ResultTotalScore.text = "总得分: " + GameController.Achievements.TotalScore;

		GameController.Achievements.Save ();
		StartCoroutine (TakeSnapshot (() => {
			GetComponent<Image>().enabled = true;
			WinScreen.SetActive (true);
			WinScreen.transform.Find ("Finish").GetComponent<UIAnimation> ().Animate ("Open");
			SavingProgress.SetActive (true);
			// Unlocks the next level's entry only when this is not the last scene in the build.
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex < UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings - 1) {
				global::MainMenu.GameData.Levels [Application.loadedLevel].Unlocked = true;
			}
			if (global::MainMenu.GameData.Levels [Application.loadedLevel - 1].Stars < stars) {
				global::MainMenu.GameData.Levels [Application.loadedLevel - 1].Stars = stars;
			}
			if (time < global::MainMenu.GameData.Levels [Application.loadedLevel - 1].BestTime) {
				global::MainMenu.GameData.Levels [Application.loadedLevel - 1].BestTime = time;
			}
			string data = JsonUtility.ToJson (global::MainMenu.GameData);
			// The saving indicator is closed only when the save reports no error; on failure it
			// stays visible.
			DataAccess.Save ("Levels", data, (d, e) => {
				if(e == null)
					SavingProgress.GetComponent<UIAnimation> ().Animate ("Close");
			});
		}));
    }

	public void LoadNextLevel()
	{
		Time.timeScale = 1;
        // Advances to the next build index, or returns to the menu scene after the last level.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex < UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings - 1)
            LoadScene(Application.loadedLevel + 1);
        else
            MainMenu();
	}
}
