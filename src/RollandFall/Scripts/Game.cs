/*
 * Runs one round of the game and the saved data around it. StartGame builds a PlanetManager,
 * places and initializes the player, resets the counters and registers a game-count event. Each
 * frame, Update steps the planet manager, raises the meters from the player's x position and moves
 * the camera to frame the current planet, the next planet and the trajectory's highest point. When
 * the player drops below the view, Die runs once, discards the planet manager, banks the atoms,
 * stores best scores and may show an ad. Atom pickups and achievement unlocks arrive through
 * ProcessAtom and the AchievementUnlocked event, and both add to the shared Bank.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;


/// <summary>
/// Inspector-editable sprites, UI texts, sounds and the shooting-star prefab that Game reads.
/// atomSounds needs at least three clips because ProcessAtom picks an index from 0 to 2.
/// </summary>
[System.Serializable]
public class VisualSettings
{
    public Sprite[] planetSprites;
    public Sprite[] atoms;

	public UnityEngine.UI.Text AtomsText;
	public UnityEngine.UI.Text MetersText;

	public AudioClip[] atomSounds;

	public GameObject ShootingStar;
}

public class Game : MonoBehaviour {
	public const int ads = 0;
    private static Game _instance;
	private Player player;
    private PlanetManager planetManager;
    public static double timeDiff, timeNow, savedTime;
    
    public VisualSettings visuals;

    /// <summary>
    /// Holds the goals currently pursued. Every achievement event is registered against this list,
    /// and UpdateGoals reads its first three entries.
    /// </summary>
    private List<Achievement> _ActiveAchievements = new List<Achievement>(3);
	public bool paused{get; set;}
    
    private Planet currentPlanet;

	private int AtomCount;
	private int _metersTraveled;
	/// <summary>
	/// The setter only ever raises the value, so a run's distance is its furthest point and moving
	/// back left never lowers it. A reset must therefore write _metersTraveled directly, as
	/// StartGame does.
	/// </summary>
	public int metersTraveled{
		get{return this._metersTraveled;}
		set{if(value > this._metersTraveled){this._metersTraveled = value;}}
	}

	/// <summary>
	/// Marks that Die has already run for the current death, so it is not repeated on later frames.
	/// StartGame clears it.
	/// </summary>
	private bool tmpDead;

    Vector3 StartPosition{get{return new Vector3(0,3.5f,-0.001f);}}


    /// <summary>
    /// Finds the atom counter image by name on every read and converts its screen position into a
    /// world-space point.
    /// </summary>
    public Vector2 AtomsTweenTarget{get{return Camera.main.ScreenToWorldPoint(GameObject.Find("Atoms_Counter_Img").transform.position);}}
    
    private AchievementsManager _AchievementManager; 
    
	/// <summary>
	/// Upgrade level read from PlayerPrefs in StartGame, 0 when never saved. It is passed to
	/// UpgradeInfo.GetMultiplierPower each time an atom is counted.
	/// </summary>
	private int _AtomMultiplier = 1;

	/// <summary>
	/// Lazily finds the scene's Game component on first access and caches it for later calls.
	/// </summary>
	public static Game instance{
		get{
			if(_instance == null){
				_instance = GameObject.FindObjectOfType<Game>();
			}
			return _instance;
		}}



	public bool _IsRunning {get;set;}

	public Bank _Bank {get; set;}

	public string appVersion  = "1.0.5";
	public string appId = "YOUR_ADCOLONY_APP_ID";
	public string zoneString = "YOUR_ADCOLONY_ZONE_ID";

	private string FLURRY_API = "YOUR_FLURRY_API_KEY";


	private float randAd;
	public void Awake(){
		this._AchievementManager = new AchievementsManager();
		this._AchievementManager.LoadAchievements();
		// OrderBy sorts false before true, so locked achievements come first. It is a stable sort,
		// so their saved order is kept before the first three are taken.
		this._ActiveAchievements = this._AchievementManager.achievements.OrderBy(a => a.unlocked).Take(3).ToList();
		player = GameObject.Find("_Major_Tom").GetComponent<Player>();
		this._Bank = new Bank();

		DOTween.Init(true, true, LogBehaviour.ErrorsOnly);
		Application.targetFrameRate = 60;

		AdColony.Configure(this.appVersion, this.appId, new string[]{this.zoneString});
		Appodeal.initialize("YOUR_APPODEAL_APP_KEY");
	}
	// Use this for initialization
	public void Start () {

		// Ends any open session before starting a new one, so each Start begins a fresh analytics
		// session.
		FlurryAgent.Instance.onEndSession();
		FlurryAgent.Instance.onStartSession(this.FLURRY_API);


		// Forwards every unlock reported by the manager to UnlockAchievement, which acts only if
		// it matches an active goal.
		this._AchievementManager.AchievementUnlocked += (object sender, AchievementEventArg e) => 
		{
			this.UnlockAchievement(e.Data);
		};
		this.AtomCount = 0;
        this.metersTraveled = 0;

    
	}

	/// <summary>
	/// The planet manager is rebuilt before the player is placed, and planetManager.Init receives
	/// the player only after player.Init has run.
	/// </summary>
	public void StartGame(){
		planetManager = new PlanetManager(visuals.planetSprites, visuals.atoms);

		player.GetComponent<Rigidbody2D>().gravityScale = 1f;
        
        player.transform.position = StartPosition;
        player.Init();
        
        
        // The metersTraveled setter would ignore 0 after an earlier run of, say, 120, so the field
        // is written directly.
        _metersTraveled = 0;
        // D4 pads to four digits, so 0 shows as "0000M".
        this.visuals.MetersText.text = this.metersTraveled.ToString("D4") + "M";
		this.AtomCount = 0;
		this.visuals.AtomsText.text = this.AtomCount.ToString();

		this._IsRunning = true;
		this.paused = false;
		tmpDead = false;
		planetManager.Init(player);

		 if(_AchievementManager!=null)       
                _AchievementManager.RegisterEvent(AchievementType.GameCount, _ActiveAchievements.ToArray());

		this._AtomMultiplier = PlayerPrefs.GetInt("_AtomMultiplier", 0);

		// Puts the camera back at the origin with z = -10, so the player at z ≈ 0 is in front of
		// it.
		Camera.main.transform.position = new Vector3(0,0,-10);
	}
    


	// Update is called once per frame
	void Update () 
    {
		// Before StartGame and after Die the planet manager is null, so no game logic runs on
		// those frames.
		if(this.planetManager == null){
			return;
		}
		if(this.IsDead()){
			if(!tmpDead){
				Die();
				this.tmpDead = true;
			}
			return;
		}
		// Escape pauses only when not already paused, then fills in the goal texts before showing
		// the goals screen.
		if(Input.GetKeyDown(KeyCode.Escape) && this.paused == false)
        {
            
			this.PauseGame();
			this.UpdateGoals();
			InterfaceManager.instance.SwitchScreen(ActiveScreen.Goals);
        }
        
		this.planetManager.Update();

		// StartPosition.x is 0, so the distance is the player's rounded x. For example, x = 12.4
		// gives 12, shown as "0012 m".
		this.metersTraveled = Mathf.RoundToInt(this.StartPosition.x + this.player.transform.position.x);
        string meters = metersTraveled.ToString("D4");
		this.visuals.MetersText.text = meters + " m";

        DoCameraEveryFrame();
	}

	/// <summary>
	/// Records the planet the player is closest to as current before NewPlanet adds the next one.
	/// </summary>
	public void OnPlanetLand(){
		if(this.planetManager != null){
			SetCurrentPlanet();
			this.planetManager.NewPlanet();
		}
	}

	/// <summary>
	/// Parks the player far away at (1000, 1000) with no gravity or velocity, and nulls the manager
	/// so Update stops. With SwitchScreen false it returns right after that cleanup, so nothing is
	/// banked, no best scores are stored and no ad or stats are shown.
	/// </summary>
	public void Die(bool SwitchScreen = true){

		this._IsRunning = false;

		player.transform.SetParent(null);
		player.GetComponent<Rigidbody2D>().gravityScale = 0f;
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        player.transform.position = new Vector3(1000,1000,0);

		if(planetManager != null)planetManager.CleanUp();
		this.planetManager = null;

		if(SwitchScreen){
			InterfaceManager.instance.SwitchScreen(ActiveScreen.Death);
		}else{
			return;
		}

		if(_AchievementManager!=null)
			_AchievementManager.RegisterEvent(AchievementType.DeathCount, _ActiveAchievements.ToArray());

		// Banking happens before the stats are displayed, so Bank_Text already includes this run's
		// atoms.
		this._Bank.Deposit(AtomCount);

		// Best scores are stored before DisplayGameStats reads them, so a new record appears at
		// once.
		StoreBestMeters(this.metersTraveled);
		StoreBestAtoms(this.AtomCount);
		DisplayGameStats();

		// About half of deaths (value below 0.5) show an ad. The Appodeal banner is used when it
		// has loaded, and the AdColony video otherwise.
		randAd = UnityEngine.Random.value;
		Debug.Log("random="+randAd);
        if (randAd < 0.5)
        {
            if (Appodeal.isLoaded())
            {
                Appodeal.showBanner();

            }
            else
            {
                AdColony.ShowVideoAd(zoneString);
            }

        }


        FlurryAgent.Instance.onEndSession();
    }

    public void DisplayGameStats()
    {
	    // GetInt returns 0 for a key never saved. N0 adds group separators and no decimals, so
	    // 12345 shows as "12,345".
	    var bestMeters = PlayerPrefs.GetInt("_BestMeters");
        GameObject.Find("Best_Meters_Text").GetComponent<UnityEngine.UI.Text>().text = "Best : " + bestMeters.ToString("N0");

		var bestAtoms = PlayerPrefs.GetInt("_BestAtoms");
        GameObject.Find("Best_Atoms_Text").GetComponent<UnityEngine.UI.Text>().text = "Best : " + bestAtoms.ToString("N0");


		GameObject.Find("Final_Meters_Text").GetComponent<UnityEngine.UI.Text>().text = metersTraveled.ToString("N0") + "M";
        GameObject.Find("Final_Atoms_Text").GetComponent<UnityEngine.UI.Text>().text = AtomCount.ToString("N0");


        GameObject.Find("Bank_Text").GetComponent<UnityEngine.UI.Text>().text = "Bank: " + _Bank.GetBalance().ToString("N0");

    }

    void StoreBestMeters(int newMeters)
    {
        // if it doesn't exist, create it as 0
        int storedMeters = PlayerPrefs.GetInt("_BestMeters", 0);

        // Only a strictly greater result overwrites the stored best.
        if(newMeters > storedMeters)
        {
            PlayerPrefs.SetInt("_BestMeters", newMeters);
        }
    }

    void StoreBestAtoms(int newAtoms)
    {
        // if it doesn't exist, create it as 0
        int storedAtoms = PlayerPrefs.GetInt("_BestAtoms", 0);

        if(newAtoms > storedAtoms)
        {
            PlayerPrefs.SetInt("_BestAtoms", newAtoms);
        }
    }

    public void ProcessAtom(Atom _atom)
    {
        if(!_atom.collected)
        {
			// The product is truncated by the int cast. For example, a value of 5 with a power of
			// 1.5 gives 7.5, which adds 7. The collected flag set below stops the same atom from
			// being counted twice.
			this.AtomCount += (int)(_atom.value * UpgradeInfo.GetMultiplierPower(this._AtomMultiplier));
            // update the achievement log

            if(_AchievementManager!=null)
                _AchievementManager.RegisterEvent(AchievementType.CollectAtoms, _ActiveAchievements.ToArray());

            if(_atom.GetAtomType() == AtomType.Special)
            {
                if(_AchievementManager!=null)
                    _AchievementManager.RegisterEvent(AchievementType.CollectSpecialAtoms, _ActiveAchievements.ToArray());
            }

			this.visuals.AtomsText.text = this.AtomCount.ToString();


			audio.PlayOneShot(visuals.atomSounds[ UnityEngine.Random.Range(0,3) ]);

            // mark this atom as collected so the check fails next time
            _atom.collected = true;
        }
    }

    /// <summary>
    /// Matches the unlocked achievement against the active goals by Message.
    /// </summary>
    void UnlockAchievement(Achievement data)
    {
        for (int i = 0; i <_ActiveAchievements.Count; i++)
        {
            if (data.Message == _ActiveAchievements[i].Message)
            {
                Debug.Log("Unlocked: " + data.Message);

                //1 Get references
                RectTransform Anchor = GameObject.Find("Achievement_Image").GetComponent<RectTransform>(); 

                Vector2 initialAnchorPos = Anchor.transform.position;
                // The banner first drops by its own height plus 5 units; for example, y = 500 with
                // height 80 becomes 415. The coroutine then slides it back.
                Vector2 newAnchorPos = new Vector2( initialAnchorPos.x, (initialAnchorPos.y - (Anchor.rect.height) - 5));

                Anchor.transform.position = newAnchorPos;                

                CanvasGroup group = Anchor.GetComponent<CanvasGroup>();

                group.alpha = 1f;

                UnityEngine.UI.Text textToSet = Anchor.transform.FindChild("_Achievement_Data_Text").GetComponent<UnityEngine.UI.Text>();

                textToSet.text = data.Message + " ( " + data.reward + " )";

                // 2 Tween the achievement
                StartCoroutine(AchievmentAnimation(Anchor, initialAnchorPos, newAnchorPos)); // to,from

                // Banks the reward, then saves both the active list and all achievements.
                this._Bank.Deposit(data.reward);

                //Save (just in case app is closed after an achievement is unlocked but before it is saved)
                SaveActiveAchievements();
                _AchievementManager.SaveAchievements();
            }    
        }
    }

    /// <summary>
    /// Reads exactly three goals and fills the texts named Goal_Description_1 to
    /// Goal_Description_3.
    /// </summary>
    void UpdateGoals()
    {
        // this will display which goals we are currently aiming for

        for (int i = 0; i<3; i++){
            UnityEngine.UI.Text goalDescription = GameObject.Find("Goal_Description_" + (i+1)).GetComponent<UnityEngine.UI.Text>();
            goalDescription.text = _ActiveAchievements[i].Message;
        }
        
    }
 
    /// <summary>
    /// Called with the original spot as "to" and the lowered spot as "from". It slides the banner
    /// up to the original spot, holds it for one second, then slides it back down out of view.
    /// </summary>
    IEnumerator AchievmentAnimation(RectTransform _ARect, Vector2 to, Vector2 from)
    {
        yield return _ARect.DOMove(to, 0.5f).WaitForCompletion();
        yield return new WaitForSeconds(1f);
        _ARect.DOMove(from, 0.5f);
    }
    
    public void PauseGame()
    {
        this.paused = true;
		if(this.GetCurrentPlanet() == null){
			return;
		}
        this.GetCurrentPlanet().PauseRotation();
    }

    /// <summary>
    /// Planet rotation resumes at once, but paused stays true for another 0.15 s until the Resume
    /// coroutine clears it.
    /// </summary>
    public void ResumeGame()
    {
			StartCoroutine(this.Resume());
			if(this.GetCurrentPlanet() != null)
            this.GetCurrentPlanet().ResumeRotation();
    }

	private IEnumerator Resume(){
		yield return new WaitForSeconds(.15f );
		this.paused = false;
	}


	void OnDrawGizmos(){

		if(!Application.isPlaying || this.planetManager == null){
			return;
		}

		this.planetManager.Draw();
	}

	/// <summary>
	/// Viewport y runs from 0 at the bottom to 1 at the top, so the player is dead once 15% of a
	/// screen height below the bottom edge.
	/// </summary>
	public bool IsDead(){

		if(Camera.main.WorldToViewportPoint(this.player.transform.position).y < -.15f){
			return true;
		}
		return false;

	}

	public void SetCurrentPlanet(){
		this.currentPlanet = planetManager.ClosestPlanet(this.player.transform.position);
	}

    /// <summary>
    /// Needs a current planet, a next planet and a trajectory. It then tweens the camera to frame
    /// all three points.
    /// </summary>
    public void UpdateCamera()
    {
        if (planetManager.NextPlanet() == null)
            return;
        if (currentPlanet == null)
        {
            return;
        }

        if (planetManager.GetTrajectory(currentPlanet) == null)
            return;

        Vector2[] targets = {currentPlanet.GetPosition(), planetManager.NextPlanet().GetPosition(), planetManager.GetTrajectory(currentPlanet).HighestPoint()};
        StartCoroutine(AnimateCamera(0.3f, targets));

        // About 70% of calls spawn a shooting star, at viewport x 0.6–1.6 (up to beyond the right
        // edge) and y 0.2–0.8.
        if (UnityEngine.Random.value > 0.3f)
        {
            Vector2 SS_SpawnPos = Camera.main.ViewportToWorldPoint(new Vector2(UnityEngine.Random.Range(0.6f, 1.6f) ,UnityEngine.Random.Range(0.2f, 0.8f)));
            Instantiate(visuals.ShootingStar, SS_SpawnPos, Quaternion.identity);
        }
        
    }

    public void DoCameraEveryFrame()
    {
        if (currentPlanet == null)
            return;
        if (planetManager.NextPlanet() == null)
            return;
        if (planetManager.GetTrajectory(currentPlanet) == null)
            return;

        Vector2[] targets = {currentPlanet.GetPosition(), planetManager.NextPlanet().GetPosition(), planetManager.GetTrajectory(currentPlanet).HighestPoint()};

        Rect targetBounds = CameraExtensions.CalculateTargetsBoundingBox(3.5f, 6.5f, 3f, 3f, targets);
        Vector3 targetPosition = CameraExtensions.CalculateCameraPosition(targetBounds, -10);

        // Each frame moves the camera a fraction of the way toward the target. At 60 fps the
        // factor is about 4/60 ≈ 0.067, so it eases in rather than snapping. The size is set
        // directly.
        Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, targetPosition, Time.deltaTime * 4f);
        Camera.main.orthographicSize = CameraExtensions.CalculateOrthographicSize(targetBounds, Camera.main, 5f, 5f);
    }



    /// <summary>
    /// The DOMove tween moves the camera, while the loop recomputes the orthographic size every
    /// frame for the same duration.
    /// </summary>
    IEnumerator AnimateCamera(float duration, Vector2[] targets)
    {
        Rect targetBounds = CameraExtensions.CalculateTargetsBoundingBox(3.5f, 6.5f, 3f, 3f, targets);
        Vector3 targetPosition = CameraExtensions.CalculateCameraPosition(targetBounds, -10);
        float t = 0f;
        Camera.main.transform.DOMove(targetPosition, duration).SetEase(Ease.OutQuint); // this is a tween to smoothen transition between planets

        while (t < 1.0f)
        {   // the while clause keeps the camera's orthographic size constantly updated based on the targetBounds
            // With duration 0.3, t reaches 1 after about 0.3 s, roughly 18 frames at 60 fps.
            t += Time.smoothDeltaTime/duration;
            Camera.main.orthographicSize = CameraExtensions.CalculateOrthographicSize(targetBounds, Camera.main, 5f, 5f);
            yield return null;
        }
    }

    
    /// <summary>
    /// Serializes the active goals into PlayerPrefs under "_ActiveAchievements".
    /// </summary>
    void SaveActiveAchievements()
    {
        string dataStr = SaveUtils.ObjectToStr(this._ActiveAchievements);
        PlayerPrefs.SetString("_ActiveAchievements", dataStr);
    }

    List<Achievement> LoadActiveAchievements()
    {
        return SaveUtils.StrToObject<List<Achievement>>(PlayerPrefs.GetString("_ActiveAchievements"));
    }

    public Planet GetCurrentPlanet(){
		return this.currentPlanet;
	}

	public Player GetPlayer(){
		return this.player;
	}

}
