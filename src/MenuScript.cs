/*
 * Runs the menu scene startup and goes straight into loading. Start resets runtime settings,
 * stores the tutorial choice in PlayerPrefs the first time, raises OnLoadMenu and then starts
 * loading. Loading hides the menu, shows the loading panel and raises ClickButtonPlay. It then
 * waits one frame and initialises the static and player data. When StaticData.EndLoadPD fires,
 * AsyncLoading unsubscribes and starts an async load of the tutorial or game scene.
 */
using UnityEngine;
using System.Collections;

public class MenuScript : MonoBehaviour 
{
    public int IndexTutorial = 3;
    public int IndexGame = 2;

    public GameObject MenuPanel;
    public UIPanelLoading LoadingPanel;
    public event UnityEngine.Events.UnityAction OnLoadMenu = delegate { };    //Стартует когда игровые объекты в сцене инициализированны

    public bool SkipTutorial;   //Включать пропуск туториала всегда
    public bool SaveSkipTutorial;
    private AsyncOperation asy;
    private bool playTutorial;

	private void Awake() 
    {
        LoadingPanel.Active(false);
	}

    private void Start()
    {
        StaticData.ChangeTutorialOnGame = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Time.timeScale = 1f;
        MenuPanel.SetActive(true);

        // The handler is subscribed before loading begins so the end-of-data event is not missed.
        StaticData.EndLoadPD += AsyncLoading;

        //Сохраняем в первый раз состояние нужен туториал или нет
        if(!PlayerPrefs.HasKey("Tutorial"))
            PlayerPrefs.SetInt("Tutorial", SaveSkipTutorial ? 1 : 0);

        OnLoadMenu();       //Когда игровые объекты в сцене инициализированны
    
        OnClickButtonPlay();
    }

    public void BackMenuIfFailLoad()        //Вернуть назад, когда загрузка префабов не удалась
    {
        MenuPanel.SetActive(true);
        LoadingPanel.Active(false);
    }

    public void OnClickButtonPlay()
    {
        // The tutorial is chosen only when the stored flag is 0 and SkipTutorial is off, for
        // example stored 0 with SkipTutorial false selects IndexTutorial.
        playTutorial = PlayerPrefs.GetInt("Tutorial") == 0 && !SkipTutorial;

        PrepareLoading();
        StartCoroutine(StartLoading());
    }

    private void PrepareLoading()
    {
        MenuPanel.SetActive(false);
        LoadingPanel.gameObject.SetActive(true);

        if(ClickButtonPlay != null)
            ClickButtonPlay();
    }

    private IEnumerator StartLoading()
    {
        // Waiting for the end of the frame lets the just-activated loading panel render before
        // initialisation runs.
        yield return new WaitForEndOfFrame();

        StaticData.Init();
        StaticData.LoadPlayerData();
        
        LoadingPanel.StartLoading(asy, false, false);
    }

    public event UnityEngine.Events.UnityAction ClickButtonPlay;

    /// <summary>
    /// Unlike OnClickButtonPlay, this ignores the stored flag and uses the caller's choice.
    /// </summary>
    public void PlayGameStart(bool tutorial)    //for button
    {
        playTutorial = tutorial;

        PrepareLoading();
        StartCoroutine(StartLoading());
    }

    private void AsyncLoading()         //Когда все данные загружены
    {
        // Unsubscribing first keeps a later EndLoadPD from starting a second scene load.
        StaticData.EndLoadPD -= AsyncLoading;

        int index = playTutorial ? IndexTutorial : IndexGame;
        asy = SceneLoadAnalytics.SceneLoadAsync(index);
    }
}
