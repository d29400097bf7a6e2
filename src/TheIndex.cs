/*
 * A static holder for the "Ships" object that Overlord.Awake finds, shared across scripts.
 */
using Boo.Lang;
using System;

[Serializable()]
public class TheIndex {
	[NonSerialized()]
	public static UnityEngine.GameObject ships;
}
