/*
 * Sync kinds: none required, EWar size, EWar hidden, missile type.
 */
using System;


[Serializable]
public enum SyncState {NoSyncRequired, EWarSize, EWarHidden, MissileType}
