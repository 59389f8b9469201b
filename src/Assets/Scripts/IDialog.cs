/*
 * Runs a dialog screen: it shows speaker portraits, speech bubbles cloned from named pattern
 * objects, a full-screen HDialog panel, and three kinds of question: a choice list (also used for
 * true/false), a swipeable carousel of textures, and an identikit whose parts each cycle through
 * textures. Start turns the inspector arrays into name-keyed dictionaries and picks the
 * interactive camera by screen aspect ratio. After each Show* call, the matching Update* must be
 * called once per frame; it returns -1 or null until the player makes a choice. The carousel and
 * identikit share one set of press, touch and swipe fields. Voice playback through SoundManager is
 * tracked in shared fields, which also drive a mouth object that opens and closes from the audio
 * spectrum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class IDialog : MonoBehaviour
{
    public Camera renderCamera;
    public Camera[] interactiveCameras;
    /// <summary>
    /// Aspect ratios matched by index to interactiveCameras, each given as long side over short
    /// side. There must be at least as many entries as cameras.
    /// </summary>
    public float[] interactiveCamerasRatio;
    /// <summary>
    /// Set once in Start and used by every ray-cast hit test, so touch zones are tested in the view
    /// of the chosen camera.
    /// </summary>
    private Camera m_interactiveCamera;

    /// <summary>
    /// Keyed by portrait name. The value is that portrait's direct child named
    /// "&lt;name&gt;_Dummy", or null when it has none; ShowText parents bubbles to it.
    /// </summary>
    private Dictionary<string, Transform> dicDummies = new Dictionary<string, Transform>();
    public Transform userLeftDummy;
    public Transform userRightDummy;

    public GameObject[] arrayPattern;
    /// <summary>
    /// Filled in Start from arrayPattern and keyed by GameObject name; ShowText looks patterns up
    /// by a composed name such as "Talk_Left".
    /// </summary>
    private Dictionary<string, GameObject> dicPattern = new Dictionary<string, GameObject>();

    public GameObject[] arrayPnj;
    private Dictionary<string, GameObject> dicPnj = new Dictionary<string, GameObject>();
    /// <summary>
    /// Every portrait in arrayPnj gets an entry here and in dicEyePnj, so lookups by a known
    /// portrait name never throw, but the value is null when the child is absent.
    /// </summary>
    private Dictionary<string, GameObject> dicMouthPnj = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObject> dicEyePnj = new Dictionary<string, GameObject>();

    /// <summary>
    /// Bubble instances created by ShowText; Clear destroys them.
    /// </summary>
    private List<GameObject> mObjects = new List<GameObject>();

    public GameObject qcm;
    public GameObject qcmQuestion;
    public GameObject[] qcmChoices;

    public GameObject carousel;
    public GameObject carouselQuestion;
    public Collider[] carouselTouchZones;
    public Collider carouselSwipeZones;
    public GameObject[] carouselDummies;
    public GameObject[] carouselItems;

    public GameObject identikit;
    public GameObject identikitQuestion;
    public Collider[] identikitSwipeZones;
    public GameObject[] identikitParts;
    public Collider identikitValid;

    RenderTexture texRender;

    public GameObject Fade;
    public GameObject HDialog;
    public GameObject HDialogMat;
    public CCText HDialogText;
    /// <summary>
    /// True while HDialog has been played in, so Clear plays "HDialog_Out" only once.
    /// </summary>
    protected bool m_bHDialog = false;

    /// <summary>
    /// The ratio ignores orientation: 1920x1080 and 1080x1920 both give 1.777. The camera whose
    /// configured ratio is closest wins, and the loop stops early once a difference of exactly 0 is
    /// found.
    /// </summary>
    void selectInteractiveCamera()
    {
        float ratio = (float)Mathf.Max(Screen.width, Screen.height) / (float)Mathf.Min(Screen.width, Screen.height);

        float minimalDiff = float.MaxValue;
        int minimalIndex = -1;
        int currentIndex = 0;
        int size = interactiveCameras.Length;
        while (currentIndex < size && minimalDiff > 0f)
        {
            float currentDiff = Mathf.Abs(ratio - interactiveCamerasRatio[currentIndex]);
            if (currentDiff < minimalDiff)
            {
                minimalIndex = currentIndex;
                minimalDiff = currentDiff;
            }
            ++currentIndex;
        }

        if (minimalIndex == -1)
        {
            minimalIndex = 0;
        }

        m_interactiveCamera = interactiveCameras[minimalIndex];
        m_interactiveCamera.gameObject.SetActive(true);
    }

    /// <summary>
    /// Minimum swipe distance in screen pixels; Start replaces it before any input is read.
    /// </summary>
    private int SWIPE_MIN_LENGTH = 16;

    void Start()
    {
        // Base of 64 pixels, scaled up on dense screens: at 264 dpi, floor(64 * 264 / 132) = 128.
        // Screens at or below 132 dpi, including those that report 0, keep 64.
        SWIPE_MIN_LENGTH = 64;
        if (Screen.dpi > 132)
        {
            SWIPE_MIN_LENGTH = Mathf.FloorToInt(SWIPE_MIN_LENGTH * Screen.dpi / 132.0f);
        }

        selectInteractiveCamera();

        // Patterns
        foreach (GameObject obj in arrayPattern)
        {
            // Dictionary.Add throws on a duplicate key, so pattern names must be unique. The array
            // is then dropped, and patterns are reached only by name.
            dicPattern.Add(obj.name, obj);
        }
        arrayPattern = null;

        // Pnj
        foreach (GameObject obj in arrayPnj)
        {
            dicPnj.Add(obj.name, obj);

            // FindChild searches direct children only. For a portrait "Guard", this looks for
            // "Guard_Bouche", then "Guard_Eye" and "Guard_Dummy" below.
            Transform tMouth = obj.transform.FindChild(obj.name + "_Bouche");
            dicMouthPnj.Add(obj.name, tMouth != null ? tMouth.gameObject : null);

            Transform tEye = obj.transform.FindChild(obj.name + "_Eye");
            dicEyePnj.Add(obj.name, tEye != null ? tEye.gameObject : null);

            dicDummies.Add(obj.name, obj.transform.FindChild(obj.name + "_Dummy"));
        }

        // Starts with no bubbles, every portrait hidden and HDialog inactive.
        Reset();
    }

    public void LaunchIntro()
    {
        SetActive(true);

        Fade.SetActive(true);
        Fade.animation.Play("FadeLevel_Intro");
    }

    public void LaunchExtro()
    {
        SetActive(true);

        Fade.SetActive(true);
        Fade.animation.Play("FadeLevel_Extro");
    }

    /// <summary>
    /// Callers poll this and IsInExtro to know when the fade is over; each returns false once its
    /// clip stops.
    /// </summary>
    public bool IsInIntro()
    {
        return Fade.animation.IsPlaying("FadeLevel_Intro");
    }

    public bool IsInExtro()
    {
        return Fade.animation.IsPlaying("FadeLevel_Extro");
    }

    public void SetActive(bool bActive)
    {
        gameObject.SetActive(bActive);
    }

    /// <summary>
    /// Bubbles are destroyed immediately rather than at the end of the frame, so a bubble cleared
    /// and replaced in the same frame never overlaps the new one.
    /// </summary>
    public void Clear()
    {
        while (mObjects.Count > 0)
        {
            DestroyImmediate(mObjects[0]);
            mObjects.RemoveAt(0);
        }
        mObjects.Clear();

        // Only plays the out clip; HDialog stays active until Reset deactivates it.
        if (m_bHDialog)
        {
            m_bHDialog = false;
            HDialog.animation.Play("HDialog_Out");
        }
    }

    private void ClearPnj()
    {
        foreach (GameObject obj in arrayPnj)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// For every portrait except strPnj: if both names contain '_' and share the part before the
    /// first '_', the portrait counts as another variant of the same character, and it and its eye
    /// are hidden. Otherwise it is tinted with c. Example: speaker "Guard_Happy" hides "Guard_Sad"
    /// and tints "Chief_Idle". Names without '_' are always tinted. Mouth objects are left alone.
    /// </summary>
    private void HidePnj(string strPnj, Color c)
    {
        foreach (GameObject obj in arrayPnj)
        {
            string strName = obj.name;
            if (strName != strPnj)
            {
                GameObject objEye = dicEyePnj[obj.name];

                if (strName.Contains("_") && strPnj.Contains("_") && strName.Substring(0, strName.IndexOf('_')) == strPnj.Substring(0, strPnj.IndexOf('_')))
                {
                    if (objEye != null)
                    {
                        objEye.SetActive(false);
                    }
                    obj.SetActive(false);
                }
                else
                {
                    obj.renderer.material.color = c;

                    if (objEye != null)
                    {
                        objEye.renderer.material.color = c;
                    }
                }
            }
        }
    }

    public void Reset()
    {
        Clear();
        ClearPnj();
        HDialog.SetActive(false);
    }

    /// <summary>
    /// textures is indexed [perso][part]; every row must have as many entries as textures[0] and as
    /// identikitParts. The integer Random.Range excludes its upper bound, so with 4 rows each part
    /// starts on a row from 0 to 2.
    /// </summary>
    public void ShowIdentikit(string question, string strDic, string strPnj, Texture[][] textures, bool playVoice)
    {
        m_identikitTextures = textures;
        int nbParts = textures[0].Length;
        int nbTextures = textures.Length;

        // The old voice is stopped before the new one starts, and StopCurrentVoice clears
        // speakingName, which is set again below.
        if (playVoice)
        {
            StopCurrentVoice();
        }

        identikit.SetActive(true);

        CCText qcmQuestionText = identikitQuestion.transform.FindChild("TXT").GetComponent<CCText>();

        if (playVoice)
        {
            PlayVoice(question);
        }
        // Set even when no voice plays, so MoveMouth keeps checking this portrait's mouth.
        speakingName = strPnj;

        qcmQuestionText.Color = Color.white;
        // Question text is looked up in the "Dialog" table of dictionary strDic; the key is also
        // the voice name passed to PlayVoice.
        qcmQuestionText.Text = Singleton<TextManager>.Instance.GetText(question, "Dialog", strDic);

        m_identikitSelections = new int[nbParts];
        for (int i = 0; i < nbParts; ++i)
        {
            int random = UnityEngine.Random.Range(0, nbTextures - 1);
            SetIdentikitPersoToPart(random, i);
        }
    }

    /// <summary>
    /// Records the chosen row for the part and swaps that part's texture to match.
    /// </summary>
    private void SetIdentikitPersoToPart(int perso, int part)
    {
        m_identikitSelections[part] = perso;
        identikitParts[part].renderer.material.mainTexture = m_identikitTextures[perso][part];
    }

    /// <summary>
    /// Call once per frame while the identikit is shown. It returns a copy of all selections when a
    /// press starts and ends on identikitValid, and null on every other frame. A press on swipe
    /// zone i selects part i: a tap steps that part forward by one row, a rightward swipe by +1 and
    /// a leftward one by -1, wrapping around.
    /// </summary>
    public int[] UpdateIdentikit()
    {
        int[] retval = null;

        int nbParts = m_identikitTextures[0].Length;
        int nbTextures = m_identikitTextures.Length;

        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mouseDown = Input.mousePosition;
            m_touchInitialPosition = mouseDown;
            m_touchInitialTime = Time.time;
            m_swipeDirection = 0f;

            // A hit on the valid button sets the touch flag, which keeps the swipe-zone loop below
            // from running for this press.
            if (IsPositionInCollider(mouseDown, identikitValid))
            {
                m_bInteractiveCanBeTouch = true;
                m_interactiveTouchIndex = -1;
            }

            int nbSwipes = identikitSwipeZones.Length;
            int currentSwipe = 0;
            // Stops at the first zone hit; that press arms both a tap and a swipe for that part.
            while (currentSwipe < nbSwipes && !m_bInteractiveCanBeTouch && !m_bInteractiveCanBeSwipe)
            {
                if (IsPositionInCollider(mouseDown, identikitSwipeZones[currentSwipe]))
                {
                    m_interactiveTouchIndex = currentSwipe;
                    m_bInteractiveCanBeTouch = m_bInteractiveCanBeSwipe = true;
                    Debug.Log(" touch " + m_interactiveTouchIndex);
                }

                ++currentSwipe;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            int swipeToAffect = 0;

            // A tap beats a swipe: if the press stayed within SWIPE_MIN_LENGTH of its start and
            // inside the same zone, the release counts as one step forward, whatever the swipe
            // direction.
            if (m_bInteractiveCanBeTouch)
            {
                if (m_interactiveTouchIndex < 0)
                {
                    // Copied so the caller keeps the result even if selections change later.
                    retval = new int[nbParts];
                    for (int i = 0; i < nbParts; ++i)
                    {
                        retval[i] = m_identikitSelections[i];
                    }
                }
                else
                {
                    swipeToAffect = 1;
                }
            }
            else if (m_bInteractiveCanBeSwipe)
            {
                // Counts only if the drag passed the threshold while the swipe was still armed,
                // i.e. within SWIPE_LIMIT_TIME and without crossing back past the start.
                if (m_swipeDirection != 0f)
                {
                    swipeToAffect = 1;
                    if (m_swipeDirection < 0f)
                    {
                        swipeToAffect = -swipeToAffect;
                    }
                }
            }

            // Wraps at both ends: with 3 rows, row 2 + 1 becomes 0 and row 0 - 1 becomes 2. Steps
            // here are always ±1.
            if (swipeToAffect != 0)
            {
                // A part index here, because a press on the valid button never sets swipeToAffect.
                int currentPart = m_interactiveTouchIndex;
                int selection = m_identikitSelections[currentPart];
                selection += swipeToAffect;
                if (selection < 0)
                {
                    selection = nbTextures-1;
                }
                if (selection >= nbTextures)
                {
                    selection = 0;
                }

                SetIdentikitPersoToPart(selection, currentPart);
            }

            // Both flags reset on every release, so the next press starts clean.
            m_bInteractiveCanBeTouch = m_bInteractiveCanBeSwipe = false;
        }
        else
        {
            if (m_bInteractiveCanBeSwipe)
            {
                // Cancel swipe if too long
                if (Time.time - m_touchInitialTime > SWIPE_LIMIT_TIME)
                {
                    // A swipe expires SWIPE_LIMIT_TIME (0.5 s) after the press, but a tap on the
                    // same press is still possible.
                    m_bInteractiveCanBeSwipe = false;
                    if(!m_bInteractiveCanBeTouch)
                    {
                        Debug.Log(" stop swipe " + m_interactiveTouchIndex);
                    }
                }
                else
                {
                    // Calculate directional distance
                    Vector3 currentMouse = Input.mousePosition;
                    // Only horizontal movement counts toward a swipe.
                    float deltaSwipe = currentMouse.x - m_touchInitialPosition.x;

                    // The direction latches once the drag passes the threshold, and later larger
                    // moves the same way update it. With a threshold of 64: a drag to +70 latches
                    // 70, a return to +30 changes nothing, and a move to -10 crosses the start and
                    // cancels the swipe.
                    if (Mathf.Abs(deltaSwipe) > SWIPE_MIN_LENGTH && (m_swipeDirection == 0f || deltaSwipe * m_swipeDirection > 0f))
                    {
                        m_swipeDirection = deltaSwipe;
                    }
                    else
                    {
                        // If we come back to origin, consider we're not performing a swipe
                        if (deltaSwipe * m_swipeDirection < 0f)
                        {
                            if (!m_bInteractiveCanBeTouch)
                            {
                                Debug.Log(" stop swipe " + m_interactiveTouchIndex);
                            }
                            m_bInteractiveCanBeSwipe = false;
                        }
                    }
                }
            }

            // The valid button only needs the pointer to stay inside its collider. A part tap is
            // also lost once the pointer moves farther than the threshold from the press point.
            if (m_bInteractiveCanBeTouch)
            {
                Vector3 mouse = Input.mousePosition;
                if (m_interactiveTouchIndex < 0)
                {
                    m_bInteractiveCanBeTouch = IsPositionInCollider(mouse, identikitValid);
                }
                else
                {
                    // Squared lengths are compared to avoid a square root: a 64-pixel threshold
                    // becomes 4096.
                    m_bInteractiveCanBeTouch = (mouse - m_touchInitialPosition).sqrMagnitude < SWIPE_MIN_LENGTH * SWIPE_MIN_LENGTH &&
                        IsPositionInCollider(mouse, identikitSwipeZones[m_interactiveTouchIndex]);
                }
                if (!m_bInteractiveCanBeTouch)
                {
                    Debug.Log(" stop touch " + m_interactiveTouchIndex);
                }
            }
        }

        return retval;
    }

    public void HideIdentikit()
    {
        identikit.SetActive(false);
    }

    /// <summary>
    /// Places item i on dummy i and gives it texture i modulo the texture count. The item on the
    /// middle dummy (nbItems &gt;&gt; 1) sets m_currentSelection. Example: 5 items and 3 textures
    /// get textures 0,1,2,0,1, and the middle item 2 makes the selection 2.
    /// </summary>
    public void ShowCarousel(string question, string strDic, string strPnj, Texture[] itemTextures, bool playVoice)
    {
        m_carouselItemsTextures = itemTextures;

        if (playVoice)
        {
            StopCurrentVoice();
        }

        carousel.SetActive(true);

        CCText qcmQuestionText = carouselQuestion.transform.FindChild("TXT").GetComponent<CCText>();

        if (playVoice)
        {
            PlayVoice(question);
        }

        speakingName = strPnj;

        qcmQuestionText.Color = Color.white;
        qcmQuestionText.Text = Singleton<TextManager>.Instance.GetText(question, "Dialog", strDic);

        int nextTextureToAffect = 0;
        int nbTextures = itemTextures.Length;

        int nbItems = carouselItems.Length;
        if (nbTextures != nbItems)
        {
            // Only logs a count mismatch; layout still proceeds and reuses textures in a cycle.
            Debug.LogError("You have to set " + nbItems + " carsouel items");
        }
        m_currentSelection = 0;
        for (int i = 0; i < nbItems; ++i)
        {
            GameObject item = carouselItems[i];
            item.SetActive(true);

            item.renderer.material.mainTexture = itemTextures[nextTextureToAffect];

            // T/R/S
            Transform dummy = carouselDummies[i].transform;
            item.transform.position = dummy.position;
            item.transform.rotation = dummy.rotation;
            item.transform.localScale = dummy.localScale;
            // Items whose dummy scale is near zero (squared length at most 0.01) are deactivated;
            // such dummies act as hidden end slots.
            item.SetActive(item.transform.localScale.sqrMagnitude > 0.01f);

            if (i == (nbItems >> 1))
            {
                m_currentSelection = nextTextureToAffect;
            }

            ++nextTextureToAffect;
            if (nextTextureToAffect >= nbTextures)
            {
                nextTextureToAffect = 0;
            }
        }
        // Wraps a copy of the selection just for the log line; m_currentSelection itself is left
        // unchanged.
        int index = m_currentSelection;
        int size = m_carouselItemsTextures.Length;
        while (index < 0)
        {
            index += size;
        }
        while (index >= size)
        {
            index -= size;
        }

        Debug.Log("currentSelection " + m_currentSelection + " " + m_carouselItemsTextures[index].name);
    }

    /// <summary>
    /// False while a carousel scroll animates; UpdateCarousel ignores input until the animation
    /// ends.
    /// </summary>
    private bool m_bInteractiveTouchActive = true;
    private Vector3 m_touchInitialPosition;
    private float m_touchInitialTime;
    private bool m_bInteractiveCanBeSwipe = false;
    /// <summary>
    /// Signed horizontal distance of the latched swipe; 0 means no swipe has been detected in this
    /// press.
    /// </summary>
    private float m_swipeDirection = 0f;
    /// <summary>
    /// Time left in the current scroll animation, counted down from m_swipingDuration.
    /// </summary>
    private float m_swipingTime = 0f;
    private float m_swipingDuration = 0f;
    /// <summary>
    /// Number of slots the items shift in the current scroll; positive moves item i toward dummy i
    /// + 1.
    /// </summary>
    private int m_swipeToAffect = 0;
    /// <summary>
    /// Texture index of the item on the middle dummy. Scrolls can push it out of range, so it is
    /// wrapped when read.
    /// </summary>
    private int m_currentSelection = 0;
    private readonly float SWIPE_DURATION = 0.5f;
    private bool m_bInteractiveCanBeTouch = false;
    /// <summary>
    /// Touch zone or identikit part hit by the current press.
    /// </summary>
    private int m_interactiveTouchIndex = 0;
    private Texture[] m_carouselItemsTextures;
    private int[] m_identikitSelections;
    private Texture[][] m_identikitTextures;
    /// <summary>
    /// Choice row pressed in the current choice list, or -1 when none.
    /// </summary>
    private int m_mouseDownIndex;

    /// <summary>
    /// Call once per frame while the carousel is shown. It returns the texture index when the
    /// middle touch zone is tapped, and -1 otherwise. It works in two modes: reading input, or
    /// animating a scroll begun by a side tap or a swipe.
    /// </summary>
    public int UpdateCarousel()
    {
        int retval = -1;

        if (m_bInteractiveTouchActive)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 mouseDown = Input.mousePosition;
                m_touchInitialPosition = mouseDown;
                m_touchInitialTime = Time.time;
                m_swipeDirection = 0f;

                // One press can arm both a swipe and a tap; on release, the tap wins if it is
                // still valid.
                m_bInteractiveCanBeSwipe = IsPositionInCollider(mouseDown, carouselSwipeZones);

                int nbTouches = carouselTouchZones.Length;
                m_bInteractiveCanBeTouch = false;
                // Leaves m_interactiveTouchIndex on the zone hit, or on the last zone with the
                // touch flag false.
                for (int currentTouch = 0; currentTouch < nbTouches && !m_bInteractiveCanBeTouch; ++currentTouch)
                {
                    m_interactiveTouchIndex = currentTouch;
                    m_bInteractiveCanBeTouch = IsPositionInCollider(mouseDown, carouselTouchZones[currentTouch]);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                int swipeToAffect = 0;

                if (m_bInteractiveCanBeTouch)
                {
                    // The middle zone is Length >> 1: zone 1 of 3, or zone 2 of 5.
                    if (m_interactiveTouchIndex == carouselTouchZones.Length >> 1)
                    {

                        int nbTextures = m_carouselItemsTextures.Length;
                        int nbItems = carouselItems.Length;
                        // Wraps into [0, nbItems), then reduces by the texture count. With 5 items
                        // and 3 textures, -1 becomes 4 and then 1.
                        while (m_currentSelection < 0)
                        {
                            m_currentSelection += nbItems;
                        }
                        while (m_currentSelection >= nbItems)
                        {
                            m_currentSelection -= nbItems;
                        }
                        while (m_currentSelection >= nbTextures)
                        {
                            m_currentSelection -= nbTextures;
                        }

                        Debug.Log("touch " + m_currentSelection + " " + m_carouselItemsTextures[m_currentSelection].name);

                        retval = m_currentSelection;
                    }
                    else
                    {
                        // A side tap scrolls that slot to the middle: with 5 zones, tapping zone 0
                        // gives +2 and tapping zone 4 gives -2.
                        swipeToAffect = (carouselTouchZones.Length >> 1) - m_interactiveTouchIndex;
                    }
                }
                else if (m_bInteractiveCanBeSwipe)
                {
                    if (m_swipeDirection != 0f)
                    {
                        swipeToAffect = 1;
                        if (m_swipeDirection < 0f)
                        {
                            swipeToAffect = -swipeToAffect;
                        }
                    }
                }

                if (swipeToAffect != 0)
                {
                    // Switches to animation mode for SWIPE_DURATION seconds and stores the shift
                    // to apply.
                    m_bInteractiveTouchActive = false;
                    m_swipeToAffect = swipeToAffect;
                    m_swipingTime = SWIPE_DURATION;
                    m_swipingDuration = m_swipingTime;
                }

                m_bInteractiveCanBeTouch = m_bInteractiveCanBeSwipe = false;
            }
            else
            {
                if (m_bInteractiveCanBeSwipe)
                {
                    // Cancel swipe if too long
                    if (Time.time - m_touchInitialTime > SWIPE_LIMIT_TIME)
                    {
                        m_bInteractiveCanBeSwipe = false;
                    }
                    else
                    {
                        // Calculate directional distance
                        Vector3 currentMouse = Input.mousePosition;
                        float deltaSwipe = currentMouse.x - m_touchInitialPosition.x;

                        if (Mathf.Abs(deltaSwipe) > SWIPE_MIN_LENGTH && (m_swipeDirection == 0f || deltaSwipe * m_swipeDirection > 0f))
                        {
                            m_swipeDirection = deltaSwipe;
                        }
                        else
                        {
                            // If we come back to origin, consider we're not performing a swipe
                            if (deltaSwipe * m_swipeDirection < 0f)
                            {
                                m_bInteractiveCanBeSwipe = false;
                            }
                        }
                    }
                }

                if (m_bInteractiveCanBeTouch)
                {
                    Vector3 mouse = Input.mousePosition;
                    m_bInteractiveCanBeTouch = (mouse - m_touchInitialPosition).sqrMagnitude < SWIPE_MIN_LENGTH * SWIPE_MIN_LENGTH &&
                        IsPositionInCollider(mouse, carouselTouchZones[m_interactiveTouchIndex]);
                }
            }
        }
        else
        {
            if (m_swipeToAffect != 0)
            {
                m_swipingTime -= Time.deltaTime;
                // Progress runs from 0 to 1 over the animation and is clamped, so the last frame
                // lands exactly on the target dummies.
                float percent = Mathf.Clamp01(1f - (m_swipingTime / m_swipingDuration));
                int nbTransforms = carouselItems.Length;
                int currentTransform = 0;
                // Item i moves from dummy i toward dummy i + shift. Items whose target is outside
                // the dummy range are not moved: with a shift of +1 and 5 items, item 4 stays.
                int nextTransform = m_swipeToAffect;
                while (currentTransform < nbTransforms)
                {
                    GameObject transformObject = carouselItems[currentTransform];
                    if (nextTransform >= 0 && nextTransform < nbTransforms)
                    {
                        Transform setter = carouselDummies[nextTransform].transform;
                        Transform getter = carouselDummies[currentTransform].transform;
                        transformObject.transform.position = Vector3.Lerp(getter.position, setter.position, percent);
                        transformObject.transform.rotation = Quaternion.Lerp(getter.rotation, setter.rotation, percent);
                        transformObject.transform.localScale = Vector3.Lerp(getter.localScale, setter.localScale, percent);
                    }

                    // Items passing through near-zero scale are hidden, as in ShowCarousel.
                    transformObject.SetActive(transformObject.transform.localScale.sqrMagnitude > 0.01f);

                    ++currentTransform;
                    ++nextTransform;
                }

                if (m_swipingTime <= 0f)
                {
                    // The selection moves against the shift: with a shift of +1, the item from the
                    // slot left of the middle arrives in the middle, so the selection drops by
                    // one.
                    m_currentSelection -= m_swipeToAffect;
                    // Rotates carouselItems so each index matches its dummy slot again. A negative
                    // shift rotates left one step per unit: a shift of -2 turns [A,B,C,D,E] into
                    // [C,D,E,A,B].
                    while (m_swipeToAffect < 0)
                    {
                        // Décalages des items
                        GameObject first = carouselItems[0];
                        for (int i = 0; i < nbTransforms - 1; ++i)
                        {
                            carouselItems[i] = carouselItems[i + 1];
                        }
                        carouselItems[nbTransforms - 1] = first;
                        ++m_swipeToAffect;
                    }

                    // A positive shift rotates right: a shift of +1 turns [A,B,C,D,E] into
                    // [E,A,B,C,D].
                    while (m_swipeToAffect > 0)
                    {
                        // Décalages des items
                        GameObject last = carouselItems[nbTransforms - 1];
                        for (int i = nbTransforms - 1; i >= 1; --i)
                        {
                            carouselItems[i] = carouselItems[i - 1];
                        }
                        carouselItems[0] = last;

                        --m_swipeToAffect;
                    }

                    // Input is accepted again from the next frame.
                    m_bInteractiveTouchActive = true;
                }
            }
        }

        return retval;
    }

    public void HideCarousel()
    {
        StopCurrentVoice();

        carousel.SetActive(false);
    }

    /// <summary>
    /// Uses the first two choice rows, filled from the "TRUE" and "FALSE" keys of the "Common"
    /// dictionary, so UpdateQcm returns 0 for true and 1 for false.
    /// </summary>
    public void ShowTrueFalse(string question, string strDic, string strPnj)
    {
        StopCurrentVoice();

        m_mouseDownIndex = -1;

        qcm.SetActive(true);

        CCText qcmQuestionText = qcmQuestion.transform.FindChild("TXT").GetComponent<CCText>();

        PlayVoice(question);
        speakingName = strPnj;

        qcmQuestionText.Color = Color.white;
        qcmQuestionText.Text = Singleton<TextManager>.Instance.GetText(question, "Dialog", strDic);

        for (int i = 0; i < 2; ++i)
        {
            Transform tr = qcmChoices[i].transform;
            tr.gameObject.SetActive(true);
            CCText txt = tr.FindChild("TXT").GetComponent<CCText>();
            txt.Color = Color.white;
            txt.Text = Singleton<TextManager>.Instance.GetText(TRUE_FALSE[i], "Dialog", "Common");
        }
    }

    private static readonly float SWIPE_LIMIT_TIME = 0.5f;
    private static readonly string[] TRUE_FALSE = new string[] { "TRUE", "FALSE" };

    /// <summary>
    /// Updates the mouth every frame so lip sync keeps running while the question waits for an
    /// answer.
    /// </summary>
    public int UpdateTrueFalse()
    {
        MoveMouth();

        return UpdateQcm();
    }

    public void HideTrueFalse()
    {
        StopCurrentVoice();

        HideQcm();
    }

    /// <summary>
    /// Fills one row per text, so txts must not be longer than qcmChoices. Unlike ShowTrueFalse, no
    /// voice is stopped or played.
    /// </summary>
    public void ShowQcm(string question, string strDic, string[] txts)
    {
        m_mouseDownIndex = -1;

        qcm.SetActive(true);

        CCText qcmQuestionText = qcmQuestion.transform.FindChild("TXT").GetComponent<CCText>();
        qcmQuestionText.Color = Color.white;
        qcmQuestionText.Text = Singleton<TextManager>.Instance.GetText(question, "Dialog", strDic);

        int nbAnswers = txts.Length;

        for (int i = 0; i < nbAnswers; ++i)
        {
            Transform tr = qcmChoices[i].transform;
            tr.gameObject.SetActive(true);
            CCText txt = tr.FindChild("TXT").GetComponent<CCText>();
            txt.Color = Color.white;
            txt.Text = Singleton<TextManager>.Instance.GetText(txts[i], "Dialog", strDic);
        }
    }

    /// <summary>
    /// Deactivates every row so a later list with fewer answers shows no leftover rows.
    /// </summary>
    public void HideQcm()
    {
        int nbChoices = qcmChoices.Length;
        for (int i = 0; i < nbChoices; ++i)
        {
            Transform tr = qcmChoices[i].transform;
            tr.gameObject.SetActive(false);
        }

        qcm.SetActive(false);
    }

    /// <summary>
    /// Needs the root to be active on its own (activeSelf) and to carry a collider. A ray is cast
    /// through the screen point from the interactive camera, and the test is left to
    /// Utils.IsRayCast.
    /// </summary>
    private bool IsPositionInGameObject(Vector3 position, GameObject root)
    {
        Collider u3dCollider = root.collider;
        if (root.activeSelf && u3dCollider)
        {
            Ray ray = m_interactiveCamera.ScreenPointToRay(position);
            return Utils.IsRayCast(ray, u3dCollider);
        }

        return false;
    }

    /// <summary>
    /// Same test for a bare collider; a null collider or an inactive collider object counts as a
    /// miss.
    /// </summary>
    private bool IsPositionInCollider(Vector3 position, Collider collider)
    {
        if (collider != null && collider.gameObject.activeSelf)
        {
            Ray ray = m_interactiveCamera.ScreenPointToRay(position);
            return Utils.IsRayCast(ray, collider);
        }

        return false;
    }

    /// <summary>
    /// A press highlights the first choice hit by raising the alpha of its "Bar" children to 0.35.
    /// A release over the same choice returns its index. Moving off it cancels the press and
    /// restores alpha 0.25, even while the button is held; choosing then needs a new press. Every
    /// other frame returns -1.
    /// </summary>
    public int UpdateQcm()
    {
        int nbChoices = qcmChoices.Length;
        int i = -1;

        if (Input.GetMouseButtonDown(0))
        {
            Vector3 pos = Input.mousePosition;

            m_mouseDownIndex = -1;
            for (int currentChoice = 0; currentChoice < nbChoices && m_mouseDownIndex < 0; ++currentChoice)
            {
                if (IsPositionInGameObject(pos, qcmChoices[currentChoice]))
                {
                    m_mouseDownIndex = currentChoice;

                    // Highlight choice
                    Transform mtChoice = qcmChoices[m_mouseDownIndex].transform;
                    foreach (Transform tTransform in mtChoice)
                    {
                        string strName = tTransform.name;

                        if (strName.StartsWith("Bar"))
                        {
                            tTransform.gameObject.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.35f);
                        }
                    }
                }
            }
        }
        else if (m_mouseDownIndex >= 0)
        {
            Vector3 pos = Input.mousePosition;
            int mouseDownIndex = m_mouseDownIndex;
            bool isPosValid = IsPositionInGameObject(pos, qcmChoices[mouseDownIndex]);

            // An index is returned only when the button is released over the choice pressed.
            bool bMouseUp = Input.GetMouseButtonUp(0);
            if (bMouseUp && isPosValid)
            {
                i = m_mouseDownIndex;
            }

            if (!isPosValid || bMouseUp)
            {
                // Reset option highlight
                Transform mtChoice = qcmChoices[m_mouseDownIndex].transform;
                foreach (Transform tTransform in mtChoice)
                {
                    string strName = tTransform.name;

                    if (strName.StartsWith("Bar"))
                    {
                        tTransform.gameObject.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);
                    }
                }

                m_mouseDownIndex = -1;
            }
        }

        return i;
    }

    /// <summary>
    /// The texture's name must equal a portrait name, or the lookup throws. Eye and mouth share the
    /// portrait texture, and the mouth stays hidden until MoveMouth opens it.
    /// </summary>
    public void ShowPnj(Texture tex)
    {
        if (tex != null)
        {
            dicPnj[tex.name].SetActive(true);
            dicPnj[tex.name].renderer.material.mainTexture = tex;

            GameObject objEye = dicEyePnj[tex.name];
            if (objEye != null)
            {
                objEye.renderer.material.mainTexture = tex;
            }

            GameObject objMouth = dicMouthPnj[tex.name];
            if (objMouth != null)
            {
                objMouth.renderer.material.mainTexture = tex;
                objMouth.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Either hides every portrait, or dims the others with HidePnj's dark tint while keeping
    /// strPnj's variants in check. It then shows the portrait named after tex with a 0.5 grey tint,
    /// undoing any earlier dimming.
    /// </summary>
    public void ActivatePnj(string strPnj, bool bClear, Texture tex)
    {
        if (bClear)
        {
            ClearPnj();
        }
        else
        {
            HidePnj(strPnj, new Color(0.18f, 0.18f, 0.18f, 1f));
        }

        if (tex != null)
        {
            dicPnj[tex.name].renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            dicPnj[tex.name].SetActive(true);
            dicPnj[tex.name].renderer.material.mainTexture = tex;

            GameObject objEye = dicEyePnj[tex.name];
            if (objEye != null)
            {
                objEye.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                objEye.renderer.material.mainTexture = tex;
            }

            GameObject objMouth = dicMouthPnj[tex.name];
            if (objMouth != null)
            {
                objMouth.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                objMouth.renderer.material.mainTexture = tex;
                objMouth.SetActive(false);
            }
        }
    }

    /// <summary>
    /// With bIG, shows the full HDialog panel with the text and tex as its image, and places no
    /// bubble. Otherwise it shows the speaker, clones a bubble pattern, attaches it to the
    /// speaker's dummy, or to the left/right user dummy when tex is null, and plays the voice.
    /// </summary>
    public void ShowText(string strText, string strPnj, string strState, Texture tex, bool bIG, bool bClear, bool bLeft, int iShort, string strDic, bool bForceBKG)
    {
        StopCurrentVoice();

        if (bIG)
        {
            HDialog.SetActive(true);
            HDialogText.Color = Color.white;
            HDialogText.Text = Singleton<TextManager>.Instance.GetText(strText, "Dialog", strDic);
            HDialog.animation.Play("HDialog_In");
            HDialogMat.renderer.material.mainTexture = tex;
            m_bHDialog = true;
        }
        else
        {
            ActivatePnj(strPnj, bClear, tex);

            Transform dummy;
            if (tex != null)
            {
                // Null when the portrait has no "_Dummy" child.
                dummy = dicDummies[tex.name];
            }
            else
            {
                if (bLeft)
                {
                    dummy = userLeftDummy;
                }
                else
                {
                    dummy = userRightDummy;
                }
            }

            GameObject pattern, go;
            string strPattern = strState;
            // Patterns are named state, optional "InGame_" prefix, side, then length. For example,
            // state "Talk", left side, iShort 2 and no background gives "Talk_Left_Short02".
            if (bIG || bForceBKG)
            {
                strPattern = "InGame_" + strPattern;
            }

            if (bLeft)
            {
                strPattern += "_Left";
            }
            else
            {
                strPattern += "_Right";
            }

            if (iShort > 0)
            {
                // Adds a literal "0" before the number: 2 gives "_Short02".
                strPattern += "_Short0" + iShort;
            }

            // Throws KeyNotFoundException when no pattern has the composed name.
            pattern = dicPattern[strPattern];
            go = Instantiate(pattern, Vector3.zero, Quaternion.identity) as GameObject;
            go.SetActive(true);

            go.transform.FindChild("TXT").GetComponent<CCText>().Text = Singleton<TextManager>.Instance.GetText(strText, "Dialog", strDic);

            // Parented first, then the local transform is reset so the bubble sits on the dummy;
            // the scale is copied from the pattern.
            go.transform.parent = dummy;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = pattern.transform.localScale;
            // A RenderQueue component on the dummy sets the bubble material's draw order.
            if (dummy.GetComponent<RenderQueue>() != null)
            {
                go.renderer.material.renderQueue = dummy.GetComponent<RenderQueue>().queue;
            }
            // Takes the dummy's layer so the same camera that shows the dummy renders the bubble.
            Utils.SetLayerRecursively(go, dummy.gameObject.layer);
            mObjects.Add(go);

            speakingName = strPnj;
            // Runs before PlayVoice; with no voice tracked at this point, it closes the mouth.
            MoveMouth();
            PlayVoice(strText);
        }
    }

    private string speakingName;
    private string playingVoice;
    private AudioSource playingSource;
    private float playingVoiceFinishedTime = 0f;

    /// <summary>
    /// The voice is tracked only when PlaySound reports success; the end time is cleared so
    /// IsVoiceFinished waits for the new clip's end callback.
    /// </summary>
    void PlayVoice(string voiceName)
    {
        playingVoiceFinishedTime = 0f;
        if (Singleton<SoundManager>.Instance.PlaySound(voiceName, false, 0.75f, 0f, new CallBack(OnVoiceEnded)))
        {
            playingVoice = voiceName;
            playingSource = Singleton<SoundManager>.Instance.GetSource(voiceName);
        }
    }

    /// <summary>
    /// Callbacks for any other stream are ignored, so a voice stopped earlier cannot mark the
    /// current one finished.
    /// </summary>
    void OnVoiceEnded(string streamName)
    {
        if (playingVoice == streamName)        
        {
            playingVoiceFinishedTime = Time.time;
        }
    }

    // Spectrum
    static readonly int nSamples = 64;
    static readonly int fMin = 20;
    static readonly int fMax = 24000;
    static readonly float[] spectrum = new float[nSamples];

    /// <summary>
    /// Averages the spectrum bins that cover the clamped band. For 200–800 Hz: n1 = floor(200 * 64
    /// / 24000) = 0 and n2 = floor(800 * 64 / 24000) = 2, so bins 0 to 2 are averaged.
    /// </summary>
    float BandVol(float fLow, float fHigh)
    {
        fLow = Mathf.Clamp(fLow, fMin, fMax);
        fHigh = Mathf.Clamp(fHigh, fLow, fMax);

        playingSource.GetSpectrumData(spectrum, 0, FFTWindow.Rectangular);

        int n1 = Mathf.FloorToInt(fLow * nSamples / fMax);
        int n2 = Mathf.FloorToInt(fHigh * nSamples / fMax);
        float sum = 0f;
        for (int i = n1; i <= n2; i++)

            sum += spectrum[i];

        return sum / (n2 - n1 + 1);
    }

    /// <summary>
    /// Counts as open while the average level of the 200–800 Hz band is above 0.05.
    /// </summary>
    bool IsMouthOpen()
    {
        if (playingSource == null)
        {
            return false;
        }

        return BandVol(200f, 800f) > 0.05f;
    }

    /// <summary>
    /// speakingName must be a portrait name, or the lookup throws. It is called every frame through
    /// IsVoiceFinished and UpdateTrueFalse.
    /// </summary>
    void MoveMouth()
    {
        if (speakingName == null)
        {
            return;
        }

        GameObject mouthActor = dicMouthPnj[speakingName];
        if (mouthActor != null)
        {
            if (playingVoice != null && IsMouthOpen())
            {
                mouthActor.SetActive(true);
            }
            else
            {
                mouthActor.SetActive(false);
            }
        }
    }

    /// <summary>
    /// True only once the tracked voice's end callback is more than 0.5 s old. It stays false when
    /// no voice is tracked or the clip has not ended.
    /// </summary>
    public bool IsVoiceFinished()
    {
        MoveMouth();

        return (playingVoice != null && playingVoiceFinishedTime > 0f && playingVoiceFinishedTime + 0.5f < Time.time);
    }

    /// <summary>
    /// playingVoice is cleared before MoveMouth so the mouth closes. The speaker is cleared only
    /// after that, so MoveMouth still finds the mouth object.
    /// </summary>
    void StopCurrentVoice()
    {
        if (playingVoice != null)
        {
            Singleton<SoundManager>.Instance.StopSound(playingVoice, 0f);
            playingVoice = null;
            MoveMouth();

            speakingName = null;
            playingSource = null;
            playingVoiceFinishedTime = 0f;
        }
    }
}
