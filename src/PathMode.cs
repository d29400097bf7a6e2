/*
 * Whether a path operation adds or removes.
 */
using System;


[Serializable]
public enum PathMode {Add,Remove}
