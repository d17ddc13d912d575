/*
 * Keeps the player's coin total. Awake loads it from PlayerPrefs and keeps the object across level
 * loads. The label counts up toward the total: AddCoins raises the total, and each Update moves
 * the shown count toward it by the last step given.
 */
using UnityEngine;
using System;

[Serializable]
public class UserData : MonoBehaviour {
	
	public float coins ;
	public float fluxCoins ;	// the coin count the player sees
	private float fluxStep ;
	private string userInfo ;
	
	public void Awake()
	{
		DontDestroyOnLoad(gameObject);
		// A fresh install opens slot 0 and has its first bonus ready.
		if( PlayerPrefs.GetInt("Level") == 0 )
			PlayerPrefs.SetInt("Level",1);
		if( PlayerPrefs.GetString("LastCollectCoinTm") == "" )
			PlayerPrefs.SetString("LastCollectCoinTm","0");
		coins = fluxCoins = PlayerPrefs.GetFloat("Coins");
		UpdateUserInfo();
	}
	
	public void Update()
	{
		if( fluxCoins < coins )
		{
			// Min stops the count at the total: adding 200 with step 50 shows 50, 100, 150, 200.
			fluxCoins = Math.Min(fluxCoins + fluxStep, coins);
			UpdateUserInfo();
		}
	}
	
	public void OnGUI()
	{
		GUI.Label(new Rect(20,20,200,30), userInfo);
	}
	
	public void UpdateUserInfo()
	{
		userInfo = "Coins: " + (int)fluxCoins ;
	}
	
	public void AddCoins(float amount, bool flux, float step)
	{
		coins += amount ;
		fluxStep = step ;
		if( !flux )
		{
			fluxCoins = coins ;
			UpdateUserInfo();
		}
	}
}
