/*
 * Order roles: three missile launches, plasma fire, EWar sizes, moving up or down.
 */
using System;


[Serializable]
public enum OrderRole {LaserHeadLaunch, WarHeadLaunch, FlakHeadLaunch,PlasmaFire,EWarSize0,EWarSize1,EWarSize2,MoveUp,MoveDown}
