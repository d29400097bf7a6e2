/*
 * Icon actions: level changes, clearing targets, weapon and missile selection, firing, Ewar size
 * and visibility, pause and play.
 */
using System;
using UnityEngine;


[ExecuteInEditMode]
[Serializable]
public enum IconFunction {UpLevel, DownLevel, ClearTargets, TabShip, FlakHeadMissiles,LaserHeadMissiles,WarHeadMissiles, PlasmaCannon, MissileFollow, FireMissile,FirePlasma,EwarSize1, EwarSize2, EwarSize3, HideEwar, ShowEwar,Pause,Play, EwarOff}
