/*
 * Runs the main menu: a paged strip of level slots, a rating prompt and a timed coin-collect
 * button drawn with IMGUI, plus taps on sprite buttons in the scene. Start, after a short delay,
 * creates or syncs the UserData object, counts launches and sets up the two animations; OnGUI and
 * Update then run every frame. Coins, level, launch count and timestamps live in PlayerPrefs,
 * which is how state reaches other scenes. Sprite buttons call the methods here by name through
 * Invoke.
 */
using UnityEngine;
using System.Collections;
using System;


[Serializable]
[ExecuteInEditMode]
public class Lobby : MonoBehaviour {
	
	public GUISkin menuSkin;	
	public GameObject userData;
	
	public LevelInfo[] slotData;
	public Vector2 buttonSize; 
	
	public Texture lockTexture ;
	public Vector2 lockSize ;	
	public Vector2 lockOffset ;	
	
	private int menuNumber = 0;
	private float pageOffset;		// ##MultiPage
	/// <summary>
	/// Only the arrow buttons change it, in whole steps kept between 0 and 4.
	/// </summary>
	private float pageNumber;		// ##MultiPage	
	
	public ButtonInfo[] buttonInfoLobby ;	
	
	public Texture2D CollectButticon ;
	public int WAITING_TIME_COLLECT_COIN = 14400;	// 4  hrs
	[HideInInspector]
	public  long lastCollTm ;	
	
	public  GUIStyle myFontStyle ;
	// ######### Check fo rate #########
	[HideInInspector]
	private  float screenScale = 640 ;
	[HideInInspector]	
	private bool showRate = false ;	
	/// <summary>
	/// Builds the store URLs opened by WindowProcedure and Rateapp.
	/// </summary>
	[HideInInspector]
	private string PACKAGE_NAME = "com.nortavan.irobotslots";
	[HideInInspector]
	private  string APPLE_ID = "000000000" ;
	//Anim
	public  AnimatedTextureUV LoadingAnim ;
	public  AnimatedTextureUV palyHereAnim;
	
	public  void Awake()
	{
		// Layout numbers are in design pixels for a 640-pixel-tall screen; this factor scales
		// them, e.g. a 1280-pixel screen gives 2. Awake runs before Start, so the scaling at
		// buttonSize already uses it.
		screenScale = Screen.height/screenScale ;		
	}
	
	
	public  IEnumerator  Start()
	{	
		yield return new WaitForSeconds(0.1f);
		
		GameObject data = null ;
		UserData userDataChk = null ;
		if( GameObject.Find("UserData(Clone)") ) 
			data = GameObject.Find("UserData(Clone)");
		
		// No UserData clone yet means this is the first lobby load in this run: create it and bump
		// the launch count, asking for a rating from the fourth launch until HaveRated is set.
		if( data == null )
		{
		   Instantiate(userData,transform.position,transform.rotation);	
			//// ###########  Check for the Rate Popup #################
			int runNo  = PlayerPrefs.GetInt("LaunchNo");
			PlayerPrefs.SetInt("LaunchNo",runNo+1);
			Debug.Log("launch time = "+(runNo+1));
			if( runNo+1 > 3 && PlayerPrefs.GetInt("HaveRated") == 0 )
			{
			  showRate = true ;
			}
		}
		else if( GameObject.FindWithTag("Player") )
		{
			 // An existing object tagged Player takes the saved Coins value into both coins and
			 // fluxCoins when they differ, then refreshes its display.
			 userDataChk = GameObject.FindWithTag("Player").GetComponent<UserData>() ;
			float chkcoins = PlayerPrefs.GetFloat("Coins");
			if(  chkcoins != userDataChk.coins  )
			{
			  userDataChk.coins= chkcoins ;
			  userDataChk.fluxCoins= chkcoins ;
			  userDataChk.UpdateUserInfo();
			}
		}
		buttonSize.Set( buttonSize.x*screenScale,buttonSize.y*screenScale);				
		// Holds a DateTime.ToBinary value as text; OnGUI turns it back into the last collect time.
		lastCollTm = long.Parse(PlayerPrefs.GetString("LastCollectCoinTm"));
		
		LoadingAnim = GameObject.Find("LoadingAnim").GetComponent<AnimatedTextureUV>()	;
		LoadingAnim.showAnimate = false;
		
		palyHereAnim = GameObject.Find("playhereanim").GetComponent<AnimatedTextureUV>()	;
		// The play-here animation shows only while this flag is 0, so it appears once ever.
		int showPlayhere = PlayerPrefs.GetInt("ShowPlayhere");
		if (showPlayhere==0)
		{
			palyHereAnim.showAnimate	= true ;
			PlayerPrefs.SetInt("ShowPlayhere",1);
		}
		else
		{
			palyHereAnim.showAnimate = false ; 	// ให้ play here หายไป
		}
	}
	
