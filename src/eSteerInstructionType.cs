/*
 * Steering instruction kinds: torque, accelerate, or no operation.
 */
using System;


[Serializable]
public enum eSteerInstructionType {torque,accelerate,nop }
