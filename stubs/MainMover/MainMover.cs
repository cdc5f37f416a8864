// Stand-in for the main menu's mover script (plain replacement so the project's code runs): MainMover, ButtonIndex.
using UnityEngine;

/// <summary>State shared with the menu's touch handling: the ray, the camera, the pressed button.</summary>
public class MainMover : MonoBehaviour
{
    public static bool sliding;
    public AudioClip clickSfx;
    [SerializeField] protected Camera cam;
    protected Ray ray;
    protected RaycastHit hitInfo;
    protected int buttonIndex = -1;
    protected bool firstTouchDelayFlag;

    protected virtual void Start()
    {
        if (cam == null) cam = Camera.main;
    }

    protected void playSfx(AudioClip clip)
    {
        Debug.Log("MainMover.playSfx(), clip:" + (clip == null ? "null" : clip.name));
        if (clip == null) return;
        AudioSource source = GetComponent<AudioSource>();
        if (source == null) source = gameObject.AddComponent<AudioSource>();
        source.PlayOneShot(clip);
    }
}

/// <summary>Marks a menu button with its index.</summary>
public class ButtonIndex : MonoBehaviour
{
    public int Index;
}
