/*
 * Spacer sizes to choose from: zero, small or big.
 */
using System;


[Serializable]
public enum Spacer {zero,small,big}
