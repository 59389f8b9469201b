/*
 * Drives one playable level as a state graph. Start sizes the main camera to a letterboxed 16:9
 * viewport, builds the Play, Paused, Minigame, Intro, Extro and Animation states, and hides the
 * minigame cameras. In Play, taps on registered interactive objects are raycast and reported to
 * the subclass and then to the owning Stage. Pausing and minigames both freeze the level the same
 * way: render it once into a render texture shown by the CameraLevel, stop its animations and
 * disable colliders, then undo all of that on exit. Minigames darken that snapshot before starting
 * and lighten it after stopping, and Stage callbacks report each outcome.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;


public abstract class LevelBase : StateGraphMB
{
	/// <summary>
	/// Filled in Start only when Red.gameRunning is false, with every animation state name on this
	/// object; StatePlayUpdate starts at most one per frame.
	/// </summary>
	private Queue<string> animationsToPlayOnDebug;

	/// <summary>
	/// These three FOV values are the points LerpScreenRatio draws its lines between, at screen
	/// ratios 1.6, 4:3 and 16:9 respectively.
	/// </summary>
	public float FOV_Android;
	public float FOV_IOS;
	public float FOV_16_9;
	
	public Camera usrCamera = null;
	public Transform usrTargetCamera1 = null;
	public Vector4 v4ConstraintCamera;
				
	/// <summary>
	/// Indexed directly by SetEditableObjectVisible, so callers must pass an in-range index.
	/// </summary>
	public GameObject[] aEditableObject;

	public Transform aCursor = null;
						
	protected Stage m_Stage = null;
			
	protected RenderTexture texRender;

	public CameraLevel m_cameraLevel = null;
	private LookAtGyro lookAtGyro = null;
					
	private Minigame m_miniGame = null;
	private Camera m_mgCamera = null;
	/// <summary>
	/// miniGames and mgCameras are parallel arrays: the camera at index i belongs to the minigame
	/// at index i, and Start assumes both have the same length.
	/// </summary>
	public Minigame[] miniGames = null;
	public Camera[] mgCameras = null;
	/// <summary>
	/// Optional and may be shorter than mgCameras; a missing entry means that minigame camera keeps
	/// its full-screen viewport.
	/// </summary>
	public bool[] isMgCameraRatioLimited = null;
	public Texture2D texBack = null;
	public Texture2D texHelp = null;

	
	public bool bLookAtGyro = true;
	public Vector3 camUp = new Vector3(0,0,1);
	private bool isOnClick;
	/// <summary>
	/// Counts the frames skipped after entering Play, so input handling starts only on the third
	/// update.
	/// </summary>
	private int iFrameToWait;
	/// <summary>
	/// Set when the gyro moved during the current press, which turns the press into a look-around
	/// gesture and cancels the object pick on release.
	/// </summary>
	private bool isMoved;
				
	public AnimationClip introAnimation = null;
	public AnimationClip extroAnimation = null;
	private string m_stateAnimName;
						
	protected StateMB SPaused = null;
	protected StateMB SIntro = null;
	protected StateMB SExtro = null;
	protected StateMB SAnim = null;
	protected StateMB SPlay = null;
	protected StateMB SMG = null;
		
	private List<ObjectLevel> m_lstInteractiveObjects = new List<ObjectLevel>();

	/// <summary>
	/// Grey levels of the frozen level snapshot: MG_FADE_START (130/255) is shown before a
	/// minigame, MG_FADE_END (50/255) while it runs.
	/// </summary>
	public static Color MG_FADE_START = new Color(130.0f/255.0f, 130.0f/255.0f, 130.0f/255.0f, 1.0f);
	public static Color MG_FADE_END = new Color(50.0f/255.0f, 50.0f/255.0f, 50.0f/255.0f, 1.0f);
	private static float FADE_DURATION = 0.250f;
	/// <summary>
	/// Encodes the minigame fade phase: 0 to below 1 is fading in, 1 or more means the minigame
	/// runs, and below 0 is fading out, counting up from -1 to 0.
	/// </summary>
	private float m_fadeLerpTime;
	private Rect m_buttonBackRect;
			
	protected virtual void OnSetStage(){}
	protected virtual void OnPlay(){}
	protected virtual void OnPause(){}
	protected virtual void OnPlayBegin(){}
	protected virtual void OnPlayUpdate(){}
	protected virtual void OnPlayEnd(){}
	protected virtual void OnPausedBegin(){}
	protected virtual void OnPausedUpdate(){}
	protected virtual void OnPausedEnd(){}	
	protected virtual void OnInteractiveObject(GameObject go){}
	
		
	/// <summary>
	/// Letterboxes or pillarboxes the camera so it always shows a 16:9 image centred on screen. On
	/// a 4:3 screen the ratio comparison is 1.333/1.778 = 0.75, giving full width, height 0.75 and
	/// y 0.125. On a 2:1 screen it is 1.125, giving width 0.889 and x about 0.056.
	/// </summary>
	private static void SetupCameraViewport(Camera camera) {
		const float TARGET_RATIO = 16 / 9.0f;
		float screenRatio = (float)(Screen.width) / (float)(Screen.height);
		float ratioComparison = screenRatio / TARGET_RATIO;
		if (ratioComparison < 1.0f) {
			Rect currentRect = camera.rect;
			currentRect.width = 1;
			currentRect.height = ratioComparison;
			currentRect.x = 0;
			currentRect.y = (1 - ratioComparison) / 2.0f;
			camera.rect = currentRect;
		} else {
			float adaptedWidth = 1.0f / ratioComparison;
			Rect currentRect = camera.rect;
			currentRect.width = adaptedWidth;
			currentRect.height = 1;
			currentRect.x = (1 - adaptedWidth) / 2.0f;
			currentRect.y = 0;
			camera.rect = currentRect;
		}
		camera.aspect = TARGET_RATIO;

	}
	
	private void Start() 
	{
		SetupCameraViewport(usrCamera);

		// Both cameras sit at depth 0, while minigame cameras get depth 1 below, so a minigame
		// draws over the frozen level.
		usrCamera.depth = m_cameraLevel.camera.depth = 0.0f;

		// The CameraLevel needs the letterboxed area in pixels, not in viewport units, so the
		// normalized rect is scaled by the screen size.
		m_cameraLevel.screenRect = new Rect(usrCamera.rect.x * Screen.width, usrCamera.rect.y * Screen.height,
		                                    usrCamera.rect.width * Screen.width, usrCamera.rect.height * Screen.height);

		usrCamera.backgroundColor = m_cameraLevel.camera.backgroundColor = Color.black;

		m_cameraLevel.SetFOV(usrCamera.fieldOfView);
		m_cameraLevel.SetSize(usrCamera.orthographicSize);
		
		m_cameraLevel.camera.enabled = false;
				
		Notepad notepad = gameObject.GetComponent<Notepad>();
		if(notepad != null)
		{
			notepad.enabled = false;
		}

		HUD hud = gameObject.GetComponent<HUD>();
		if(hud)
		{
			hud.enabled = false;
		}
				
		// The Play and Minigame states take two extra callbacks that run when the state graph
		// pauses or resumes; only the Minigame state also gets a GUI callback.
		SPlay = new StateMBP(this, "Play", new StateMethod(StatePlayBegin), new StateMethod(StatePlayUpdate), new StateMethod(StatePlayEnd), new StateMethod(StatePlayBeginPause), new StateMethod(StatePlayEndPause), null, false);
		SPaused = new StateMB(this, "Paused", new StateMethod(StatePausedBegin), new StateMethod(StatePausedUpdate), new StateMethod(StatePausedEnd));
		SMG = new StateMBP(this, "Minigame", new StateMethod(StateMGBegin), new StateMethod(StateMGUpdate), new StateMethod(StateMGEnd), new StateMethod(StateMGBeginPause), new StateMethod(StateMGEndPause), new StateMethod(StateMGUpdateGUI), true);
		SIntro = new StateMB(this, "Intro", new StateMethod(StateIntroBegin), new StateMethod(StateAnimUpdate), new StateMethod(StateIntroEnd));
		SExtro = new StateMB(this, "Extro", new StateMethod(StateExtroBegin), new StateMethod(StateAnimUpdate), new StateMethod(StateExtroEnd));
		SAnim = new StateMB(this, "Animation", new StateMethod(StateAnimBegin), new StateMethod(StateAnimUpdate), new StateMethod(StateAnimEnd));

		if(mgCameras != null)
		{
			int count = mgCameras.Length;
			for(int i = 0; i < count; ++i)
			{
				mgCameras[i].depth = 1.0f;
				mgCameras[i].enabled = false;
				miniGames[i].gameObject.SetActive(false);

				// The HUD is looked up on this level object, not on the minigame, so every
				// minigame shares the level's HUD.
				HUD mgHUD = GetComponent<HUD>();
				if(mgHUD)
				{
					miniGames[i].SetHUD(mgHUD);
				}

				if (isMgCameraRatioLimited != null && isMgCameraRatioLimited.Length > i && isMgCameraRatioLimited[i])
				{
					SetupCameraViewport(mgCameras[i]);
				}

			}
		}

		// Setup usr Camera
		if(usrCamera != null)
		{
			usrCamera.depthTextureMode = DepthTextureMode.None;
			usrCamera.transparencySortMode = TransparencySortMode.Orthographic;
			usrCamera.useOcclusionCulling = false;
			
		}

		if(bLookAtGyro)
		{
			lookAtGyro = usrCamera.gameObject.AddComponent(typeof(LookAtGyro)) as LookAtGyro;
			lookAtGyro.target = usrTargetCamera1;
			lookAtGyro.arrayContraint = v4ConstraintCamera;
			lookAtGyro.up = camUp;
		}
		
		OnStart();

		// Without a running game, the level plays itself: it queues all of its animations and
		// enters Play at once.
		if(!Red.gameRunning) {
			animationsToPlayOnDebug = new Queue<string>();
			if(animation != null) {
				foreach (AnimationState state in animation) {
					animationsToPlayOnDebug.Enqueue(state.name);
				}
			}
			Play();
		}
	}
	
	
	

	/// <summary>
	/// Straight line through two (ratio, FOV) points, evaluated at screenRatio. With bLow, a ratio
	/// of 1.4667, halfway between 1.6 and 1.333, yields the average of FOV_Android and FOV_IOS.
	/// Ratios outside the pair extrapolate, because the result is not clamped.
	/// </summary>
	protected float LerpScreenRatio(float screenRatio, bool bLow){
		float min;
		float max;
		float y1;
		float y2;
		if(bLow){
			min = 1.6f;
			max = 1.33333333f;
			y1 = FOV_Android;
			y2 = FOV_IOS;
		}else{
			min = 16/9.0f;
			max = 1.6f;
			y1 = FOV_16_9;
			y2 = FOV_Android;
		}
		float a = (y2-y1)/(max-min);
		float b = y1-a*min;
		return a*screenRatio+b;
	}
	
	//-----------------
	// INTERACTION/EDITING OBJECT
	
	public GameObject GetInteractiveObject(int i)
	{
		return m_lstInteractiveObjects[i].MainObject;
	}
	
	public int GetInteractiveObjectIdByName(string strName)
	{
		// Returns the index of the first object with that name, or -1 if none matches.
		for(int i = 0; i < m_lstInteractiveObjects.Count; i++)
		{
			if(m_lstInteractiveObjects[i].MainObject.name == strName)
				return i;
		}
		
		return -1;
	}

	public void AddInteractiveObject(GameObject go)
	{
		// Each registered object gets the shared cursor and an enabled collider, so taps can hit
		// it during Play.
		ObjectLevel objLvl = new ObjectLevel ( go, aCursor );
		m_lstInteractiveObjects.Add ( objLvl );
		objLvl.SetColliderEnable ( true );
	}
	
	public void RemoveInteractiveObject(int index)
	{
		// The help marker is hidden before removal so that it does not stay visible after the list
		// forgets the object.
		m_lstInteractiveObjects [index].SetHelpVisible ( false );
		m_lstInteractiveObjects.RemoveAt(index);
	}
	
	public void RemoveInteractiveObject(GameObject go)
	{
		int idx = -1;
		// Stops at the first entry for that object; an object that is not registered leaves the
		// list unchanged.
		for(int i=0;i < m_lstInteractiveObjects.Count && idx==-1;i++){
			if(m_lstInteractiveObjects[i].MainObject==go){
				idx = i;
			}
		}

		if ( idx != -1 )
		{
			m_lstInteractiveObjects [idx].SetHelpVisible ( false );
			m_lstInteractiveObjects.RemoveAt(idx);
		}
	}

	public void ClearInteractiveObject()
	{
		foreach ( ObjectLevel objLvl in m_lstInteractiveObjects )
			objLvl.Clear();

		m_lstInteractiveObjects.Clear ();
	}

	public void SetHelpVisible ( bool bVisible )
	{
		foreach ( ObjectLevel objLvl in m_lstInteractiveObjects )
			objLvl.SetHelpVisible ( bVisible );
	}
	
	/// <summary>
	/// Clears any soft pause first. The intro plays only when it is asked for and a clip is set;
	/// otherwise the level enters Play, unless it is already there, so its begin callback does not
	/// run twice.
	/// </summary>
	public virtual void Play(bool playIntro = false)
	{
		base.Pause(false);
		OnPlay();

		if(playIntro && introAnimation != null)
		  ChangeState(SIntro);
		else if(GetState() != SPlay)		
			ChangeState(SPlay);
	}
	
	public void SetInteractiveObjectActive(int id, bool isActive)
	{
		m_lstInteractiveObjects [id].MainObject.SetActive(isActive);
	}
	
	/// <summary>
	/// A hard pause enters the Paused state, which freezes the level into a texture; a soft pause
	/// only sets the base state graph's pause, which the Play and Minigame states handle through
	/// their pause callbacks.
	/// </summary>
	public override void Pause(bool bSoftPause)
	{
		OnPause();
		
		if(!bSoftPause)
		{
			ChangeState(SPaused);
		}
		else
		{
			base.Pause(true);
		}
	}
	
	public void UnPause()
	{
		// Clears the soft pause and resumes any running minigame; leaving the Paused state goes
		// through Play, which changes state.
		base.Pause(false);
		if(m_miniGame != null)
		{
			m_miniGame.Pause(false);
		}
	}
	
	public virtual void Stop()
	{
	}
	
	public bool IsInPause()
	{
		return GetState() == SPaused;
	}
	
	// GUIMGR METHOD

	public override void OnGUI()
	{
		base.OnGUI();	
	}
	
	protected override void OnUpdate()
	{
		// Interactive objects are updated before the state graph runs, so the current state sees
		// their state for this frame.
		foreach (ObjectLevel objLvl in m_lstInteractiveObjects)
			objLvl.Update ();

		base.OnUpdate();
	}
	
	public void SetGyroActive(bool bActive)
	{
		if(bLookAtGyro)
		{
			lookAtGyro.SetGyroActive(bActive);
		}
	}
	
	public void SetStage(Stage stage)
	{
		m_Stage = stage;

		OnSetStage();
	}
	
	public Stage GetStage()
	{
		return m_Stage;
	}

	public void SetLevelActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	public void SetEditableObjectVisible(int iID, bool isVisible)
	{
		aEditableObject[iID].SetActive(isVisible);
	}

	//-----------------
	//	STATE PLAY

	void StatePlayBeginPause()
	{
	}
	
	void StatePlayEndPause()
	{
	}
	
	void StatePlayBegin() 
	{ 
		// Every help marker starts hidden; StatePlayUpdate shows it only while the gyro moves
		// during a press.
		SetHelpVisible(false);
		OnPlayBegin();
		iFrameToWait = 0;
		isOnClick = false;
		
		if(bLookAtGyro)
		{
			lookAtGyro.SetActive(true);
		}
	}
	
	void StatePlayUpdate()
	{
		// In the self-playing mode, one queued animation is dequeued per frame. Starting it moves
		// the level into the Animation state, which returns to Play when the clip stops.
		if(!Red.gameRunning && animationsToPlayOnDebug.Count > 0){
			string nextAnim = animationsToPlayOnDebug.Dequeue();
			if(!animation.IsPlaying(nextAnim)) {
				PlayAnimationState(nextAnim);
			}
		}
		
		if(iFrameToWait < 2){
			iFrameToWait++;
			return;
		}
		
		OnPlayUpdate();
		// A press starts on mouse down and is resolved on mouse up. If the gyro moves in between,
		// the help markers are shown and the release only hides them again without picking.
		if(!isOnClick&&Input.GetMouseButtonDown(0)){
			isMoved = false;
			isOnClick = true;
		}
		if(isOnClick){
			if(!isMoved&&bLookAtGyro&&lookAtGyro.IsGyroHasMoved){
				SetHelpVisible(true);
				isMoved = true;
				return;
			}
			if(Input.GetMouseButtonUp(0)){
				isOnClick = false;
				if(bLookAtGyro){
					SetHelpVisible ( false );
				}
				if(!isMoved && m_lstInteractiveObjects!=null&&m_lstInteractiveObjects.Count>0){
					RaycastHit hit;
					Ray ray = usrCamera.ScreenPointToRay(Input.mousePosition);
					
					// The ray reaches 1000 units. Only the first registered object whose main
					// collider was hit is reported, first to the subclass and then to the Stage.
					if (Physics.Raycast (ray, out hit, 1000.0f)) {
						foreach (ObjectLevel objLvl in m_lstInteractiveObjects){
							if(hit.collider==objLvl.MainCollider){
								OnInteractiveObject(objLvl.MainObject);
								m_Stage.OnInteractiveObjectClick ( objLvl.MainObject );
								return;
							}
						}
					}
				}
			}
		}
	}
	
	void StatePlayEnd() 
	{ 
		OnPlayEnd(); 
		SetHelpVisible ( false );
		if(bLookAtGyro){ 
			lookAtGyro.SetActive(false);	
		}
	}

	//-----------------
	//	RENDER TO TEXTURE
	
	public void RenderLevelToTexture() {
		// Renders one frame into texRender and hands it to the CameraLevel. usrCamera is left
		// disabled, so the level stays a still image until something enables it again.
		usrCamera.enabled = true;
		
		usrCamera.targetTexture = texRender;
		usrCamera.Render();
		usrCamera.targetTexture = null;
		usrCamera.enabled = false;
		
		if (m_cameraLevel != null)
			m_cameraLevel.renderTexture = texRender;
	}
		
	void OnApplicationPause(bool pauseStatus) {
		// On resume, the snapshot is drawn again while the CameraLevel is displaying it, since
		// render texture contents can be lost while the application is in the background.
		if(!pauseStatus) {
			if(m_cameraLevel.camera.enabled) {
				RenderLevelToTexture();
			}
		}
	}
	
	//-----------------
	//	STATE PAUSED
	
	private void enableRenderToTexture() {
		// The texture is keyed by the level object's name plus "_Pause". disableRenderToTexture
		// returns it to RTManager, so the two calls must stay paired.
		texRender = Singleton<RTManager>.Instance.GetRT(gameObject.name + "_Pause");
		
		if (m_cameraLevel!=null)
		{
			m_cameraLevel.camera.enabled = true;
		}
		
		RenderLevelToTexture();
		
		PauseAnims(true);
		EnableColliders(false);		
	}
	
	private void disableRenderToTexture() {
		if (m_cameraLevel!=null)
		{
			m_cameraLevel.renderTexture.DiscardContents();
			m_cameraLevel.renderTexture = null;
			m_cameraLevel.camera.enabled = false;
		}
		
		// Reverses enableRenderToTexture: the live camera comes back, the texture is released, and
		// animations and colliders resume.
		usrCamera.enabled = true;
		
		Singleton<RTManager>.Instance.RemoveRT(ref texRender);
		
		PauseAnims(false);
		EnableColliders(true);	
	}

	void StatePausedBegin()
	{		
		enableRenderToTexture();
	}
	
	void StatePausedUpdate()
	{
	}
	
	void StatePausedEnd()
	{
		disableRenderToTexture();
	}

	public void StartMinigame(string name = null) {
		// A null name selects the first minigame. A named call picks the first minigame with that
		// name and its camera at the same index, and the state changes only once both are set.
		if(name==null && miniGames.Length>0){
			m_miniGame = miniGames[0];
			m_mgCamera = mgCameras[0];
		}
		
		int len = miniGames.Length;
		for(int i = 0 ; i < len; ++i){
			if(miniGames[i].name==name){
				m_miniGame = miniGames[i];
				m_mgCamera = mgCameras[i];
				i = len;
			}
		}
		
		if(m_miniGame != null && m_mgCamera != null){
			ChangeState(SMG);
		}
	}
	

	/// <summary>
	/// Stopping immediately reports the result to the Stage at once; otherwise the pre-stop
	/// callbacks fire and the fade-out in StateMGUpdate reports it when the fade ends.
	/// </summary>
	public void StopMinigame(bool immediatly = false) {
		if(immediatly){
			StopMG();
		}else{
			PrepareStopMG();
		}
	}

	public void FadeRenderTexture(Color value)
	{
		if(m_cameraLevel.mMaterial != null)
			m_cameraLevel.mMaterial.color = value;
	}

	void StateMGBegin() 
	{ 
		enableRenderToTexture();
		
		m_mgCamera.enabled = true;

		// With a fade material, the minigame starts only after the fade in StateMGUpdate. Without
		// one, it starts at once, and a fade time of 1 marks it as running.
		if(m_cameraLevel.mMaterial != null)
		{
			m_fadeLerpTime = 0.0f;
			m_cameraLevel.mMaterial.color = MG_FADE_START;
		}
		else
		{
			m_fadeLerpTime = 1.0f;
			StartMG();
		}
        	
		// Back button anchored at the bottom-left of the GUIManager's reference height: 149 by 47
		// units, its top edge 67 units above the bottom.
		m_buttonBackRect = new Rect ( 0 , Singleton<GUIManager>.Instance.OriginalHeight - 67, 149.0f, 47.0f );
	}

	private void StartMG()
	{
		m_miniGame.Play();
		m_Stage.OnMinigamePlay(m_miniGame.name);
	}

	private void PrepareStopMG()
	{
		if(m_miniGame.IsFinish()){
			m_Stage.OnMinigamePreSucceded(m_miniGame.name);
		}else{
			m_Stage.OnMinigamePreQuit(m_miniGame.name);
		}

		// Starting at -1 makes StateMGUpdate run the 0.25 second fade-out, after which StopMG
		// reports the outcome.
		m_fadeLerpTime = -1.0f;

		m_mgCamera.enabled = false;
		m_miniGame.Stop();
	}

	private void StopMG()
	{
		// Signal to update chapter info
		if(m_miniGame.IsFinish()){
			m_Stage.OnMinigameSucceded(m_miniGame.name);
		}else{
			m_Stage.OnMinigameQuit(m_miniGame.name);
			m_Stage.LaunchLevel();
		}
	}

	void StateMGUpdate()
	{
		// Each phase lasts FADE_DURATION: at 60 frames per second each frame adds about 0.067, so
		// about 15 frames. Input from the minigame is only checked while the fade time is exactly
		// 1 or more.
		if(m_fadeLerpTime >= 0.0f && m_fadeLerpTime < 1.0f)
		{
			m_fadeLerpTime += Time.deltaTime / FADE_DURATION;

			if(m_fadeLerpTime >= 1.0f)
			{
				m_cameraLevel.mMaterial.color = MG_FADE_END;
				StartMG();
			}
			else
			{
				m_cameraLevel.mMaterial.color = Color.Lerp(MG_FADE_START, MG_FADE_END, m_fadeLerpTime);
			}
		}
		else if(m_fadeLerpTime < 0.0f)
		{
			m_fadeLerpTime += Time.deltaTime / FADE_DURATION;
			
			if(m_fadeLerpTime >= 0.0f)
			{
				m_fadeLerpTime = 1.0f;
				FadeRenderTexture(MG_FADE_START);
				StopMG();
			}
			else
			{
				// 1 + m_fadeLerpTime maps the range -1 to 0 onto 0 to 1, taking the tint from
				// MG_FADE_END back to MG_FADE_START.
				FadeRenderTexture(Color.Lerp(MG_FADE_END, MG_FADE_START, 1.0f + m_fadeLerpTime));
			}
		}
		else if(m_miniGame.IsCancelled()) {
			PrepareStopMG();
		}
		else if(m_miniGame.IsFinish()) {
			PrepareStopMG();
		}
		else {
			// Every signal the minigame has queued is forwarded to the Stage in the same frame.
			while ( m_miniGame.HasSignal () )
				m_Stage.OnMinigameSignal ( m_miniGame.name, m_miniGame.GetSignal () );
		}
	}

	void StateMGUpdateGUI()
	{
		// The back button is hidden during both fades and appears only while the minigame runs.
		if(m_fadeLerpTime < 1.0f)
		{
			return;
		}

		Singleton<GUIManager>.Instance.BeginGUI();
		GUI.DrawTexture(m_buttonBackRect, texBack, ScaleMode.StretchToFill);	
		
		if(GUI.Button(m_buttonBackRect, string.Empty,new GUIStyle()))
		{
		}

		Singleton<GUIManager>.Instance.EndGUI();
	}

	void StateMGEnd() 
	{ 
		disableRenderToTexture();

		m_mgCamera.enabled = false;
		
		// Clearing both references lets the next StartMinigame select again, and UnPause stops
		// forwarding to a minigame that has ended.
		m_miniGame = null;
		m_mgCamera = null;
	}

	void StateMGBeginPause() 
	{ 
		m_miniGame.Pause(true);
	}

	void StateMGEndPause() 
	{ 
		m_miniGame.Pause(false);
	}

	//-----------------
	//	STATE ANIM

	void StateIntroBegin()
	{
		// Without an intro clip the level goes straight to Play, and the Intro end callback still
		// notifies the Stage.
		if(introAnimation != null)
		{
			m_stateAnimName = introAnimation.name;
			PlayAnimationWorld(m_stateAnimName);
		}
		else
			ChangeState(SPlay);
	}
	
	void StateIntroEnd()
	{
		if(m_Stage != null)
			m_Stage.OnIntroAnimEnd();
	}

	void StateExtroBegin()
	{
		if(extroAnimation != null)
		{
			m_stateAnimName = extroAnimation.name;
			PlayAnimationWorld(m_stateAnimName);
		}
		else
			ChangeState(SPlay);
	}
	
	void StateExtroEnd()
	{
		m_Stage.OnExtroAnimEnd();
	}

	void StateAnimBegin() 
	{
		PlayAnimationWorld(m_stateAnimName);
	}

	void StateAnimEnd() 
	{
		if(m_Stage != null)
		{
			m_Stage.onAnimationStateEnd(m_stateAnimName);
		}
		
		m_stateAnimName = null;

	}
	
	/// <summary>
	/// Shared by the Intro, Extro and Animation states: once the clip stops, the level returns to
	/// Play, which runs the matching end callback.
	/// </summary>
	void StateAnimUpdate()
	{
		if(!animation.IsPlaying(m_stateAnimName) )
		{
			ChangeState(SPlay);
		}
	}
					
	//-----------------
	//	SEQUENCER
	
	public void Unload()
	{
		// Detaches both cameras from any texture and renders each once, then returns the pause
		// texture to RTManager if one is still held.
		m_cameraLevel.renderTexture = null;
		usrCamera.targetTexture = null;
		m_cameraLevel.camera.Render();
		usrCamera.Render();
		
		if (texRender != null)
			Singleton<RTManager>.Instance.RemoveRT(ref texRender);
	}
	
	private void EnableColliders(bool bEnable)
	{
		foreach(ObjectLevel objLvl in m_lstInteractiveObjects)
			objLvl.SetColliderEnable ( bEnable );
	}

	private void PauseAnims(bool bPause)
	{
		// Speed 0 freezes each clip in place and 1 resumes normal speed, for this object's
		// animations and for those of its children.
		float speed = bPause ? 0.0f : 1.0f;
		if (animation!=null)
		{
			foreach(AnimationState state in animation)
				state.speed = speed;
		}

		Animation[] aAnimations = transform.GetComponentsInChildren<Animation>();
		foreach(Animation anim in aAnimations)
		{
			foreach(AnimationState state in anim)
				state.speed = speed;
		}
	}
	
	public void PlayAnimationWorld(string strAnim, float fSpeed = 1.0f)
	{
		// Layer 10 lets these level animations take precedence over clips playing on lower layers
		// of the same Animation component.
		animation[ strAnim ].layer = 10;
		animation[ strAnim ].speed = fSpeed;
		
		animation.Play( strAnim );
	}
	
	public void GoToEndOfAnimation(string strAnim)
	{
		gameObject.SampleAnimation(animation[ strAnim ].clip, 1.0f);// Sample the last frame
	}
	
	public void PlayAnimationState(string strAnim)
	{
		m_stateAnimName = strAnim;
		ChangeState(SAnim);
	}


}
