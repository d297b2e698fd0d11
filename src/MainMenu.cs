/*
 * Sets up the start menu and brings its level-select buttons up to date with the saved progress.
 * Start resets engine state that persists across scenes and gives each level button a listener
 * that loads the scene named after it. It then runs a chain of asynchronous steps: make sure an
 * "Achievements" save exists, then a "Levels" save, creating default JSON for either one whose
 * load fails. LoadGame then reads both saves, applies unlock, star and best-time data to the
 * buttons, stores the level data in the static GameData and opens the menu. Any failed save or
 * load shows ErrorScreen and stops the chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public GameObject StartMenu;
    public GameObject GameName;
    /// <summary>
    /// Filled from 0 upward with the async load progress of the chosen scene.
    /// </summary>
    public Image ProgressBarImage;
    /// <summary>
    /// Static, so it survives scene changes; false until LoadGame has applied the saved level data
    /// to the buttons.
    /// </summary>
    public static bool Loaded = false;
    public GameObject LoadingScreen;
    public Button NewGameButton;
    /// <summary>
    /// Overlay shown while the saves are read; child 1 holds the status Text that LoadGame
    /// rewrites.
    /// </summary>
    public GameObject LoadingLevelsScreen;
    public GameObject ErrorScreen;
    /// <summary>
    /// Matched by index to the Levels entries of the saved DataStore, and each button's GameObject
    /// name must be a scene name.
    /// </summary>
    public Button[] Levels;
    /// <summary>
    /// Holds a default DataStore until LoadGame replaces it with the one read from the "Levels"
    /// save.
    /// </summary>
    public static DataStore GameData = new DataStore();

    private void Awake()
    {
    }

    void Start()
    {
        // Reset on every menu start because the static value stays true from an earlier visit.
        Loaded = false;
        foreach (Button b in Levels) //fill buttons
        {
            // The foreach variable is a fresh variable on each pass, so each listener loads its
            // own button's scene.
            b.onClick.AddListener(delegate
            {
                LoadingScreen.SetActive(true);
                StartCoroutine(SceneLoading(b.gameObject.name));
            });
        }
        // These settings are global and outlive scene loads, so the menu sets them back to running
        // time, a free visible cursor and unpaused audio.
        Time.timeScale = 1f;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        AudioListener.pause = false;
        // Starts the save-checking chain that ends in LoadGame, so the buttons keep their scene
        // defaults until the callbacks run.
        CheckAchievements();
    }

    void CheckAchievements()
    {
        DataAccess.Load("Achievements", (d, ex) =>
                        {
                            // Any load error is taken to mean the save is missing, and a default
                            // one is written in its place.
                            if (ex != null) // Файл не загружен, создаем его
                            {
                                string dataStore = JsonUtility.ToJson(new AchievementsData()); //создаем новый
                                // The chain goes on to the level check only after this write
                                // succeeds.
                                DataAccess.Save("Achievements", dataStore, (s, e) =>
                                {
                                    if (e != null)
                                    {
                                        ErrorScreen.SetActive(true);
                                    }
                                    else
                                    {
                                        CheckLevels(); //Проверка
                                    }
                                });
                            }
                            else
                            {
                                CheckLevels(); //Проверка
                            }
                        });
    }

    void CheckLevels()
    {
        // Same pattern as CheckAchievements, for the level save; a success on either path ends in
        // LoadGame.
        DataAccess.Load("Levels", (d, ex) =>
                        {
                            if (ex != null) // Файл не загружен, создаем его
                            {
                                string dataStore = JsonUtility.ToJson(new DataStore()); //создаем новый
                                DataAccess.Save("Levels", dataStore, (s, e) =>
                                {
                                    if (e != null)
                                    {
                                        ErrorScreen.SetActive(true);
                                    }
                                    else
                                    {
                                        LoadGame();
                                    }
                                });
                            }
                            else
                            {
                                LoadGame(); //Загружаем инфу и обрабатываем её
                            }
                        });
    }

    public void LoadTraining()
    {
        LoadingScreen.SetActive(true);
        StartCoroutine(SceneLoading("Training"));
    }

    /// <summary>
    /// Called as a coroutine; copies the load progress to the bar once per frame until Unity
    /// finishes the load and replaces the menu scene.
    /// </summary>
    IEnumerator SceneLoading(string level)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(level);

        while (!asyncLoad.isDone)
        {
            ProgressBarImage.fillAmount = asyncLoad.progress;
            yield return null;
        }
    }

    string GetTimeText(int time)
    {
        // For example, time 125 gives minutes = floor(2.08) = 2 and seconds = 125 % 60 = 5,
        // returned as "02:05".
        int minutes = Mathf.FloorToInt(time / 60F);
        int seconds = Mathf.RoundToInt(time % 60F);

        if (seconds >= 60)
        {
            seconds = 0;
            minutes++;
        }

        return minutes.ToString("00") + ":" + seconds.ToString("00");
    }

    void LoadGame() //Обрабатывание 
    {
        LoadingLevelsScreen.SetActive(true);
        // The two status texts show the user which of the two loads is under way.
        LoadingLevelsScreen.transform.GetChild(1).GetComponent<Text>().text = "..........................LOADING ACHIEVEMENTS..........................";
        DataAccess.Load("Achievements", (d, e) =>
                        {
                            // Achievements are parsed first, and the levels load starts only after
                            // that succeeds, so both saves are read in order.
                            if (e == null)
                            {
                                LoadingLevelsScreen.transform.GetChild(1).GetComponent<Text>().text = "..........................LOADING LEVELS..........................";
                                GameController.Achievements = JsonUtility.FromJson<AchievementsData>(d.Value);
                                DataAccess.Load("Levels", (d2, e2) =>
                                                {
                                                    if (e2 == null)
                                                    {
                                                        // GD.Levels must hold at least as many entries as
                                                        // there are buttons, or the loop below indexes past
                                                        // its end.
                                                        DataStore GD = JsonUtility.FromJson<DataStore>(d2.Value);

                                                        //отрисовка уровня
                                                        for (int c = 0; c < Levels.Length; c++)
                                                        {
                                                            // A locked level's button can't be clicked.
                                                            Levels[c].interactable = GD.Levels[c].Unlocked;
                                                            // Unlocked levels are dimmed by alpha 0.3 on the
                                                            // stars they lack; locked levels have all stars,
                                                            // labels and time dimmed.
                                                            if (GD.Levels[c].Unlocked) //разлочен уровень
                                                            {
                                                                //звезды и время
                                                                if (GD.Levels[c].Stars == 2)
                                                                {
                                                                    Levels[c].transform.Find("Stars").GetChild(2).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
                                                                }
                                                                // One star dims children 0 and 2, leaving only the
                                                                // middle star bright; any Stars value other than 0,
                                                                // 1 or 2 leaves all three bright.
                                                                if (GD.Levels[c].Stars == 1)
                                                                {
                                                                    Levels[c].transform.Find("Stars").GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
                                                                    Levels[c].transform.Find("Stars").GetChild(2).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
                                                                }
                                                                if (GD.Levels[c].Stars == 0)
                                                                {
                                                                    Levels[c].transform.Find("Stars").GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
                                                                    Levels[c].transform.Find("Stars").GetChild(1).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
                                                                    Levels[c].transform.Find("Stars").GetChild(2).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
                                                                }
                                                                // int.MaxValue marks a level with no recorded time;
                                                                // its Time text keeps its scene value and is only
                                                                // dimmed.
                                                                if (GD.Levels[c].BestTime < int.MaxValue)
                                                                {
                                                                    Levels[c].transform.Find("Time").GetComponent<Text>().text = GetTimeText(GD.Levels[c].BestTime);
                                                                }
                                                                else
                                                                {
                                                                    Levels[c].transform.Find("Time").GetComponent<Text>().color = new Color(1, 1, 1, 0.3f);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Locked buttons get a faint red hover tint and a
                                                                // faint white normal tint for their children.
                                                                Levels[c].GetComponent<UIMouseSound>().ChildrenColorHover = new Color(1, 0.39607843F, 0.39607843F, 0.3f);
                                                                Levels[c].GetComponent<UIMouseSound>().ChildrenColorNormal = new Color(1, 1, 1, 0.3f);
                                                                Levels[c].transform.Find("Stars").GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
                                                                Levels[c].transform.Find("Stars").GetChild(1).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
                                                                Levels[c].transform.Find("Stars").GetChild(2).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
                                                                Levels[c].transform.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1, 0.3f);
                                                                Levels[c].transform.Find("Time").GetComponent<Text>().text = "00:00";
                                                                Levels[c].transform.Find("Time").GetComponent<Text>().color = new Color(1, 1, 1, 0.3f);
                                                            }
                                                            // Set inside the loop, so the first button stays
                                                            // clickable whatever its saved Unlocked flag says.
                                                            Levels[0].interactable = true;

                                                            // Called only once this button's colors are final
                                                            // for both the locked and unlocked cases.
                                                            Levels[c].GetComponent<UIMouseSound>().SaveImagesOpacity(Levels[c].transform);
                                                        }

                                                        //save
                                                        GameData = GD;

                                                        //открыть первый
                                                        GameData.Levels[0].Unlocked = true;

                                                        // The menu opens only after every button has been
                                                        // set, and Loaded turns true at the same point.
                                                        LoadingLevelsScreen.SetActive(false);
                                                        Loaded = true;
                                                        StartMenu.GetComponent<UIAnimation>().Animate("Open"); //Появление менюшки
                                                        GameName.GetComponent<UIAnimation>().Animate("Open"); //появление названия игры
                                                    }
                                                    else
                                                    {
                                                        ErrorScreen.SetActive(true);
                                                    }
                                                });
                            }
                            else
                            {
                                //У нас не загружены ачивки, поэтому пришлось создать новые!!!
                                GameController.Achievements = new AchievementsData();
                                // The levels load is skipped here, so the buttons stay as the
                                // scene set them.
                                ErrorScreen.SetActive(true);
                            }
                        });
    }
}
