/*
 * Drives the startup loading screen: it loads translations, loads the init scene asynchronously,
 * then steps through database load, first-run quality settings, load balancer and gateway checks,
 * account creation, Google linking and Google Play sign-in. Each stage is reported through
 * loadDone, which records it and adds a fixed share to sliderValue, and Update copies
 * getSliderValue into the slider every frame. The initLoad coroutine also waits for stages
 * reported from elsewhere, such as DatabaseLoaded, which nothing here sets. When the sequence ends
 * the loading canvas and this object are destroyed and the static instance is cleared.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class Init : MonoBehaviour
{

    private AsyncOperation loadScene;

    public Slider slider;

    private int frames;

    public Transform text;

    public Loc.ID[] initStrings;

    public Transform backGroundImage;

    public Transform logo;

    private Transform sliderFill;

    public enum LoadProgress
    {
        Start = 0, 
        SceneLoadDone = 1, 
        SceneActivated = 2, 
        DatabaseLoaded = 3, 
        PerfTestDone = 4, 
        Cartoon = 5, 
        AccountCreated = 6, 
        GoogleLinked = 7, 
        Done = 8
    }

    [System.NonSerialized]
    public float sliderValue;
    
    [System.NonSerialized]
    public LoadProgress currentProgress = LoadProgress.Start;


    private void loadTranslations()
    {
        PerfCounter _perfCounter = new PerfCounter();
        TextAsset textAsset = Resources.Load<TextAsset>("XFiles/translations");
        _perfCounter.reset();
        Loc.instantiate(textAsset.text);

        int activeLanguage = Loc.instance.getLangId("English");
        Loc.instance.loadLang(activeLanguage);        
    }

    public static Init instance { get; set; }

    private void Awake()
    {
        instance = this;
        // The slider's parent canvas and this object survive the scene load started in initLoad;
        // both are destroyed explicitly when loading ends or when a cartoon or update popup takes
        // over.
        DontDestroyOnLoad(slider.transform.parent.gameObject);
        DontDestroyOnLoad(this.gameObject); 

        tryCreateReporter(); 

        // Get a child, that is the fill of the slider
        if (slider != null && slider.transform.childCount > 1)
        {
            // Child index 1 is taken as the fill area and its first child as the fill; if either
            // is missing sliderFill stays unset.
            Transform fillArea = slider.transform.GetChild(1);
            if (fillArea.childCount > 0)
            {
                sliderFill = fillArea.GetChild(0);
            }
        }
    }

    private void Start() 
    {  
        loadTranslations();
        StartCoroutine(initLoad());
    }
    
    private void Update()
    {
        if (slider != null)
        {
            slider.value = getSliderValue(); 
            UnityEngine.UI.Image image = sliderFill.GetComponent<UnityEngine.UI.Image>();
            if (image != null)
            {
                // PingPong(Time.time * 5, 7) runs between 0 and 7, so the shade runs between 0.3
                // and 1.0, pulsing the fill from dark grey to white.
                float shade = 0.3f + Mathf.PingPong(Time.time * 5, 7) / 10;
                image.color = new Color(shade, shade, shade, 1);
            }
        }
    }

    
    public static void tryCreateReporter()
    {     
    }

    private IEnumerator initLoad()
    {
        Destroy(GetComponent<AudioListener>());
        transform.tag = "Untagged";
        // The four-second pause is skipped when an ApplicationReloader instance exists.
        if (ApplicationReloader.instance == null)
        {
            yield return new WaitForSeconds(4.0f);
        }

        // When everything is settled in, activate the progress bar
        slider.gameObject.SetActive(true);
        backGroundImage.gameObject.SetActive(true);
        logo.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();


        // Load the level and do it async since we can see the loadingscreen
        loadScene = SceneManager.LoadSceneAsync("init");
        loadScene.allowSceneActivation = true;
        // Polling isDone keeps the coroutine waiting across frames while getSliderValue maps the
        // scene's load progress into the first 0.3 of the bar.
        while (!loadScene.isDone)
        {
            yield return null;
        }

        loadDone(LoadProgress.SceneLoadDone);
        // Clearing loadScene switches getSliderValue back to sliderValue, which loadDone has just
        // raised to 0.3; SceneActivated then brings it to 0.5.
        loadScene = null;
        loadDone(LoadProgress.SceneActivated);
        // The loop waits until the MainMenu singleton has been set after the scene load.
        while (MainMenu.instance == null)
        {
            yield return null;
        }

        yield return null;
        MainMenu.instance.StartCoroutine(MainMenu.instance.Startup_LoadDatabase(false));
        // Nothing in this coroutine reports DatabaseLoaded, so this loop waits until another
        // caller of loadDone records that stage or a later one.
        while (currentProgress < LoadProgress.DatabaseLoaded)
        {
            yield return null;
        }

        ProgressPanelsV2.instance.updateDiamondValue();
        ProgressPanelsV2.instance.updateCoinValue();
        ProgressPanelsV2.instance.updateEnergyValue();

        yield return null;

        bool newAccountCreated = false;


        yield return null; 
        loadDone(LoadProgress.PerfTestDone);
        // On a first run, with no plays recorded, quality is set to 1 and antialiasing off before
        // the quality settings are reloaded.
        if (ScoreCounter.instance.numPlays == 0)
        {
            Settings.setSettingDevice(DatabaseEscape.KeyValueDevice.quality, DataUtils.intToString(1));
            Settings.setSettingDevice(DatabaseEscape.KeyValueDevice.antialiasing, "0");
            MainMenu.instance.loadQualitySettings();
        }

        // The network steps run only if no other caller has moved the stage away from PerfTestDone
        // since it was set just above.
        if (currentProgress == LoadProgress.PerfTestDone)
        {
            if (Settings.instance.features.network)
            {
                yield return MainMenu.instance.StartCoroutine(MainMenu.instance.Startup_CheckLoadBalancer(true));
            }

            // With no reply from the load balancer, only the cartoon is shown and account creation
            // is skipped.
            if (!Network.LoadBalancerConnection.receivedSomething)
            {
                showCartoonIfNotWatched();
            }
            else if (gotGatewayWithRightVersion())
            {
                showCartoonIfNotWatched();

                MainMenu.instance.StartCoroutine(MainMenu.instance.Startup_CreateAccount());

                // User IDs 0 and 1 are treated as having no account yet; any other ID marks the
                // account stage done at once.
                if (Settings.instance.currentUserID == 0 || Settings.instance.currentUserID == 1)
                {
                    // Waits up to 4.2 seconds for the network client to connect, checking after
                    // each frame.
                    float timeoutConnected = 4.2f;
                    while (timeoutConnected > 0)
                    {
                        timeoutConnected -= Time.deltaTime;
                        yield return null;
                        if (Network.NetworkClient.instance.connected)
                        {
                            break;
                        }
                    }

                    if (Network.NetworkClient.instance.connected)
                    {
                        float timeoutAccountCreated = 5f;
                        while (currentProgress < LoadProgress.AccountCreated && timeoutAccountCreated > 0)
                        {
                            // While a solver is present the five-second timeout is paused, so this
                            // wait can last longer than five seconds.
                            if (PacketHandlerEscape.instance.solver == null)
                            {
                                // We sended a packet - start timer
                                timeoutAccountCreated -= Time.deltaTime;
                            }
                            yield return null;
                        }

                        // A user ID outside 0 and 1 after the wait counts as a newly created
                        // account, which enables the Google link step below.
                        if (Settings.instance.currentUserID != 0 && Settings.instance.currentUserID != 1)
                        {
                            newAccountCreated = true;
                        }
                    }
                }
                else
                {
                    loadDone(LoadProgress.AccountCreated);
                }
            }
            else
            {
                // Reached when gateways were listed but none has version 14: the loading screen is
                // torn down and the update popup is shown instead.
                loadDone(LoadProgress.AccountCreated);
                if (slider != null)
                {
                    Destroy(instance.GetComponent<Init>().slider.transform.parent.gameObject);
                    slider = null;
                }
                GetComponent<Camera>().enabled = false;
                ProgressPanelsV2.instance.showPopup(PopupPanel.POPUPTYPE.SOFTWARE_UPDATE, Loc.getString(Loc.ID.ui_text_updateavailable), true);
            }
        }

        yield return null;

        if (newAccountCreated)
        {
            if (currentProgress == LoadProgress.AccountCreated)
            {
                if (Settings.instance.features.autoLinkGooglePlay) 
                {
                    MainMenu.instance.StartCoroutine(MainMenu.instance.Startup_LinkGoogle());
                    instance.loadDone(LoadProgress.GoogleLinked);
                }
            }
        }

        yield return null;

		// Sign-in starts only when a registration exists, the user is not signed in and no
		// authentication is running; the wait is capped at 20 seconds, and on timeout the loading
		// view is hidden.
		if (!SocialMediaManager.instance.gplay.authenticationCoroutineRunning 
            && SocialMediaManager.instance.gplay.alreadyRegistered() 
            && !SocialMediaManager.instance.gplay.loggedIn() )
		{
			SocialMediaManager.instance.gplay.startAuthenticate();
			float timeout = 20f;
			while (SocialMediaManager.instance.gplay.authenticationCoroutineRunning && timeout > 0f)
			{
				timeout -= Time.deltaTime;
				yield return null;
			}
			if (timeout <= 0f)
			{
				ProgressPanelsV2.instance.showLoadingView(false);
			}
            loadDone(LoadProgress.Done);
            yield return null;
        }
        else
        {
            loadDone(LoadProgress.Done);
        }

        if (slider != null)
        {
            Destroy(instance.GetComponent<Init>().slider.transform.parent.gameObject);
            slider = null;
        }
        Destroy(instance.gameObject);
        instance = null; // not needed, but make sure no singleton detect during app lifetime
	}

    private float getSliderValue()
    {
        if (loadScene != null)
        {
            // AsyncOperation progress runs from 0 to 1, so the bar fills up to 0.3 while the scene
            // loads, matching the share SceneLoadDone adds afterwards.
            return loadScene.progress * 0.3f;
        }
        return sliderValue;
    }

    public void setText (string s) {
        text.GetComponent<Text>().text = s;
    }

    public void loadDone(LoadProgress progress)
    {
        // The stage is recorded even when lower than the current one, and a stage reported twice
        // adds its share twice.
        currentProgress = progress;

        switch (progress)
        {
            case LoadProgress.Start:

                break;
            case LoadProgress.SceneLoadDone:
                // Shares add up to 0.3 + 0.2 + 0.2 + 0.1 + 0.1 + 0.1 = 1.0 when every stage is
                // reported once; Done sets exactly 1 regardless.
                sliderValue += 0.3f;
                break;
            case LoadProgress.SceneActivated:
                sliderValue += 0.2f;
                break;
            case LoadProgress.DatabaseLoaded:
                sliderValue += 0.2f;
                break;
            case LoadProgress.AccountCreated:
                sliderValue += 0.1f;
                break;
            case LoadProgress.GoogleLinked:
                sliderValue += 0.1f;
                break;
            case LoadProgress.PerfTestDone:
                sliderValue += 0.1f;
                break;
            case LoadProgress.Done:
                sliderValue = 1;
                break;
            case LoadProgress.Cartoon:

                break;
            default:                
                break;
        }
    }

    public static bool gotGatewayWithRightVersion()
    {
        // A null gateway list counts as empty and gives false; the first gateway whose version
        // equals 14 gives true.
        int gatewayCount = 0;
        if (DatabaseEscape.instance.listGateways != null)
        {
            gatewayCount = DatabaseEscape.instance.listGateways.Count;
        }

        for (int i = 0; i < gatewayCount; i++)
        {
            PacketHandlerEscape.GatewayServerInfo gw = DatabaseEscape.instance.listGateways[i];

            if (gw.version == 14)
            {
                return true;
            }
        }

        return false;
    }

    private void showCartoonIfNotWatched()
    {
        // The watched flag is stored and saved before the cartoon starts, so a later call finds it
        // set and skips the cartoon.
        if (Settings.getSettingUser(DatabaseEscape.KeyValueUser.cartoonWatched) != "1")
        {
            Settings.setSettingUser(DatabaseEscape.KeyValueUser.cartoonWatched, "1");
            Settings.saveSettingsUserAsync();
            MainMenu.instance.showCartoon(1);
            if (slider != null)
            {
                // Setting slider to null after destroying its canvas makes the later slider checks
                // in initLoad skip a second destroy.
                Transform canvas = instance.GetComponent<Init>().slider.transform.parent;
                Destroy(canvas.gameObject);
                slider = null;
            }

            GetComponent<Camera>().enabled = false;
        }
    }
}
