/*
 * Nav widget visibility states: hidden or revealing.
 */
using System;


[Serializable]
public enum NavWidgetState {hidden,revealing}
