/*
 * Demo focus follows a missile or targets a ship.
 */
using System;


[Serializable]
public enum eDemoFocusMode {followMissile,targetShip}