	 /// <summary>
	 /// Window body for the rating prompt; both buttons close it, and Rate! also stores HaveRated
	 /// so Start never raises it again.
	 /// </summary>
	 public void WindowProcedure(int winId){
		if(GUI.Button(new Rect(40 * screenScale,230*screenScale,150 * screenScale,40 * screenScale),   "Later" ))
		   showRate = false ;
		if(GUI.Button(new Rect(210 * screenScale,230*screenScale,150 * screenScale,40 * screenScale),   "Rate!" ))
		{
		   showRate = false; 
		   PlayerPrefs.SetInt("HaveRated",1);
		  
		  // ############### load URL Page ####################
		  Application.OpenURL("https://play.google.com/store/apps/details?id=" + PACKAGE_NAME);                         
		} 
	}
	
	
	public void OnGUI(){
		
		GUI.skin = menuSkin;
		
		if (slotData.Length >0) {  
			// ##MultiPageScroll##
			float groupWidth 	= 5*buttonSize.x + 30 ;
			float groupHeight = buttonSize.y + 30 ; 
			Vector2 pos ;
			// The group is five buttons wide with 5-pixel gaps and clips every slot outside it, so
			// one page shows five slots.
			GUI.BeginGroup(new Rect( Screen.width/2 - groupWidth/2, 140*screenScale , groupWidth , buttonSize.y+10),string.Empty,"Box");
			for(int i =0 ; i < slotData.Length ; i++)
			{
				pos = new Vector2(buttonSize.x*i+5+(i*5),5);	
				// With buttonSize.x 100 the group is 530 wide; on page 1 the offset is 525, so
				// slot 5 at x 530 lands at x 5 where slot 0 sits on page 0.
				pageOffset  = groupWidth * pageNumber - pageNumber*5 ;
				Rect imageRect = new Rect (pos.x - pageOffset,pos.y,buttonSize.x,buttonSize.y);
				if(slotData[i].Icon )
				{
					// ##MultiPageScroll##
					if(GUI.Button(imageRect, slotData[i].Icon ))
					{
						// Slot i needs saved Level of at least 2i+1, so slot 0 opens at level 1
						// and slot 2 at level 5; the coming-soon icon never loads a scene.
						if( (2*i+1) <= PlayerPrefs.GetInt("Level") && slotData[i].Icon.name != "ComingSoon Logo")	// ไม่ใช่ Coming soon Logo
						{
							LoadingAnim.showAnimate = true ;
						   	Application.LoadLevel(slotData[i].sceneName);
						}
					}
					if( (2*i+1) > PlayerPrefs.GetInt("Level")  && slotData[i].Icon.name != "ComingSoon Logo" )	// ไม่ใช่ Coming soon Logo
					{
					   // Locked slots get the lock overlay, and hovering one shows the level it
					   // needs over its top half.
					   GUI.Label(new Rect(pos.x -pageOffset + lockOffset.x*screenScale, pos.y+lockOffset.y*screenScale, lockSize.x*screenScale,lockSize.y*screenScale), lockTexture);	
					   //### เพิ่ม Mouse Henning เมื่อทำการ  Onclilck แล้ว จะให้แสดง ##
						if(imageRect.Contains( Event.current.mousePosition ))
						{
							int btNo = (2*i+1) ;
							GUI.Label(new Rect(pos.x -pageOffset, pos.y, buttonSize.x,buttonSize.y/2), "Level "+btNo  );
						}								
					}
				}
				
			}
			GUI.EndGroup();
			
		}	
		
		if( GUI.Button( new Rect(0 ,180*screenScale,40,buttonSize.y+10) ,   "<"))  {
			if( !(pageNumber <=  0) )   // ##MultiPageScroll##
				pageNumber -=1;
		}
		if( GUI.Button( new Rect(Screen.width -40,180*screenScale,40,buttonSize.y+10) ,   ">"))  {
			if( !(pageNumber >= 4) )   // ##MultiPageScroll##
				pageNumber +=1;
		}
		if( showRate )
		GUI.Window (0, new Rect(Screen.width/2 - 200*screenScale,150*screenScale,400*screenScale,300*screenScale), WindowProcedure, "Do you like our app?  Please rate this app!");
		// The countdown compares local now against the stored binary time each GUI call.
		DateTime lastCollectTime = DateTime.FromBinary(lastCollTm);
		DateTime collectTime = DateTime.Now ;
		TimeSpan deltaTm = collectTime.Subtract(lastCollectTime);
		
		// Anchored at the bottom-right, 20 and 70 design pixels in from the edges, sized by the
		// icon.
		Rect CollectButt = new Rect(Screen.width -(CollectButticon.width+20)*screenScale , Screen.height - (CollectButticon.height +70)*screenScale, CollectButticon.width*screenScale, CollectButticon.height *screenScale);
		if( GUI.Button(CollectButt ,  CollectButticon))
		{	
			// Coins are granted only once WAITING_TIME_COLLECT_COIN seconds have passed and a
			// Player-tagged object exists; both coins and the new time are saved.
			if (  deltaTm.TotalSeconds >= WAITING_TIME_COLLECT_COIN)
			{
				UserData userData = null;
				if( GameObject.FindWithTag("Player") )
				{
					 userData = GameObject.FindWithTag("Player").GetComponent<UserData>() ;
					userData.AddCoins(200,true,50 );
					PlayerPrefs.SetFloat("Coins" , userData.coins);
					// ### Set the Lastcollect time ###
					PlayerPrefs.SetString("LastCollectCoinTm",DateTime.Now.ToBinary().ToString());
					// Resetting the gap and reloading lastCollTm makes the countdown start in this
					// same call and in later ones.
					deltaTm = DateTime.Now.Subtract(collectTime) ;
					lastCollTm = long.Parse(PlayerPrefs.GetString("LastCollectCoinTm"));
					print("Collected 200 coins");
				}
			}
		}
		
		if(  deltaTm.TotalSeconds < WAITING_TIME_COLLECT_COIN  )
		{
			int hrs ,  mins, secs ;
			// With 5000 s elapsed, 9400 s remain: 2 hours, 36 minutes, 40 seconds, shown as
			// 2:36:40 without zero padding.
			hrs = (int)((WAITING_TIME_COLLECT_COIN - deltaTm.TotalSeconds)/3600) ;
			mins = (int)((WAITING_TIME_COLLECT_COIN- deltaTm.TotalSeconds - hrs*3600)/60);
			secs = (int)(WAITING_TIME_COLLECT_COIN- deltaTm.TotalSeconds-hrs*3600- mins*60);
			GUI.Label( new Rect(CollectButt.right - 140*screenScale, CollectButt.top+23*screenScale, 100*screenScale,30*screenScale),hrs+":"+mins+":"+secs,myFontStyle);
			
		}
		else
		{
			GUI.Label( new Rect(CollectButt.right - 140*screenScale, CollectButt.top+23*screenScale, 100*screenScale,30*screenScale),"READY!",myFontStyle);
		
		}
	}
	
