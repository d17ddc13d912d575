using UnityEngine;
using System;

// Each value names the Lobby method that a click on the sprite invokes.
public enum FunctionType { BuyCoins, Rateapp, Moreapp }

[Serializable]
public class ButtonInfo {
	public GameObject sprite ;
	public FunctionType functionType ;
}
