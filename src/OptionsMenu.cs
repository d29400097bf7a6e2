/*
 * Draws an in-game options window with Unity's immediate-mode GUI and lets the player switch
 * between a main page, a controls reference page and a sound settings page. The page to draw is
 * held in the `mode` delegate: OnGUI calls it on every GUI pass, and buttons inside each page
 * reassign it, so the new page shows from the next pass on. While the component is enabled, Update
 * keeps GUIMaster marked busy; "Back To Game" releases GUIMaster and disables the component, and
 * Activate enables it again. Volume values are kept in fields and written to the global
 * AudioListener and this object's AudioSource by Init and by the sound page.
 */
using UnityEngine;
using System;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class OptionsMenu : MonoBehaviour
{
    /// <summary>
    /// Indexed by the music flag to label the sound page's toggle button.
    /// </summary>
    protected Hash musicStrings;
    /// <summary>
    /// Starts on the main options page; page buttons replace it.
    /// </summary>
    protected MenuMode mode;
    protected int border;
    protected bool musicOn;
    /// <summary>
    /// Both volumes stay within the 0..1 range of the sliders and are cast to float whenever they
    /// are written to Unity audio.
    /// </summary>
    protected double musicVolume;
    protected double masterVolume;
    protected Rect windowRect;

    public OptionsMenu()
    {
        mode = new MenuMode(Options);
        border = 200;
        musicOn = true;
        musicStrings = new Hash() {{ true, "ON" },{ false, "OFF" }};
        musicVolume = 0.25;
        masterVolume = 0.3;
    }

    public void Init()
    {
        AudioListener listener = (AudioListener) GetComponent(typeof(AudioListener));
        // AudioListener.volume is static, so this sets the global output volume.
        AudioListener.volume = (float) masterVolume;
        AudioSource music = (AudioSource) GetComponent(typeof(AudioSource));
        music.volume = (float) musicVolume;
    }

    public void Update()
    {
        // The busy mark is added only when GUIMaster is not already busy, so a new one is not
        // added every frame.
        if (! GUIMaster.Instance.IsBusy())
            GUIMaster.Instance.AddBusy();
        if (musicOn)
        {
            AudioSource music = (AudioSource) GetComponent(typeof(AudioSource));
        }
    }

    public void Activate()
    {
        enabled = true;
    }

    public void _OnGUI()
    {
        GUI.BeginGroup(new Rect((float) (Screen.width / 2 - 50), (float) (Screen.height / 2 - 50), 100f, 100f));
        GUI.Box(new Rect(0f, 0f, 100f, 100f), "Group is here");
        GUI.Button(new Rect(10f, 40f, 80f, 30f), "Click me");
        GUI.EndGroup();
    }

    public void OnGUI()
    {
        // Page buttons may reassign mode while this call is running, and the new page is drawn on
        // the next OnGUI call.
        mode();
    }

    public void Options()
    {
        // The rect is rebuilt on every pass, so the 300x230 window stays centered at the current
        // screen size. For example, a screen 1920 wide gives x = 960 - 150 = 810.
        windowRect = new Rect((float) (Screen.width / 2 - 150), (float) (Screen.height / 2 - 150), 300f, 230f);
        windowRect = GUI.Window(0, windowRect, OptionsWindow, "Options");
    }

    public void Spacer()
    {
        GUILayout.Label(string.Empty);
    }

    /// <summary>
    /// Each GUILayout.Button returns true only on the pass in which it is clicked, so each action
    /// below runs once per click.
    /// </summary>
    public void OptionsWindow(int windowID)
    {
        float width = windowRect.width;
        float height = windowRect.height;
        Spacer();
        if (GUILayout.Button("Visit BelsaLin Website"))
        {
            Application.OpenURL("http://www.belsalin.example/");
        }
        if (GUILayout.Button("Control Info"))
        {
            mode = new MenuMode(KeyList);
        }
        if (GUILayout.Button("Sound"))
        {
            mode = new MenuMode(Sound);
        }
        if (GUILayout.Button("Back To Game"))
        {
            GUIMaster.Instance.Bail();
            // Disabling stops both OnGUI and Update, so the window closes and the busy mark is not
            // added again.
            enabled = false;
        }
        if (GUILayout.Button("Reset scene"))
        {
            // GUIMaster is reset before the reload of the current scene is requested.
            GUIMaster.Instance.Reset();
            Application.LoadLevel(Application.loadedLevel);
            OrderHud viewer = (OrderHud) GetComponent(typeof(OrderHud));
            viewer.enabled = true;
        }
        if (GUILayout.Button("Quit"))
        {
            Application.Quit();
        }
    }

    public void KeyList()
    {
        windowRect = new Rect((float) (Screen.width / 2 - 150), (float) (Screen.height / 2 - 150), 300f, 300f);
        // The lambda drops the window id because KeyListWindow takes no arguments.
        windowRect = GUI.Window(0, windowRect, new GUI.WindowFunction(windowID => KeyListWindow()), "Control Information");
    }

    public void KeyListWindow()
    {
        GUILayout.Label("\naswd\t\t= Camera Left,Back,Forward,Right\nc\t\t\t= Clear Targets \ne\t\t\t= Toggle EWar zone visability\nf,v\t\t\t= Raise/Lower selected ship\n\nm\t\t\t= Ship launch selected missile type.\nNOTE:\tships will not fire without a valid\n\t\t\ttarget in their firing arcs.\n\nClick drag on top left ship icons to add new ships to the scene\n<,>\t\t= Rotate placed ship\nLShift + LClick = Place Move Order\n");
        if (GUILayout.Button("Back"))
        {
            mode = new MenuMode(Options);
        }
    }

    public void Sound()
    {
        windowRect = new Rect((float) (Screen.width / 2 - 150), (float) (Screen.height / 2 - 150), 300f, 300f);
        windowRect = GUI.Window(0, windowRect, new GUI.WindowFunction(windowID => SoundWindow()), "Sound Settings Menu");
    }

    public void SoundWindow()
    {
        GUILayout.Label("Master Volume");
        // The slider returns the dragged value on each pass, and it is applied to the listener at
        // once, so changes are heard while dragging.
        masterVolume = GUILayout.HorizontalSlider((float) masterVolume, 0f, 1f);
        AudioListener.volume = (float) masterVolume;
        AudioSource music = (AudioSource) GetComponent(typeof(AudioSource));
        if (GUILayout.Button("Music: " + musicStrings[musicOn]))
        {
            musicOn = ! musicOn;
            // Music is silenced by disabling the AudioSource rather than zeroing its volume, so
            // the volume setting survives the toggle.
            music.enabled = musicOn;
        }
        GUILayout.Label("Music Volume");
        musicVolume = GUILayout.HorizontalSlider((float) musicVolume, 0f, 1f);
        music.volume = (float) musicVolume;
        Spacer();
        Spacer();
        if (GUILayout.Button("Back"))
        {
            mode = new MenuMode(Options);
        }
    }
}