	public void Update () {		
		if (Input.GetKeyDown ("escape")) {		// Exit Game
			Application.Quit ();
		}
		
		if (Input.GetMouseButtonDown (0)) {   Click (Input.mousePosition);     }
	}
	
	
	/// <summary>
	/// Casts a ray up to 100 units from this object's camera; every ButtonInfo whose sprite was hit
	/// calls the method on this component named by its functionType, such as BuyCoins, Rateapp or
	/// Moreapp.
	/// </summary>
	public void Click(Vector3 position){
	
		print("POS "+position.x+","+position.y);
		Ray ray = camera.ScreenPointToRay(position);
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(ray,out hit , 100))
		{
			foreach(ButtonInfo info in buttonInfoLobby )
				if( info.sprite != null &&  hit.transform == info.sprite.transform )
				{
					print("Invoke function BuyCoin");
					Invoke(info.functionType.ToString() ,  0);
				}
		}
	}
	
	/// <summary>
	/// Shows the loading animation and greys the buttons before switching to the coin shop scene.
	/// </summary>
	public  void BuyCoins()
	{
		LoadingAnim.showAnimate = true;
		DarkenButtons();
		print("Show Buycoins windows");
		Application.LoadLevel("buycoin1");
	}
	
	public  void  Rateapp()
	{
		DarkenButtons();		
		print("Show app store windows");
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + PACKAGE_NAME); 
	}
	
	public void Moreapp()
	{
		DarkenButtons();
		print("Show Dev's home windows");	
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Qualenex+Prilano+Studio");
	}
	
	public void OnEnable()
	{
		
	}
	
	public void OnDisable()
	{
		
	}

	/// <summary>
	/// Unity calls this on both pause and resume, so returning from an opened store page turns the
	/// buttons white again.
	/// </summary>
	public void OnApplicationPause()
	{
		LightenButtons();
	}
	
	// ####### Info of ButtonPressend , act as a lock ###############
	public void DarkenButtons()
	{
		// Tints every button sprite grey; LightenButtons turns them back to white, and both skip
		// sprites already at that colour.
		foreach(ButtonInfo info in buttonInfoLobby )
			if( info.sprite != null && info.sprite.GetComponent<SpriteRenderer>().material.color != Color.gray )
				info.sprite.GetComponent<SpriteRenderer>().material.color  = Color.gray;
	}
	// ### Enable Button ####
	public  void LightenButtons()
	{
		foreach(ButtonInfo info in buttonInfoLobby )
			if( info.sprite != null && info.sprite.GetComponent<SpriteRenderer>().material.color != Color.white )
				info.sprite.GetComponent<SpriteRenderer>().material.color  = Color.white;
	}
	
	
}
