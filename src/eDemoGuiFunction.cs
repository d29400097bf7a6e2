/*
 * Demo GUI actions: missile firing, hatch, following, ship switching, shields.
 */
using System;


[Serializable]
public enum eDemoGuiFunction {FireMissilesAsteroid, FireMissilesShip, FireMissilesShipAsteroid, HatchOpen, HatchClose, FollowMissiles, SwitchShips, RaiseSheilds, DropSheilds}
