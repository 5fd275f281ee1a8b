/*
 * Runs one level in three screens (briefing, weapon placement and results), and each is drawn by
 * whichever method the onGUI delegate holds. Update reads the input and sends left clicks either
 * to the briefing or to TryAttack. It pitches the camera's parent, yaws its grandparent, pans the
 * grandparent inside a box fixed in Start and zooms along local z. Placing a weapon spends
 * currency, and running out of currency or reaching the hard block count schedules the results
 * screen. Static state (instance, the lock counter and the block count) is reset in Awake, so each
 * loaded level starts from zero.
 */
using UnityEngine;
using System.Collections;

public delegate void VoidFunction();
[System.Serializable]
public class VictoryCondition{
	public int easy = 5;
	public int normal = 10;
	public int hard = 15;
}
public class CameraController : MonoBehaviour {
	
	public static CameraController instance;
	
	private Weapon weaponCurrent;
	public LayerMask clickMask;
	static float rayDistance = 100;
	
	public Weapon[] wepons;
	
	private Rect buttonsRect;
	static Vector2 buttonSize = new Vector2(143, 180);
	
	/// <summary>
	/// The screen OnGUI draws now; Update compares it with the draw methods to decide what a click
	/// or Escape means.
	/// </summary>
	VoidFunction onGUI = delegate{};
		
	private string brifingText = string.Empty;
	private int activeBrifing = 0;
	public string[] brifing;
	public Texture brifingBack;
	public Texture bossFoto;
	
	public AudioClip soundBrifing;
	public AudioClip soundAlienText;
	public AudioClip soundLevelMusic;
	
	public VictoryCondition victoryConditions;
	
	//resualt strings
	static float waitVictoryScore = 5;
	static string textEsc = "What do you wish, my General?";
	static string loseText = "We failed in this mission, my General :(";
	static string easyText = "Well i'm sure you can kill more humans if you try harder.";
	static string normalText = "Good job! Only few miserable humans survived. Next time kill them all.";
	static string hardText = "Such a great success! Like this city never exist. The Queen will be happy.";
	
	static int _destroyedBlocks = 0;
	/// <summary>
	/// Block writes this when an important block falls. Every write that leaves the count at or
	/// above victoryConditions.hard schedules ShowScoreAfter after waitVictoryScore seconds.
	/// </summary>
	public static int destroyedBlocks{
		get {return _destroyedBlocks;}
		set {
			_destroyedBlocks = value;
			if (instance.victoryConditions.hard <= _destroyedBlocks)
			instance.StartCoroutine("ShowScoreAfter", waitVictoryScore);
		}
	}
	/// <summary>
	/// A static copy of frameLifeChance set in Awake; RemoveRigidbody reads it to decide how much
	/// debris stays.
	/// </summary>
	public static float chanceFrameToLife = 1;
	public float frameLifeChance = 1;
	
	/// <summary>
	/// Counts the input locks held, and input is free only at zero. Each GetControll needs a
	/// matching FreeControll, which LockByTime does after its delay.
	/// </summary>
	static int lockedCount = 0;
	public static void GetControll() {++lockedCount;}
	public static void FreeControll() { --lockedCount;}
	public static bool isControllFree { get { return lockedCount < 1;}}
	public static void LockByTime(float lockTime)
	{
		GetControll();
		instance.StartCoroutine(FreeAfterTime(lockTime));
	}
	static IEnumerator FreeAfterTime(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		FreeControll();
	}
	
	
	
	public int currency = 100;
	/// <summary>
	/// Half-extents in x and z of the pan area around the pivot's starting position; Start turns
	/// them into the min/max pairs moveByX and moveByZ.
	/// </summary>
	public Vector2 moveRadius = Vector2.zero;
	private Vector2 moveByX;
	private Vector2 moveByZ;
	
