/*
 * Weapon kinds: three missile head types plus plasma.
 */
using System;

[Serializable]
public enum WeaponTypes {FlakHeadMissile,WarHeadMissile,LaserHeadMissile,Plasma}
