/*
 * Runs the game loop of a cockpit flying game in which the player flies through a chain of targets
 * placed further and further along the z axis. StartGame loads the lifetime totals and places the
 * first targets. Update then runs every frame: it turns the targets toward the camera, moves their
 * radar dots, and checks whether the camera has passed through the current green target. It also
 * drives the altitude, fuel and speed gauges, ends the run through loseGame, and raises saved
 * records. Reset is reached through Back or the closed-ad handler and tears down what StartGame
 * and Update built. The run state shared across methods sits in the static flags startGame,
 * engineOff, endGame and landingGearOff and in allFuel, while PlayerPrefs keys hold records, the
 * sound setting and the tutorN flags that gate each tutorial step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AirplaneCabin.Airplane;
using UnityEngine.UI;
using Wazzapps;

/// <summary>
/// Nearly every method fetches ScreenController and TutorialController with GetComponent, so this
/// component must share its GameObject with both.
/// </summary>
public class MainController : MonoBehaviour
{
    public WazzappsAds wazzapsAds;
    /// <summary>
    /// World-unit margin added around a target's sprite bounds for the hit test, and also the depth
    /// past the target's z within which the camera counts as having flown through it.
    /// </summary>
    public float areaConst = 20;
    /// <summary>
    /// Z spacing between consecutive targets, and the world distance that maps to half the radar's
    /// width or height.
    /// </summary>
    public float farConst = 1200;
    /// <summary>
    /// Caps the random vertical offset of a target; the sideways offset is capped at twice this.
    /// </summary>
    public int positionLimit = 200;
    /// <summary>
    /// Number of targets StartGame places; each collected target adds one more, so this many always
    /// remain uncollected ahead. Update needs it to be at least 2, because a hit turns the next
    /// list entry green.
    /// </summary>
    public int startTargetCount = 5;
    public float startOffset = 500;
    /// <summary>
    /// Multiplier from the height of the altitude mask to the height of the scrolling digits strip.
    /// </summary>
    public float digits_aspectRatio = 8.4f;
  
    public GoogleAnalyticsV3 googleAnalytics;
    /// <summary>
    /// Fuel units: Update drains one per second while the engine runs and adds 10 per collected
    /// target. Starts at 90 and returns to 90 on continue and Reset; the gauge shows one sprite per
    /// 10 units.
    /// </summary>
    public static float allFuel = 90;

    public List<Sprite> fuelLevel = new List<Sprite>();
    public GameObject audioSources;
    public GameObject ads;

    /// <summary>
    /// Base height of every target, and the camera height used as the scale for scrolling the
    /// altitude digits.
    /// </summary>
    public float altitude = 900;
    /// <summary>
    /// Above highAltitude or below lowAltitude the lamp and alarm come on; beyond highAltitudeLimit
    /// or lowAltitudeLimit the run is lost.
    /// </summary>
    public float highAltitude = 1300;
    public float highAltitudeLimit = 1500;
    public float lowAltitude = 200;
    public float lowAltitudeLimit = 50;
    public GameObject terrainGen;

    public GameObject newTarget;
    public GameObject newPoint;
    public GameObject airplane;
    public GameObject cloudGen;
    public Color greenColor;
    /// <summary>
    /// True while the camera is still over the start plane terrain; altitude warnings stay silent
    /// until Update clears it.
    /// </summary>
    public static bool startGame = true;
    private Vector3 camStartPosition;
    public Sprite altUp;
    public Sprite altDown;
    public Sprite engineStartOn;
    public Sprite engineStartOff;
    public Sprite landingOn;
    public Sprite landingOff;
    public List<Sprite> visors = new List<Sprite>();
    /// <summary>
    /// Fuel drains only while this is false; engineOffClick toggles it and Reset sets it back to
    /// true.
    /// </summary>
    public static bool engineOff = true;
    public List<Sprite> soundS = new List<Sprite>();
    private GameObject cabin;
    /// <summary>
    /// Set by loseGame and cleared by continueClick and Reset; while true, Update neither ends the
    /// run again nor drains fuel.
    /// </summary>
    public static bool endGame;
    public static bool landingGearOff;

    public AudioSource altS;
    public AudioSource clickS;
    public AudioSource endS;
    public AudioSource fuelS;
    public AudioSource landingS;

    /// <summary>
    /// allTargets and allPoints are parallel, with entry i of allPoints being the radar dot of
    /// entry i of allTargets. Collected entries are destroyed but not removed, so index i always
    /// means the i-th target placed in this run.
    /// </summary>
    private List<GameObject> allTargets = new List<GameObject>();
    private List<GameObject> allPoints = new List<GameObject>();

    /// <summary>
    /// countTarget counts targets placed this run and countRecord counts targets collected. Because
    /// the lists never shrink during a run, countRecord is also the index of the current green
    /// target.
    /// </summary>
    private int countTarget;
    private int countRecord;
    private GameObject mainCam;
    /// <summary>
    /// Zero until the first Update measures the altitude mask, so it doubles as the "not yet
    /// measured" flag.
    /// </summary>
    private float startAltitude;
    private Vector2 mask_size;
    private Vector3 startPlane_size;
    private GameObject speedArrow;
    private GameObject speedText;
    private GameObject altupText;
    private GameObject targetsCount;
    private GameObject altupArrow;
    private float speed;
    /// <summary>
    /// Velocity saved by stopAirplaneMotion and restored by startAirplaneMotion.
    /// </summary>
    private Vector3 lastSpeed;
    private GameObject altitudeLamp;
    private GameObject fuelLamp;
    private GameObject altitudeDigits;
    private GameObject fuelLvl;
    private GameObject radar;
    private GameObject roll_back;
    private GameObject radar_points;
    private GameObject compass;
    private GameObject engine;
    private GameObject speedSlider;
    private GameObject landinggearoffBtn;
    private GameObject visor_left;
    private GameObject visor_right;

    /// <summary>
    /// Lifetime distance and target totals loaded at StartGame; the current run's figures are added
    /// to them when saving.
    /// </summary>
    public int countKm;
    public int countTargets;

    private void Awake()
    {
    }

    public Text advText;
    public Image advImg;
    /// <summary>
    /// Set once the see-also button's text and image have been filled in.
    /// </summary>
    public static bool buttonLoaded;
    /// <summary>
    /// Analytics and ads start first, then UI objects are looked up by name before any of them is
    /// hidden, because GameObject.Find only returns active objects.
    /// </summary>
    void Start()
    {
        googleAnalytics = ads.GetComponent<GoogleAnalyticsV3>();
        googleAnalytics.StartSession();
        ads.GetComponent<AdmobController>().Init(true);

        camStartPosition = SFun.getParentGameObject(gameObject, 1).transform.position;

        cabin = SFun.getChildGameObject(GetComponent<ScreenController>().gameUI, "cabin");
        speedArrow = GameObject.Find("speedometer_arrow");
        speedText = GameObject.Find("speedometer_score_text");
        speedSlider = GameObject.Find("forceSlider");
        altupArrow = GameObject.Find("altup_arrow");
        altupText = GameObject.Find("altup_text");
        targetsCount = GameObject.Find("targets_count");
        altitudeLamp = SFun.getChildGameObject(cabin, "altitude_lamp");
        fuelLamp = GameObject.Find("fuel_lamp");
        altitudeDigits = GameObject.Find("altitude_digits");
        radar = GameObject.Find("radar");
        roll_back = GameObject.Find("roll_back");
        radar_points = GameObject.Find("radar_points");
        compass = GameObject.Find("compass");
        engine = GameObject.Find("engineoff");
        fuelLvl = GameObject.Find("fuel_level");
        landinggearoffBtn = GameObject.Find("landinggearoff_btn");
        visor_left = GameObject.Find("visor_left");
        visor_right = GameObject.Find("visor_right");

        // Both warning lamps start hidden; Update shows them when altitude or fuel crosses its
        // threshold.
        fuelLamp.SetActive(false);
        altitudeLamp.SetActive(false);
        // The z size of the start plane terrain is the distance past which Update clears
        // startGame.
        startPlane_size = SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen, "startPlane").GetComponent<Terrain>().terrainData.size;

        // Relies on audioSources carrying at least five AudioSource components, in the order alt,
        // click, end, fuel, landing.
        AudioSource[] all_audio_sources = audioSources.GetComponents<AudioSource>();
        altS = all_audio_sources[0];
        clickS = all_audio_sources[1];
        endS = all_audio_sources[2];
        fuelS = all_audio_sources[3];
        landingS = all_audio_sources[4];

        mainCam = SFun.getParentGameObject(gameObject, 1);

        // Runs after the audio fields are assigned, since it mutes or unmutes them.
        checkSound();
		
		// Both are static events; the handlers are in place before LoadButton starts loading the
		// button.
		WazzappsAds.AdClosed += WazzappsAds_AdClosed;
		
		WazzappsAds.ButtonLoaded += WazzappsAds_ButtonLoaded;
		WazzappsAds.LoadButton();
    }
	
	void WazzappsAds_ButtonLoaded()
	{
        advText.text = WazzappsAds.SeeAlsoButton.Text;
        Texture2D texture = WazzappsAds.SeeAlsoButton.Texture;
        // The sprite covers the whole texture, with its pivot at the centre.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        advImg.sprite = sprite;
        buttonLoaded = true;
    }
	
	/// <summary>
	/// Once the ad shown by Back closes, this does what Back does directly when no ad is ready.
	/// </summary>
	void WazzappsAds_AdClosed()
	{
		Reset();
        GetComponent<ScreenController>().ShowStartScreen();
        GetComponent<ScreenController>().CloseSoundMenu();
	}

    private void setTrainDisplay()
    {
    }

    /// <summary>
    /// Places the next target ahead of the camera's start position and adds its radar dot, widening
    /// the random spread as countTarget grows.
    /// </summary>
    private void addTarget()
    { 
        Vector3 newPos = camStartPosition;
        countTarget++;
        // With countTarget 5 both areas are 100; with countTarget 15 and positionLimit 200 the
        // height area caps at 200 and the side area is 300.
        int heightArea = countTarget * 20;

        int sideArea = countTarget * 20;

        if (sideArea > positionLimit*2) {
            sideArea = positionLimit*2;
        }

        if (heightArea > positionLimit)
        {
            heightArea = positionLimit;
        }
       
        // The upper bound of integer Random.Range is exclusive, so the offset runs from -heightArea
        // to heightArea-1.
        int offsetY = Random.Range(-heightArea, heightArea);
        int offsetX = Random.Range(-sideArea, sideArea);
        newPos.x += offsetX;
        float pullBack;

        // pullBack steps up by 0.1 for every ten targets past the tenth and stops at 0.7 once
        // countTarget is above 70.
        if (countTarget > 70) {
            pullBack = 0.7f;
        }else if (countTarget > 60) {
            pullBack = 0.6f;
        }else if (countTarget > 50) {
            pullBack = 0.5f;
        }else if (countTarget > 40) {
            pullBack = 0.4f;
        }else if (countTarget > 30) {
            pullBack = 0.3f;
        }else if (countTarget > 20) {
            pullBack = 0.2f;
        }else if (countTarget > 10) {
            pullBack = 0.1f;
        } else{
            pullBack = 0f;
        }


        // Each target sits one farConst further along z, pulled back by farConst times pullBack so
        // the gaps shrink as the run goes on. With farConst 1200 and startOffset 500, target 5 is
        // at z+6500 and target 25 is at 30000 - 240 + 500 = z+30260.
        newPos.z += countTarget * farConst - farConst * pullBack + startOffset;
        // With altitude 900 and heightArea 100, the target's y falls between 800 and 899 above the
        // start height.
        newPos.y += altitude + offsetY;

        GameObject newObj = Instantiate(newTarget, newPos, Quaternion.identity) as GameObject;
        // The target is parented to the game screen and scaled to 30; Reset destroys it
        // explicitly.
        newObj.transform.parent = GetComponent<ScreenController>().gameScreen.transform;
        newObj.transform.localScale = new Vector3(30, 30, 30);
        allTargets.Add(newObj);

        // The dot starts at the radar centre; Update moves it every frame.
        GameObject newRadarPoint = Instantiate(newPoint, Vector3.zero, Quaternion.identity) as GameObject;
        newRadarPoint.transform.parent = radar_points.transform;
        newRadarPoint.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        // Sibling index 0 puts the new dot first among radar_points' children, so it draws beneath
        // the dots already there.
        newRadarPoint.transform.SetSiblingIndex(0);
        allPoints.Add(newRadarPoint);

        // Only the run's first target turns green here; each later one is turned green by Update
        // when the one before it is collected.
        if (countTarget == 1)
        {
            allTargets[0].GetComponent<SpriteRenderer>().color = greenColor;
            allPoints[0].GetComponent<Image>().color = greenColor;
        }
    }

    /// <summary>
    /// Applies the saved sound setting: 0 unmutes and 1 mutes the five effect sources, and the
    /// sound icon uses soundS 0 or 1, or 2 or 3 on a Russian system.
    /// </summary>
    private void checkSound() {
        if (PlayerPrefs.GetInt("disablesound") == 0)
        {
            altS.mute = false;
            clickS.mute = false;
            endS.mute = false;
            fuelS.mute = false;
            landingS.mute = false;
            if (Application.systemLanguage.ToString().Equals("Russian"))
            {
                SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu, "sound").GetComponent<Image>().sprite = soundS[2];
            }
            else {
                SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu, "sound").GetComponent<Image>().sprite = soundS[0];
            }
        }
        else if (PlayerPrefs.GetInt("disablesound") == 1)
        {
            altS.mute = true;
            clickS.mute = true;
            endS.mute = true;
            fuelS.mute = true;
            landingS.mute = true;
            // The engine source is muted only on this branch; it is unmuted later by
            // startAirplaneMotion when the setting is 0.
            airplane.GetComponent<AirplaneAudio>().m_EngineSoundSource.mute = true;
            if (Application.systemLanguage.ToString().Equals("Russian"))
            {
                SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu, "sound").GetComponent<Image>().sprite = soundS[3];
            }
            else
            {
                SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu, "sound").GetComponent<Image>().sprite = soundS[1];
            }
        }
    }

    /// <summary>
    /// Flips the setting: 0 becomes 1, and any other value becomes 0.
    /// </summary>
    public void EnableSound() {
        if (PlayerPrefs.GetInt("disablesound") == 0)
        {
            PlayerPrefs.SetInt("disablesound", 1);
        }
        else {
            PlayerPrefs.SetInt("disablesound", 0);
        }
        checkSound();
    }

    /// <summary>
    /// Each frame runs Escape handling, target and radar updates with the hit test, the altitude
    /// gauge and warnings, the loss checks, fuel drain, distance records, clouds, the speed dial,
    /// and then the tutorial triggers.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            // Escape during play goes through Back; on the start screen it quits.
            if (!GetComponent<ScreenController>().startScreen.activeSelf)
            {
                Back();
            }else { 
                Application.Quit();
            }
        }
        speed = airplane.GetComponent<AirplaneController>().ForwardSpeed;

        if (allTargets.Count > 0)
        {
            for (int i = 0; i < allTargets.Count; i++)
            {
                if (allTargets[i] != null)
                {
                    // Each target copies the camera's pitch and yaw with no roll, so its sprite
                    // faces the camera.
                    allTargets[i].transform.rotation = Quaternion.Euler(mainCam.transform.rotation.eulerAngles.x, mainCam.transform.rotation.eulerAngles.y, 0);

                    // These three rotations do not depend on i. The roll dial turns opposite to
                    // camera roll, and the radar and compass turn with heading; they only update
                    // while at least one target exists.
                    roll_back.transform.rotation = Quaternion.Euler(0f, 0f, -mainCam.transform.rotation.eulerAngles.z);
                    radar_points.transform.rotation = Quaternion.Euler(0f, 0f, mainCam.transform.rotation.eulerAngles.y);
                    compass.transform.rotation = Quaternion.Euler(0f, 0f, mainCam.transform.rotation.eulerAngles.y);

                    RectTransform pointTransform = allPoints[i].GetComponent<RectTransform>();
                    RectTransform radarTransform = radar.GetComponent<RectTransform>();

                    // Green marks the current target, and only that target drives the climb or
                    // descend readout.
                    if (allTargets[i].GetComponent<SpriteRenderer>().color == greenColor)
                    {
                        float altUpValue = mainCam.transform.position.y - allTargets[i].transform.position.y;

                        // Mathf.Sign returns 1 for zero, so a camera level with or above the
                        // target shows altDown, and a camera below it shows altUp.
                        if ((Mathf.Sign(altUpValue) < 0))
                        {
                            altupArrow.GetComponent<Image>().sprite = altUp;
                        }
                        else { altupArrow.GetComponent<Image>().sprite = altDown; }

                        // The int cast applies before the multiply: a gap of 123.7 shows as 1230.
                        altupText.GetComponent<Text>().text = ((int)Mathf.Abs(altUpValue) * 10).ToString();
                    }

                    // With the target 1200 ahead, farConst 1200 and a radar 200 high, radarZ is
                    // -100. The clamp then limits it to -66.7, giving an anchor of 0.667 and a dot
                    // 66.7 above centre.
                    float radarZ = (mainCam.transform.position.z - allTargets[i].transform.position.z) / farConst * radarTransform.rect.height / 2;
                    float radarX = (mainCam.transform.position.x - allTargets[i].transform.position.x) / farConst * radarTransform.rect.width / 2;
                    radarX = Mathf.Clamp(radarX, -radarTransform.rect.width / 3, radarTransform.rect.width/ 3);
                    radarZ = Mathf.Clamp(radarZ, -radarTransform.rect.height / 3, radarTransform.rect.height/ 3);

                    Vector2 radarAnchors = new Vector2((-radarX) / radarTransform.rect.width * 2, (-radarZ) / radarTransform.rect.height * 2);

                    // After the clamp each axis is at most 2/3, which keeps the dot inside the
                    // radar circle.
                    radarAnchors = radarAnchors.magnitude > 1.0f ? radarAnchors.normalized : radarAnchors;
                    pointTransform.anchoredPosition = new Vector2(radarAnchors.x * radarTransform.rect.width / 2, radarAnchors.y * radarTransform.rect.height / 2);

                    Vector2 size = allTargets[i].GetComponent<SpriteRenderer>().bounds.size;

                    // A hit needs the camera's z to be within areaConst past the target's z, and
                    // its x and y to be within half the sprite size plus areaConst. For example, a
                    // 30-wide sprite with areaConst 20 gives an x window of ±35.
                    if (mainCam.transform.position.z > allTargets[i].transform.position.z)
                    {
                        if (mainCam.transform.position.z < allTargets[i].transform.position.z + areaConst)
                        {
                            if (mainCam.transform.position.x > allTargets[i].transform.position.x - (size.x / 2) - areaConst)
                            {
                                if (mainCam.transform.position.x < allTargets[i].transform.position.x + (size.x / 2) + areaConst)
                                {
                                    if (mainCam.transform.position.y > allTargets[i].transform.position.y - (size.y / 2) - areaConst)
                                    {
                                        if (mainCam.transform.position.y < allTargets[i].transform.position.y + (size.y / 2) + areaConst)
                                        {
                                            // A later target than the current one is passed over:
                                            // it is only logged and stays in place.
                                            if (i > countRecord)
                                            {
                                                Debug.Log("fail");
                                            }
                                            else
                                            {
                                                Debug.Log("target");
                                                allFuel += 10;

                                                countRecord++;

                                                // The lifetime target total is saved on every hit,
                                                // not only at the end of the run.
                                                PlayerPrefs.SetInt("alltarget", countTargets + countRecord);

                                                targetsCount.GetComponent<Text>().text = countRecord.ToString();

                                                SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu, "record_targets_current").GetComponent<Text>().text = countRecord.ToString();


                                                // The destroyed entries stay in the lists, and the
                                                // null check above skips them on later frames.
                                                Destroy(allTargets[i]);
                                                Destroy(allPoints[i]);
                                                // Entry i+1 always exists here, because countTarget
                                                // equals startTargetCount plus countRecord.
                                                allTargets[i + 1].GetComponent<SpriteRenderer>().color = greenColor;
                                                allPoints[i + 1].GetComponent<Image>().color = greenColor;

                                                // Adding one target per hit keeps the number of
                                                // uncollected targets ahead constant.
                                                addTarget();
                                                //у дальнего спрайта поменять цвет
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // The first frame stretches the digits strip to the mask height times digits_aspectRatio.
        // A mask 100 high gives a strip 840 high and a startAltitude of 420 - 37.8 = 382.2.
        if (startAltitude == 0)
        {
            mask_size = SFun.getSizeGameObjectChild(GameObject.Find("altitude"), GameObject.Find("altitude_mask"));
            mask_size.y = mask_size.y * digits_aspectRatio;
            altitudeDigits.GetComponent<RectTransform>().sizeDelta = new Vector2(mask_size.x, mask_size.y);
            startAltitude = mask_size.y / 2 - mask_size.y * 0.045f;
        }

        // The strip scrolls by half its height for each altitude of climb. With a strip 840 high
        // and altitude 900, a camera at y 900 gives digitsY = 382.2 - 420 = -37.8, clamped within
        // ±382.2.
        float digitsY = Mathf.Clamp(startAltitude - ((mask_size.y / 2) * mainCam.transform.position.y / altitude), -startAltitude, startAltitude);
        altitudeDigits.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -digitsY);
        if (startGame)
        {
            // Once the camera passes the start plane's length, the altitude warnings below take
            // effect.
            if (mainCam.transform.position.z > startPlane_size.z)
            {
                startGame = false;
            }
        }

        if (!startGame)
        {
            // Warnings are suppressed while the end menu is showing.
            if (!GetComponent<ScreenController>().endGame.activeSelf)
            {
                if (mainCam.transform.position.y < lowAltitude)
                {
                    altitudeLamp.SetActive(true);

                    if (!altS.isPlaying)
                    {
                        altS.Play();
                    }
                    // Tutorial 9 freezes the plane the first time it flies too low while no
                    // tutorial is open; tutorial 8 does the same for flying too high.
                    if (PlayerPrefs.GetInt("tutor9") == 0 && !GetComponent<ScreenController>().tutorialMenu.activeSelf)
                    {
                        stopAirplaneMotion();

                        GetComponent<TutorialController>().showTutor(9, TutorialController.tutorText[8], "cabin", "altitude");
                        GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
                    }
                }
                else
                {
                    if (mainCam.transform.position.y > highAltitude)
                    {
                        altitudeLamp.SetActive(true);

                        if (!altS.isPlaying)
                        {
                            altS.Play();
                        }
                        if (PlayerPrefs.GetInt("tutor8") == 0 && !GetComponent<ScreenController>().tutorialMenu.activeSelf)
                        {
                            stopAirplaneMotion();

                            GetComponent<TutorialController>().showTutor(8, TutorialController.tutorText[7], "cabin", "altitude");
                            GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
                        }
                    }
                    else
                    {
                        // Inside the normal band, the lamp and alarm are turned off only while the
                        // cabin child "altitude_l" is active.
                        if (SFun.getChildGameObject(cabin, "altitude_l").activeSelf)
                        {
                            altitudeLamp.SetActive(false);

                            if (altS.isPlaying)
                            {
                                altS.Stop();
                            }
                        }
                    }
                }
            }
        }

        // Crossing either hard limit outside the start screen ends the run without the continue
        // option.
        if (!GetComponent<ScreenController>().startScreen.activeSelf && !endGame)
        {
            if (mainCam.transform.position.y < lowAltitudeLimit || mainCam.transform.position.y > highAltitudeLimit)
            {
                loseGame();
            }
        }

        if (!GetComponent<ScreenController>().startScreen.activeSelf && !endGame && !engineOff)
        {
            if (allFuel > 0)
            {
                // The end menu can be open while fuel is above zero only after continueClick
                // refills it; this closes the menu and restores the saved velocity.
                if (GetComponent<ScreenController>().endGame.activeSelf) {
                    GetComponent<ScreenController>().CloseEndMenu();
                    startAirplaneMotion();
                }

                // The sprite index is the fuel divided by 10 and rounded down, capped at 8: 35
                // shows fuelLevel[3], anything from 80 up shows fuelLevel[8], and below 10 shows
                // fuelLevel[0] with the lamp.
                float fuelPerSprite = 10;
                if (allFuel < 1 * fuelPerSprite)
                {
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[0];
                    // The lamp check means the tutorial and alarm start once per dip below 10, not
                    // every frame.
                    if (allFuel < 10 && !fuelLamp.activeSelf)
                    {
                        fuelLamp.SetActive(true);
                        if (PlayerPrefs.GetInt("tutor7") == 0)
                        {
                            stopAirplaneMotion();

                            GetComponent<TutorialController>().showTutor(7, TutorialController.tutorText[6], "cabin", "fuel");
                            GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
                        }
                        if (!fuelS.isPlaying)
                        {
                            fuelS.Play();
                        }
                    }
                }
                else if (allFuel < 2 * fuelPerSprite)
                {
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[1];
                    fuelLamp.SetActive(false);
                    if (fuelS.isPlaying)
                    {
                        fuelS.Stop();
                    }
                }
                else if (allFuel < 3 * fuelPerSprite)
                {
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[2];
                    fuelLamp.SetActive(false);
                    if (fuelS.isPlaying)
                    {
                        fuelS.Stop();
                    }
                }
                else if (allFuel < 4 * fuelPerSprite)
                {
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[3];
                    fuelLamp.SetActive(false);
                    if (fuelS.isPlaying)
                    {
                        fuelS.Stop();
                    }
                }
                else if (allFuel < 5 * fuelPerSprite)
                {
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[4];
                    fuelLamp.SetActive(false);
                    if (fuelS.isPlaying)
                    {
                        fuelS.Stop();
                    }
                }
                else if (allFuel < 6 * fuelPerSprite)
                {
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[5];
                    fuelLamp.SetActive(false);
                    if (fuelS.isPlaying)
                    {
                        fuelS.Stop();
                    }
                }
                else if (allFuel < 7 * fuelPerSprite)
                {
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[6];
                    fuelLamp.SetActive(false);
                    if (fuelS.isPlaying)
                    {
                        fuelS.Stop();
                    }
                }
                else if (allFuel < 8 * fuelPerSprite)
                {
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[7];
                    fuelLamp.SetActive(false);
                    if (fuelS.isPlaying)
                    {
                        fuelS.Stop();
                    }
                }
                else { fuelLvl.GetComponent<Image>().sprite = fuelLevel[8]; fuelLamp.SetActive(false);
                    if (fuelS.isPlaying)
                    {
                        fuelS.Stop();
                    }
                }

                // One unit drains per second of frame time; clamping at 0 sends the next frame
                // into the out-of-fuel branch.
                allFuel -= Time.deltaTime;

                if (allFuel < 0) {
                    allFuel = 0;
                }

            }
            else {
                // Running out of fuel is the only way loseGame gets ad set to true, which shows
                // the continue button.
                loseGame(true);
            } }

        // On the start screen both alarms are kept silent.
        if (GetComponent<ScreenController>().startScreen.activeSelf)
        {
            if (altS.isPlaying)
            {
                altS.Stop();
            }
            if (fuelS.isPlaying)
            {
                fuelS.Stop();
            }
        }

        // Whole kilometres from the world origin along z: z 2500 gives 2. The best single-run
        // distance is only ever raised.
        int currkm = (int)(mainCam.transform.position.z / 1000);

        if (currkm > PlayerPrefs.GetInt("countkm")) {
            PlayerPrefs.SetInt("countkm", currkm);
        }

        // Lifetime distance is the total loaded at StartGame plus this run's kilometres.
        int sum_km = countKm + currkm;

        // The lifetime distance is the total loaded at StartGame plus the current run. Like the
        // best distance it is only ever raised, so the frames before the first run and after
        // Reset, where that sum is zero or stale, leave the saved total as it is.
        if (sum_km > PlayerPrefs.GetInt("allkm")) {
            PlayerPrefs.SetInt("allkm", sum_km);
        }

        string km;
        // The distance suffix follows the system language.
        if (Application.systemLanguage.ToString().Equals("Russian"))
        {
            km = " км";
        }
        else {
            km = " km";
        }
        SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu, "record_km_current").GetComponent<Text>().text = currkm.ToString()+km;

        // The cloud generator receives the camera position every frame.
        cloudGen.GetComponent<CloudGenerator>().generateClouds(false, mainCam.transform.position);

        // The dial is left alone while the rigidbody is frozen, which in this class only
        // stopAirplaneMotion does.
        if (!airplane.GetComponent<Rigidbody>().constraints.ToString().Equals("FreezeAll"))
        {
            rotateArrows();
        }

        //tutorials
        if (PlayerPrefs.GetInt("tutor1") != 0 && PlayerPrefs.GetInt("tutor2") == 0) {
            // Once tutorial 1 is done, tutorial 2 closes as soon as the joystick moves more than
            // 0.2 on either axis.
            if (Mathf.Abs(GameObject.Find("backImg").GetComponent<VirtualJoystick>().Horizontal()) > 0.2f || Mathf.Abs(GameObject.Find("backImg").GetComponent<VirtualJoystick>().Vertical()) > 0.2f)
            {
                if (PlayerPrefs.GetInt("tutor2") == 0)
                {
                    GetComponent<TutorialController>().closeTutor();
                }
            }
        }

        // Tutorial 3 closes when the force slider rises above -0.5; Reset puts the slider at -1.
        if (PlayerPrefs.GetInt("tutor2") != 0 && PlayerPrefs.GetInt("tutor3") == 0 && GameObject.Find("forceSlider").GetComponent<Slider>().value > -0.5f)
        {
            if (PlayerPrefs.GetInt("tutor3") == 0)
            {
                GetComponent<TutorialController>().closeTutor();
            }
        }
        // Tutorial 4 pauses the plane once it is above 100 and past z 500, and hides the start
        // plane and road. Its tutorial button is disabled, so the landing gear button is what
        // closes it.
        if (PlayerPrefs.GetInt("tutor4") == 0)
        {
            if (mainCam.transform.position.y > 100)
            {
                if (mainCam.transform.position.z > 500 && !GetComponent<ScreenController>().tutorialMenu.activeSelf)
                {
                    stopAirplaneMotion();

                    GetComponent<TutorialController>().showTutor(4, TutorialController.tutorText[3], "cabin", "landinggearoff");
                    GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = false;

                    SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen, "startPlane").SetActive(false);
                    SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen, "road").SetActive(false);
                }
            }
        }
        // Tutorial 5 highlights six cockpit instruments with the same text, one showTutor call
        // each.
        if (PlayerPrefs.GetInt("tutor4") != 0 && PlayerPrefs.GetInt("tutor5") == 0)
        {
            if (mainCam.transform.position.y > 100)
            {
                if (mainCam.transform.position.z > 1000 && !GetComponent<ScreenController>().tutorialMenu.activeSelf)
                {
                    stopAirplaneMotion();

                    GetComponent<TutorialController>().showTutor(5, TutorialController.tutorText[4], "cabin", "speedometer");
                    GetComponent<TutorialController>().showTutor(5, TutorialController.tutorText[4], "cabin", "radar");
                    GetComponent<TutorialController>().showTutor(5, TutorialController.tutorText[4], "cabin", "fuel");
                    GetComponent<TutorialController>().showTutor(5, TutorialController.tutorText[4], "cabin", "roll");
                    GetComponent<TutorialController>().showTutor(5, TutorialController.tutorText[4], "cabin", "altitude");
                    GetComponent<TutorialController>().showTutor(5, TutorialController.tutorText[4], "cabin", "compass_back");
                    GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
                }
            }
        }
        if (PlayerPrefs.GetInt("tutor5") != 0 && PlayerPrefs.GetInt("tutor6") == 0)
        {
            // Tutorial 6 fires past z 1500 with no height condition and highlights the remaining
            // controls.
            if (mainCam.transform.position.z > 1500 && !GetComponent<ScreenController>().tutorialMenu.activeSelf)
            {
                stopAirplaneMotion();

                GetComponent<TutorialController>().showTutor(6, TutorialController.tutorText[5], "cabin", "landinggearoff");
                GetComponent<TutorialController>().showTutor(6, TutorialController.tutorText[5], "root2", "menu");
                GetComponent<TutorialController>().showTutor(6, TutorialController.tutorText[5], "cabin", "visor_left");
                GetComponent<TutorialController>().showTutor(6, TutorialController.tutorText[5], "cabin", "visor_right");
                GetComponent<TutorialController>().showTutor(6, TutorialController.tutorText[5], "cabin", "cabin_top");
                GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;

            }
        }
    }

    /// <summary>
    /// Shows the end menu, freezes the plane, updates the best target record and silences the
    /// alarms; ad decides whether the continue button appears.
    /// </summary>
    void loseGame(bool ad = false) {

        // The end menu check makes repeated calls while the menu is open do nothing.
        if (!GetComponent<ScreenController>().endGame.activeSelf)
        {
            GetComponent<ScreenController>().ShowEndMenu();
            stopAirplaneMotion();

            // The best target count is raised only by a strictly higher count, and the "newrecord"
            // badge follows that result.
            if (countRecord > PlayerPrefs.GetInt("counttarget"))
            {
                PlayerPrefs.SetInt("counttarget", countRecord);
                SFun.getChildGameObject(GetComponent<ScreenController>().endGame, "newrecord").SetActive(true);
            }
            else
            {
                SFun.getChildGameObject(GetComponent<ScreenController>().endGame, "newrecord").SetActive(false);
            }


            SFun.getChildGameObject(GetComponent<ScreenController>().endGame, "share_best").GetComponent<Text>().text = PlayerPrefs.GetInt("counttarget").ToString();
            SFun.getChildGameObject(GetComponent<ScreenController>().endGame, "share_result").GetComponent<Text>().text =  countRecord.ToString();

            if (ad)
            {
                SFun.getChildGameObject(GetComponent<ScreenController>().endGame, "continue").SetActive(true);
                if (PlayerPrefs.GetInt("tutor10") == 0 && !GetComponent<ScreenController>().tutorialMenu.activeSelf)
                {
                    // Tutorials 10 and 11 are shown through the coroutine with zero delay, which
                    // waits until the next frame; 11 only follows once 10 has been seen.
                    StartCoroutine(showTutor(10, "continue", 0.0f));
                }
                if (PlayerPrefs.GetInt("tutor10") != 0 && PlayerPrefs.GetInt("tutor11") == 0 && !GetComponent<ScreenController>().tutorialMenu.activeSelf)
                {
                    StartCoroutine(showTutor(11, "share", 0.0f));
                }
            }
            else {
                SFun.getChildGameObject(GetComponent<ScreenController>().endGame, "continue").SetActive(false);
            }

            if (altS.isPlaying)
            {
                altS.Stop();
            }
            if (fuelS.isPlaying)
            {
                fuelS.Stop();
            }

            // endGame blocks Update's loss checks and fuel drain until continueClick or Reset
            // clears it.
            endGame = true;
            Debug.Log("endgame");
        }
    }

    /// <summary>
    /// Saves the current velocity before freezing, so startAirplaneMotion can resume with the same
    /// speed.
    /// </summary>
    public void stopAirplaneMotion() {
        lastSpeed = airplane.GetComponent<AirplaneController>().m_Rigidbody.velocity;

        airplane.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        airplane.GetComponent<AirplaneAudio>().m_EngineSoundSource.mute = true;
    }

    /// <summary>
    /// Restores lastSpeed. Without a preceding stop this is the last saved velocity, or zero after
    /// Reset.
    /// </summary>
    public void startAirplaneMotion()
    {
        airplane.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        if (PlayerPrefs.GetInt("disablesound") == 0)
        {
            airplane.GetComponent<AirplaneAudio>().m_EngineSoundSource.mute = false;
        }
        airplane.GetComponent<AirplaneController>().m_Rigidbody.velocity = lastSpeed;
    }

    /// <summary>
    /// Toggles the engine flag and its button sprite; the first start also closes tutorial 1.
    /// </summary>
    public void engineOffClick() {

        if (engineOff)
        {
            engineOff = false;
            if (PlayerPrefs.GetInt("tutor1") == 0) {
                GetComponent<TutorialController>().closeTutor();
            }
            GameObject.Find("engineoff").GetComponent<Image>().sprite = engineStartOn;
        }
        else {
            engineOff = true;
            GameObject.Find("engineoff").GetComponent<Image>().sprite = engineStartOff;
        }
    }

    /// <summary>
    /// The end menu's continue after running out of fuel: an ad, then the starting fuel back.
    /// Update then closes the end menu and starts the plane again.
    /// </summary>
    public void continueClick() {
        // Clearing endGame lets Update's fuel branch run again, and that branch then closes the
        // end menu and resumes motion.
        ads.GetComponent<AdmobController>().Show(0.0f);
        allFuel = 90;
        endGame = false;
    }

    public void landingGearOffClick() {
        // The landing branches apply only below lowAltitude at a speed under 300; otherwise the
        // toggle just swaps the sprite and plays the sound.
        float speed_limit = 300;
      
        if (landingGearOff)
        {
            landingGearOff = false;
            landinggearoffBtn.GetComponent<Image>().sprite = landingOn;

            // Going from true to false near the ground, the plane's position is reset, motion
            // resumes, and the plane is raised by one unit.
            if (mainCam.transform.position.y < lowAltitude && speed < speed_limit) {
                airplane.GetComponent<ResetPosition>().DelayedReset(0);
                startAirplaneMotion();
                Vector3 planepos = airplane.transform.position;
                planepos.y += 1;
                airplane.transform.position = planepos;
            }

            if (!landingS.isPlaying)
            {
                landingS.Play();
            }           
        }
        else {
            landingGearOff = true;
            landinggearoffBtn.GetComponent<Image>().sprite = landingOff;

            // Going from false to true near the ground freezes the plane and lowers it by one
            // unit.
            if (mainCam.transform.position.y < lowAltitude && speed < speed_limit)
            {
                stopAirplaneMotion();

                Vector3 planepos = airplane.transform.position;
                planepos.y -= 1;
                airplane.transform.position = planepos;
            }
            else {
                // Otherwise, while tutorial 4 is pending, this press is what resumes the plane
                // frozen by that tutorial and closes it.
                if (PlayerPrefs.GetInt("tutor4") == 0)
                {
                    startAirplaneMotion();
                    GetComponent<TutorialController>().closeTutor();
                }
            }

            if (!landingS.isPlaying)
            {
                landingS.Play();
            }
        }
    }

    /// <summary>
    /// Each visor toggles on whether its current sprite name contains "open": the left visor swaps
    /// between visors 0 and 1, the right between 2 and 3.
    /// </summary>
    public void visorClick(string pos) {

        if (pos.Equals("left"))
        {
            Image img = visor_left.GetComponent<Image>();
            if (img.sprite.name.Contains("open"))
            {
                img.sprite = visors[0];
            }
            else {
                img.sprite = visors[1];
            }
        }
        else {
            Image img = visor_right.GetComponent<Image>();
            if (img.sprite.name.Contains("open"))
            {
                img.sprite = visors[2];
            }
            else
            {
                img.sprite = visors[3];
            }
        }
    }

    void rotateArrows() {
      
        if (speedArrow != null)
        {
            // The needle turns 2.2 degrees clockwise per unit of speed, so a speed of 100 gives
            // -220 degrees.
            speedArrow.transform.rotation = Quaternion.Euler(0f, 0f, -speed*2.2f);
        }

        // The int cast applies before the multiply: a speed of 45.6 shows as 450.
        speedText.GetComponent<Text>().text = ((int)speed * 10f).ToString();
    }

    /// <summary>
    /// Starts a run from the start screen: closes any tutorial, releases the plane, loads lifetime
    /// totals, fills in clouds and places the first targets.
    /// </summary>
    public void StartGame() {

        GetComponent<TutorialController>().endTutor = false;
        GetComponent<TutorialController>().closeTutor();

        startAirplaneMotion();

        // The totals are read before play so Update can add this run's figures to them.
        countKm = PlayerPrefs.GetInt("allkm");
        countTargets = PlayerPrefs.GetInt("alltarget");

        cloudGen.GetComponent<CloudGenerator>().generateClouds(true, mainCam.transform.position);
        for (int i = 0; i < startTargetCount; i++)
        {
            addTarget();
        }

        // Tutorial 1 points at the engine button with its tutorial button disabled, so starting
        // the engine is what closes it.
        if (PlayerPrefs.GetInt("tutor1") == 0)
        {
            GetComponent<TutorialController>().showTutor(1, TutorialController.tutorText[0], "cabin", "engineoff");
            GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = false;
        }
    }

    /// <summary>
    /// Waits, then shows the tutorial whose text sits at index tutor - 1 under the "root" parent,
    /// with its button enabled.
    /// </summary>
    IEnumerator showTutor(int tutor,string name, float time) {
        yield return new WaitForSeconds(time);
        GetComponent<TutorialController>().showTutor(tutor, TutorialController.tutorText[tutor - 1], "root", name);
        GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
    }

    public void Back()
    {
        // This component is fetched from its own GameObject. If an ad is ready, the reset happens
        // later in WazzappsAds_AdClosed.
        if (GetComponent<MainController>().wazzapsAds.isAdReady)
        {
            WazzappsAds.ShowAd();
        }
        else
        {
            Reset();
            GetComponent<ScreenController>().ShowStartScreen();
            GetComponent<ScreenController>().CloseSoundMenu();
            GetComponent<ScreenController>().showAd();
        }
    }

    /// <summary>
    /// Returns everything to the pre-run state so StartGame can begin again with countTarget at 0.
    /// </summary>
    void Reset()
    {
        if (allTargets.Count > 0)
        {
            for (int i = 0; i < allTargets.Count; i++)
            {
                if (allTargets[i] != null)
                {
                    Destroy(allTargets[i]);
                }
            }
        }
        // The lists are cleared after destroying their objects, so target indices restart from 0
        // in the next run.
        allTargets.Clear();

        if (allPoints.Count > 0) {
            for (int i = 0; i < allPoints.Count; i++)
            {
                if (allPoints[i] != null)
                {
                    Destroy(allPoints[i]);
                }
            }
        }
        allPoints.Clear();

        if (altS.isPlaying)
        {
            altS.Stop();
        }
        if (endS.isPlaying)
        {
            endS.Stop();
        }
        if (fuelS.isPlaying)
        {
            fuelS.Stop();
        }
        if (landingS.isPlaying)
        {
            landingS.Stop();
        }
        rotateArrows();

        GetComponent<TutorialController>().endTutor = false;
        GetComponent<TutorialController>().closeTutor();
        // Resets the plane and removes generated terrain and clouds; StartGame rebuilds the
        // clouds.
        airplane.GetComponent<ResetPosition>().DelayedReset(0);
        terrainGen.GetComponent<TerrainGenerator>().destroyAll();
        cloudGen.GetComponent<CloudGenerator>().deleteAllClouds();

        countTarget = 0;
        countRecord = 0;
        targetsCount.GetComponent<Text>().text = "0";
        speedText.GetComponent<Text>().text = "0";
        // -1 is below tutorial 3's -0.5 threshold, so that tutorial cannot close until the slider
        // moves.
        speedSlider.GetComponent<Slider>().value = -1;
        allFuel = 90;
        altitudeLamp.SetActive(false);
        fuelLamp.SetActive(false);
        airplane.GetComponent<AirplaneAudio>().engineSound = 0;

        GetComponent<ScreenController>().endGame.SetActive(false);

        SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen, "startPlane").SetActive(true);
        SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen, "road").SetActive(true);

        // These static flags match a fresh run: on the start plane, not ended, engine off and
        // landingGearOff false.
        startGame = true;
        endGame = false;
        engineOff = true;
        landingGearOff = false;
        lastSpeed = Vector3.zero;

        altitudeDigits.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, startAltitude);
        // The full-fuel sprite matches the 90 units restored above.
        fuelLvl.GetComponent<Image>().sprite = fuelLevel[8];
        engine.GetComponent<Image>().sprite = engineStartOff;
        landinggearoffBtn.GetComponent<Image>().sprite = landingOn;
    }
}
