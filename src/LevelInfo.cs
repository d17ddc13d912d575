/*
 * Serializable record of one lobby slot: its icon texture and scene name.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelInfo {
	public Texture Icon ;
	public string sceneName ;
}