	/// <summary>
	/// Static fields keep their values across level loads, so they are reset here before anything
	/// in the new level reads them.
	/// </summary>
	void Awake(){
		lockedCount = 0;
		instance = this;
		_destroyedBlocks = 0;
		onGUI = GUIDrawBrifing;
		
		ResetSkulls();
		chanceFrameToLife = frameLifeChance;
	}
	void Start () {
	
		weaponCurrent = wepons[0];
		// The weapon bar in mouse coordinates, where y counts from the bottom. It covers the top
		// 180 pixels, the same area GUIDrawWeapons draws from GUI y 0, and is 143 pixels wide per
		// weapon.
		buttonsRect = new Rect(0, Screen.height - buttonSize.y, buttonSize.x * wepons.Length, buttonSize.y );

		StartCoroutine("AnimateText", brifing[0]);
		SoundMaster.PlayMusic(soundBrifing);
		
		// With pivot x 0 and moveRadius (10, 5), x is held in [-10, 10] and z in [-5, 5].
		Vector3 centerPos= transform.parent.parent.position;
		moveByX.x = centerPos.x - moveRadius.x;
		moveByX.y = centerPos.x + moveRadius.x;
		
		moveByZ.x = centerPos.z - moveRadius.y;
		moveByZ.y = centerPos.z + moveRadius.y;
		
		attackArea = Instantiate(Defaults.instance.attackAreaPref) as Transform;
	}
	
	
		bool isShowHelp = false ;
		Vector3 startMousePos;
		Vector3 startCameraRotation;
	void Update ()
	{
		
		//GUI
		if (Input.anyKey)
		{ 
			if (Input.GetMouseButtonDown(0))
			{
				// A click either advances the briefing or, on the weapon screen with no lock and
				// no help shown, places a weapon. Any click closes help.
				if (onGUI == GUIDrawBrifing) ButtonUpdateBrifing();
				else 
				if (onGUI == GUIDrawWeapons &&  isControllFree && !isShowHelp) TryAttack();
				
				isShowHelp= false;
			}
			
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				isShowHelp= false;
				// Escape switches between the results screen and the weapon screen; from the
				// briefing it opens the results.
				if (onGUI != GUIDrawResults )
					ShowLevelScore();
				else 
					HideLevelScore();
			}
			
			if (Input.GetButtonDown("Rotate"))
			{
				isShowHelp = false;
				SaveLastCameraPos();
			}
			if (Input.GetButton("Rotate"))
			{
				// Each pixel of mouse travel since the rotate press turns the view half a degree.
				// A 40-pixel drag upward lowers pitch by 20 degrees, clamped to 10..85, while
				// horizontal drag turns yaw without limit.
				Vector3 screenDelta = (Input.mousePosition - startMousePos) * 0.5f;
				
				Vector3 rot;
				rot = new Vector3( Mathf.Clamp(startCameraRotation.x - screenDelta.y,minCameraAngle, maxCameraAngle) , 0,0);
				transform.parent.localRotation = Quaternion.Euler(rot);
				
				rot = new Vector3( 0 , startCameraRotation.y + screenDelta.x, 0);
				transform.parent.parent.localRotation = Quaternion.Euler(rot);
			}
				
	
			//Camera Moving
			Vector3 translateDistance = new Vector3( Input.GetAxis("Horizontal") , 0,  Input.GetAxis("Vertical") );
			if (translateDistance.sqrMagnitude > 0)
			{
				print(translateDistance);
				Transform camPivot = transform.parent.parent;
				// Translate works in the pivot's local space, so movement follows its yaw. The
				// Accelerate axis adds up to accelSpeed to the base 5 units per second, and the
				// position is then clamped back into the pan box.
				camPivot.Translate(translateDistance
								* Time.deltaTime 
								* (moveSpeed + accelSpeed * Input.GetAxis("Accelerate")) 
								);
				
				translateDistance = camPivot.position;
				camPivot.position= new Vector3( 
						Mathf.Clamp(translateDistance.x, moveByX.x, moveByX.y),
						translateDistance.y, 
						Mathf.Clamp(translateDistance.z, moveByZ.x, moveByZ.y)
					);
			}
			
			//some keys
			if (Input.GetKeyDown(KeyCode.F1))
			{
				isShowHelp = !isShowHelp;
			}
			if (Input.GetKeyDown(KeyCode.Alpha1) && wepons.Length >= 1) 
				weaponCurrent = wepons[0];
			
			if (Input.GetKeyDown(KeyCode.Alpha2)  && wepons.Length >= 2) 
				weaponCurrent = wepons[1];
			
			if (Input.GetKeyDown(KeyCode.Alpha3) && wepons.Length >= 3) 
				weaponCurrent = wepons[2];
			
			if (Input.GetKeyDown(KeyCode.Alpha4) && wepons.Length >= 4) 
				weaponCurrent = wepons[3];
			
			if (Input.GetKeyDown(KeyCode.Alpha5) && wepons.Length >= 5) 
				weaponCurrent = wepons[4];
		}
		
