/*
 * Draws a full-screen overlay texture, a column of icon buttons at the right edge and a sound
 * toggle below it, and runs the callable registered for a clicked button's function. Other
 * components register callables by function enum through the static Register, which goes through
 * me, so DemoGui's Awake must run before they register. OnGUI draws and Update hit-tests the same
 * rectangles, computed with the same arithmetic. ToggleSound mutes by disabling the main camera's
 * AudioListener and setting global volume to zero.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class GuiPair {
    public eDemoGuiFunction function;
    public Texture texture;
}

[Serializable]
public class DemoGui : MonoBehaviour {
    protected Boo.Lang.Hash toggles = new Boo.Lang.Hash {
        {eDemoGuiFunction.HatchOpen, eDemoGuiFunction.HatchClose},
        {eDemoGuiFunction.HatchClose, eDemoGuiFunction.HatchOpen},
    };
    /// <summary>
    /// Maps each eDemoGuiFunction to the callable that Register stored for it; a later registration
    /// for the same function replaces the earlier one.
    /// </summary>
    protected Boo.Lang.Hash operands = new Boo.Lang.Hash();
    public GuiPair[] buttons;
    [NonSerialized]
    public static DemoGui me = null;
    public AudioListener ol;
    public Texture sndOnTex;
    public Texture sndOffTex;
    protected Texture sndStateTex;
    protected ActionCallable func = new ActionCallable(() => {});
    public Texture texture;
    protected bool soundOn = true;
    
    
    public void Awake() {
        me = this;
    }
    
    public void Start() {
        // The icon shows the state a click switches to, so the off texture is shown while sound
        // plays.
        sndStateTex = sndOffTex;
    }
    
    public static void Register(Boo.Lang.ICallable function, eDemoGuiFunction operand) {
        me._Register(function, operand);
    }
    
    private void _Register(Boo.Lang.ICallable function, eDemoGuiFunction operand) {
        operands[operand] = function;
    }
    
    public void OnGUI() {
        var screenSpace = new Rect(0, 0, Screen.width, Screen.height);
        GUI.DrawTexture(screenSpace, texture, ScaleMode.StretchToFill, true, 1f);
        var offset = 0;
        foreach (GuiPair btn in buttons) {
            // Button i sits at y = height/2 − 270 + 60i as a 49-pixel square 60 pixels from the
            // right edge; at height 1080 the first is at 270 and the second at 330.
            screenSpace = new Rect((Screen.width - 60), ((Screen.height / 2) - 270) + offset, 49, 49);
            offset += 60;
            GUI.DrawTexture(screenSpace, btn.texture, ScaleMode.ScaleToFit, true, 1f);
            // Input.mousePosition has its origin at the bottom left and GUI rects at the top left,
            // so y is flipped before the hit test.
            if (screenSpace.Contains((new Vector2(Input.mousePosition.x, (Screen.height - Input.mousePosition.y))))) {
                GUI.DrawTexture(screenSpace, btn.texture, ScaleMode.ScaleToFit, true, 1f);
            }
        }
        // The sound button sits 200 pixels below the end of the column: with three buttons, offset
        // 180 + 200 = 380.
        offset = offset + 200;
        screenSpace = new Rect((Screen.width - 60), ((Screen.height / 2) - 270) + offset, 49, 49);
        GUI.DrawTexture(screenSpace, sndStateTex, ScaleMode.ScaleToFit, true, 1f);
        if (screenSpace.Contains((new Vector2(Input.mousePosition.x, (Screen.height - Input.mousePosition.y))))) {
            GUI.DrawTexture(screenSpace, sndStateTex, ScaleMode.ScaleToFit, true, 1f);
        }
    }
    
    public void ToggleSound() {
        // The listener is looked up again on every toggle, so it follows whichever camera is
        // currently tagged main.
        this.ol = ((AudioListener)Camera.main.gameObject.GetComponent(typeof(AudioListener)));
        if (soundOn) {
            sndStateTex = sndOnTex;
            ol.enabled = false;
            AudioListener.volume = 0;
        } else {
            sndStateTex = sndOffTex;
            ol.enabled = true;
            AudioListener.volume = 1;
        }
        soundOn = !soundOn;
    }
    
    public void Update() {
        var offset = 0;
        foreach (GuiPair btn in buttons) {
            var screenSpace = new Rect((Screen.width - 60), ((Screen.height / 2) - 270) + offset, 49, 49);
            offset += 60;
            // GetMouseButtonDown is true only on the frame of the press, so each click runs the
            // callable once.
            if (screenSpace.Contains((new Vector2(Input.mousePosition.x, (Screen.height - Input.mousePosition.y)))) && Input.GetMouseButtonDown(0)) {
                ((Boo.Lang.ICallable)operands[btn.function]).Call(new object[0]);
            }
        }
        offset = offset + 200;
        var screenSpace2 = new Rect((Screen.width - 60), ((Screen.height / 2) - 270) + offset, 49, 49);
        if (screenSpace2.Contains((new Vector2(Input.mousePosition.x, (Screen.height - Input.mousePosition.y)))) && Input.GetMouseButtonDown(0)) {
            ToggleSound();
        }
    }
}
