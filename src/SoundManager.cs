/*
 * Plays background music through two audio sources that are crossfaded. SwitchSongs loads a new
 * looping clip into one source, starts it, and runs a coroutine that shifts volume across in 0.01
 * steps before stopping the other source. Awake stores the object in the static field that
 * Instance reads and keeps it across scene loads. Start loads every clip from Resources and begins
 * the menu song on Source1 with Source2 silent. Until Start runs, the clip fields are null.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour 
{
    public AudioSource Source1;
    public AudioSource Source2;
    AudioClip Menu;
    AudioClip Battle;
    AudioClip Average;
    AudioClip Moody;
    AudioClip Suspenseful;
    AudioClip Transylvania;
    AudioClip Triumph;
    AudioClip Death;

    /// <summary>
    /// Holds whichever SoundManager ran Awake most recently; Instance returns it, or null before
    /// any Awake has run.
    /// </summary>
    static SoundManager instance = null;

    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
            }
            return instance;
        }
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Menu = Resources.Load("Audio/Menu") as AudioClip;
        Battle = Resources.Load("Audio/Battle_v.07-LannoRen") as AudioClip;
        Average = Resources.Load("Audio/Average_v1.0-LannoRen") as AudioClip;
        Moody = Resources.Load("Audio/Moody_v1.0-LannoRen") as AudioClip;
        Suspenseful = Resources.Load("Audio/Suspenseful_V1.0-LannoRen") as AudioClip;
        Transylvania = Resources.Load("Audio/Trannsylvania_v1.0-LannoRen") as AudioClip;
        Death = Resources.Load("Audio/Death_v1.0-LannoRen") as AudioClip;
        Triumph = Resources.Load("Audio/Triumph_v.09-LannoRen") as AudioClip;

        Source1.clip = Menu;
        Source1.loop = true;
        
        // The looping menu song starts five seconds after Start.
        Source1.PlayDelayed(5.0f);

        // Source2 starts silent so that the first 1-to-2 fade raises it from zero while Source1
        // drops.
        Source2.volume = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {


    }

    /// <summary>
    /// Types 0 and 4 to 8 put a song on Source2 and fade toward it; types 1 to 3 put one on Source1
    /// and fade back; other values do nothing. For example, Type 5 loads the suspense clip onto
    /// Source2, plays it at whatever volume Source2 has, and starts FadeSongs1to2. Coroutines are
    /// started by name here, so the fade methods must keep these exact names.
    /// </summary>
    public void SwitchSongs(int Type)
    {
        if (Type == 0)
        {
            Source2.clip = Battle;
            Source2.loop = true;

            Source2.Play(); //Play the battle song
           
            StartCoroutine("FadeSongs1to2");
        }

        else if (Type == 1)
        {
            Source1.clip = Triumph;
            Source1.loop = true;

            Source1.Play(); //Play the win song

            StartCoroutine("FadeSongs2to1");
        }

        else if (Type == 2)
        {
            Source1.clip = Death;
            Source1.loop = true;

            Source1.Play();

            StartCoroutine("FadeSongs2to1");
        }

        else if (Type == 3)
        {
            Source1.clip = Menu;
            Source1.loop = true;

            Source1.Play();

            StartCoroutine("FadeSongs2to1");
        }

        else if (Type == 4)
        {
            Source2.clip = Menu;
            Source2.loop = true;

            Source2.Play();

            StartCoroutine("FadeSongs1to2");
        }

        else if (Type == 5)
        {
            Source2.clip = Suspenseful;
            Source2.loop = true;

            Source2.Play();

            StartCoroutine("FadeSongs1to2");
        }

        else if (Type == 6)
        {
            Source2.clip = Transylvania;
            Source2.loop = true;

            Source2.Play();

            StartCoroutine("FadeSongs1to2");
        }

        else if (Type == 7)
        {
            Source2.clip = Moody;
            Source2.loop = true;

            Source2.Play();

            StartCoroutine("FadeSongs1to2");
        }

        else if (Type == 8)
        {
            Source2.clip = Average;
            Source2.loop = true;

            Source2.Play();

            StartCoroutine("FadeSongs1to2");
        }
    }

    /// <summary>
    /// Each step takes 0.01 from Source1 and adds it to Source2, then waits. Starting from volumes
    /// 1 and 0, that is about a hundred steps, and Source1 is stopped once its volume reads zero.
    /// </summary>
    IEnumerator FadeSongs1to2()
    {
        while (Source1.volume != 0.0f)
        {
            Source1.volume -= .01f;
            Source2.volume += .01f;

            yield return new WaitForSeconds(0.001f);
        }

        Source1.Stop();
    }

     IEnumerator FadeSongs2to1()
    {
        while (Source2.volume != 0.0f)
        {
            Source2.volume -= .01f;
            Source1.volume += .01f;

            yield return new WaitForSeconds(0.001f);
        }

        Source2.Stop();
    }
}