		// Zoom sits outside the anyKey check, so it responds with no key held; z stays between -30
		// and -8.
		if (Input.GetAxis("Zoom") != 0){
			float newZ = transform.localPosition.z;
			newZ = Mathf.Clamp(newZ + Input.GetAxis("Zoom"), zoomMin, zoomMax);
			transform.localPosition = new Vector3(0, 0, newZ);
		}
	}
	
	static float maxCameraAngle = 85;
	static float minCameraAngle = 10;
	
	static float zoomMax = -8;
	static float zoomMin = -30;
	
	static float moveSpeed = 5;
	static float accelSpeed = 5;
	
	void TryAttack(){
		// Clicks over the weapon bar select a weapon and must not also place one.
		if (buttonsRect.Contains(Input.mousePosition)) return;
		
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, rayDistance, clickMask)){
			// With no weapon selected or too little currency, nothing is placed. Otherwise the
			// prefab spawns at the corrected point and its cost is deducted.
			if (weaponCurrent && weaponCurrent.cost <= currency)	{
				
				
				Vector3 pos = AttackPosCorrection(hit);
				Instantiate(weaponCurrent, pos ,weaponCurrent.transform.rotation);
				
				currency -= weaponCurrent.cost;
				// Spending the last funds opens the results after the weapon's playTime.
				if (currency <= 0) 
				{
					StartCoroutine("ShowScoreAfter", weaponCurrent.playTime);
				}
			} else 
				Debug.LogWarning("Not anougth funds.");
		}
	}
	
	
	private Transform attackArea;
	/// <summary>
	/// Runs from ButtonShowWeapons until StopAllCoroutines. Every 0.2 s it moves the marker to
	/// where a click would land, or parks it at (1000, 1000, 1000) when the ray hits nothing, and
	/// the current weapon then scales it.
	/// </summary>
	IEnumerator UpdateAttackArea()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.2f);
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, rayDistance, clickMask))
				attackArea.position = AttackPosCorrection(hit);
			else attackArea.position = new Vector3(1000, 1000, 1000);
			
			weaponCurrent.ScaleAttackArea(attackArea);
		}
	}
	/// <summary>
	/// A hit on a Block targets that block's own position. Any other hit snaps to the nearest whole
	/// x and z at height 1, so (2.6, 0, -1.4) becomes (3, 1, -1).
	/// </summary>
	Vector3 AttackPosCorrection(RaycastHit hit)
	{
		Vector3 pos = hit.point;
		if (hit.transform.GetComponent<Block>()) 
		{
			pos = hit.transform.position;
		}
		else
		{
			pos = new Vector3(Mathf.Round(pos.x), 1f, Mathf.Round(pos.z));
		}
		return pos;
	}
	
	
	
	public Texture cursorNormal;
	public Texture cursorLocked;
	private Texture cursor;
	private void OnGUI()
	{
		GUI.depth = 5;
		GUI.skin = Defaults.instance.gameSkin;
		onGUI();
		
		if (isShowHelp)
			GUIDrawHelp();
		
		bool isShowCursor = true;
		if (isControllFree)
			cursor = cursorNormal;
		else 
		{
			cursor = cursorLocked;
			isShowCursor = false;
		}
		// A 64x64 cursor centred on the mouse; GUI y counts from the top, so the mouse y is
		// subtracted from Screen.height.
		GUI.DrawTexture(new Rect(Input.mousePosition.x - 32,  (Screen.height - Input.mousePosition.y) - 32 , 64, 64), cursor);
		
		// The target marker shows only while input is free and the camera is not rotating.
		attackArea.renderer.enabled = isShowCursor && !Input.GetButton("Rotate");
	}
	void GUIDrawWeapons() {
		
		Rect rectCurrency = new Rect(Screen.width - 270, 20, 260, 137);
		GUI.Label(rectCurrency, currency + "&" , GUI.skin.GetStyle("FundsLabel"));
		
		Rect rect = new Rect(0, 0, buttonSize.x, buttonSize.y);
		foreach (Weapon weapon in wepons){
			
			// Unaffordable weapons are drawn disabled, and GUI.enabled is restored after each
			// button.
			GUI.enabled = currency >= weapon.cost;
			
			// Toggle returns true for the selected weapon every frame, so the inequality limits
			// the sound and the switch to a real change.
			if ( GUI.Toggle(rect, weapon == weaponCurrent , weapon.cost + "&", GUI.skin.GetStyle(weapon.name)) && weapon != weaponCurrent)
			{
				SoundMaster.PlayUISound(Defaults.instance.soundActivateWeapon);
				weaponCurrent = weapon;
			}
			
			rect.x += rect.width;
			GUI.enabled = true;
		}
		
		rect = new Rect(0, Screen.height - 60 , 240, 60 );
		GUI.Label(rect, "Press F1 for help", GUI.skin.GetStyle("LevelButton"));}
	
	
	void GUIDrawBrifing(){
		Rect rect = new Rect(0, 0, Screen.width, Screen.height);
		GUI.DrawTexture(rect, brifingBack);
		rect = new Rect(250, Screen.height - 160, Screen.width - 350, 90);
		GUI.Label(rect, brifingText);
		rect = new Rect(0, (Screen.height - bossFoto.height) , bossFoto.width, bossFoto.height);
		GUI.DrawTexture(rect, bossFoto);
		
		rect = new Rect(Screen.width * 0.5f - 210, 0, 421, 132);
		// The title casts the loaded level index to LevelTypes to get its name.
		GUI.Label(rect, "Mission " + Application.loadedLevel + " - " + ((LevelTypes) Application.loadedLevel),   GUI.skin.GetStyle("HugeControll") );
	}
	void GUIDrawResults(){
		// The results panel is drawn over the briefing backdrop and portrait.
		GUIDrawBrifing();
		
		Rect rect = new Rect(Screen.width * 0.5f - 300, Screen.height * 0.5f - 200, 600, 330);
		GUI.Box(rect , string.Empty);
		
		Rect rectSkulls = new Rect(Screen.width * 0.5f - 237, rect.y + 20,158,215);
		
		// SetSkullWhiteAfter swaps entries while this redraws every frame, so the skulls whiten
		// one after another.
		for (int i = 0; i < skulls.Length; ++i)
		{
			GUI.DrawTexture(rectSkulls, skulls[i]);
			rectSkulls.x += rectSkulls.width;
		}
		
		rect = new Rect(rect.x, rect.y + 250, 200, 80);
		if (GUI.Button(rect, "Mission list", GUI.skin.GetStyle("LevelButton")))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			Application.LoadLevel("SelectMission");
		}
		rect.x += rect.width;
		if (GUI.Button(rect, "Replay", GUI.skin.GetStyle("LevelButton")))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			Application.LoadLevel(Application.loadedLevel);
		}
		rect.x += rect.width;
		// In demo mode, level 4 shows a button that calls Menu.GetFullVersion instead of Next
		// mission.
		if (Menu.isDemo && Application.loadedLevel == 4)
		{
			if (GUI.Button(rect, "More levels", GUI.skin.GetStyle("LevelButton")))
			{	
				SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
				Menu.GetFullVersion();
			}
		}
		else 
		if (GUI.Button(rect, "Next mission", GUI.skin.GetStyle("LevelButton")))
		{
			SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
			Application.LoadLevel(Application.loadedLevel + 1);
		}
	}
	void GUIDrawHelp(){
		Rect rect = new Rect((Screen.width - 700)*0.5f, (Screen.height- 350)*0.5f,700,350);
		GUI.DrawTexture(rect, Defaults.instance.helpBack);
		
		rect = new Rect( (Screen.width - 400)*0.5f,  Screen.height* 0.5f-80, 400, 40);
		GUI.Label( rect, "Left mouse - use weapon", GUI.skin.GetStyle("LevelButton"));
		rect.y += rect.height;
		GUI.Label( rect, "Right mouse (or left Ctrl) - rotate camera", GUI.skin.GetStyle("LevelButton"));
		rect.y += rect.height;
		GUI.Label( rect, "WASD (or arrow buttons) - move camera", GUI.skin.GetStyle("LevelButton"));
		rect.y += rect.height;
		GUI.Label( rect, "Esc - menu", GUI.skin.GetStyle("LevelButton"));
	}
	
	void ButtonUpdateBrifing(){
		SoundMaster.PlayUISound(Defaults.instance.soundButtonPress);
		// The first click completes a line that is still typing and the next moves on; the line
		// counts as finished once it equals the full text.
		if (brifingText != brifing[activeBrifing])
		{
			StopCoroutine("AnimateText");
			brifingText = brifing[activeBrifing];
		} else 
		{
			++activeBrifing;
			// After the last line the weapon screen and the level music start.
			if(activeBrifing >= brifing.Length) 
			{
				ButtonShowWeapons();
				SoundMaster.PlayMusic(soundLevelMusic);
			}
			else 
			{
				StopCoroutine("AnimateText");
				StartCoroutine("AnimateText",  brifing[activeBrifing]);
			}
		}
	}
	void ButtonShowWeapons(){
		onGUI = GUIDrawWeapons;
		
		StartCoroutine("UpdateAttackArea");
	}
	
	/// <summary>
	/// Adds one character every 0.05 s, so a 40-character line takes 2 s, and plays the alien sound
	/// for each character that is not a space. It is started by name so
	/// StopCoroutine("AnimateText") can stop it.
	/// </summary>
	IEnumerator AnimateText(string text){
		
		brifingText = string.Empty;
		for (int i = 0; i < text.Length ; ++i)
		{
			yield return new WaitForSeconds(0.05f);
			if (text[i] != ' ') SoundMaster.PlayUISound(soundAlienText);
			brifingText += text[i];
		}
	}
	
	IEnumerator ShowHelp(){
		isShowHelp = true;
		yield return new WaitForSeconds(3);
		isShowHelp = false;
	}
	
	
	void ShowLevelScore()
	{
		// This also stops pending FreeAfterTime unlocks, so the counter is zeroed here.
		// UpdateAttackArea stops too, and HideLevelScore restarts it.
		StopAllCoroutines();
		
		lockedCount = 0;
		
		onGUI = GUIDrawResults;
		StartCoroutine("AnimateText", GetScoreText());
	}
	
	void HideLevelScore()
	{
		ButtonShowWeapons();
	}
	
	/// <summary>
	/// Chooses the first tier reached, testing hard, then normal, then easy. With 5/10/15, 12
	/// blocks lights two skulls at 0.4 s and 0.8 s. The easy and lose texts apply only once
	/// currency is spent; before that the Escape prompt appears.
	/// </summary>
	string GetScoreText()
	{
		ResetSkulls();
		
		
		float delta = 0.4f;
		if (_destroyedBlocks >= victoryConditions.hard)
		{
			for (int i = 0; i < skulls.Length; ++i)
				 StartCoroutine(SetSkullWhiteAfter((delta * (i+1)), i));
			return hardText;
		}
		else 
			if (_destroyedBlocks >= victoryConditions.normal){
			StartCoroutine(SetSkullWhiteAfter(delta, 0));
			StartCoroutine(SetSkullWhiteAfter(delta*2, 1));
			return normalText;
		} else 
			if (_destroyedBlocks >= victoryConditions.easy && currency <= 0){
			StartCoroutine(SetSkullWhiteAfter(delta, 0));
			return easyText;
		} else 
			if  (currency <= 0) return loseText; 
			else  return textEsc;
	}
	
	/// <summary>
	/// Three result slots, black until SetSkullWhiteAfter replaces an entry.
	/// </summary>
	Texture[] skulls;
	void ResetSkulls(){
		skulls = new Texture[] {	Defaults.instance.skullBlack,
							Defaults.instance.skullBlack,
							Defaults.instance.skullBlack };
	}
	
	IEnumerator SetSkullWhiteAfter(float waitTime, int skullNumber)
	{
		yield return new WaitForSeconds(waitTime);
		SoundMaster.PlayEffectAfter(0, Defaults.instance.soundSkullScore, transform.position + Vector3.forward);
		skulls[skullNumber] = Defaults.instance.skullWhite;
	}
	
	IEnumerator ShowScoreAfter(float waitTime){
		yield return new WaitForSeconds(waitTime);
		
		ShowLevelScore();
	}
	
	public void CameraShake()
	{
		transform.parent.animation.CrossFade("CameraShake");
	}
	
	void SaveLastCameraPos()
	{
		startMousePos = Input.mousePosition;
		// Pitch is read from the parent and yaw from the grandparent, the same split Update uses
		// when it applies the drag.
		startCameraRotation = transform.parent.localRotation.eulerAngles;
		startCameraRotation.y = (transform.parent.parent.localRotation.eulerAngles.y);
	}
	
}
