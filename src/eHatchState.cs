/*
 * Hatch states for movement: moving, closed or open.
 */
using System;

[Serializable]
public enum eHatchState {Moving,Closed, Open}
