/*
 * Holds a numeric value and a flag for whether to display it.
 */
using UnityEngine;
using System;

[Serializable]
public class BonusObjectValue : MonoBehaviour {
	public float Value ;
	public bool displayValue ;
}
