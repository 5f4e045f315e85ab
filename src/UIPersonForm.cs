/*
 * Holds a character's inspector-assigned UI transforms (hp slider and fill, anim, shower, level
 * display, suit sprite) and exposes them as properties; the two hp properties are read-only. From
 * 0.3 s after Start, if tranlvshow is assigned, it resets that transform's world rotation every
 * 0.1 s so it stays upright, for example when the character is flipped by a 180° y rotation.
 */
using UnityEngine;

public class UIPersonForm : MonoBehaviour
{

    [Header("UI:Canvas/Hpsilder")]
    [SerializeField]
    private Transform hpslider;

    [SerializeField]
    private Transform hpsliderfill;

    [SerializeField]
    private Transform trananim;

    [SerializeField]
    private Transform transhower;

    [SerializeField]
    private Transform tranlvshow;

    [SerializeField]
    private Transform spritesuit;

    public Transform Hpslider
    {
        get
        {
            return hpslider;
        }

       
    }

    public Transform Hpsliderfill
    {
        get
        {
            return hpsliderfill;
        }

    
    }

    public Transform Trananim
    {
        get
        {
            return trananim;
        }

        set
        {
            trananim = value;
        }
    }

    public Transform Transhower
    {
        get
        {
            return transhower;
        }

        set
        {
            transhower = value;
        }
    }

    public Transform Tranlvshow
    {
        get
        {
            return tranlvshow;
        }

        set
        {
            tranlvshow = value;
        }
    }

    public Transform Spritesuit
    {
        get
        {
            return spritesuit;
        }

        set
        {
            spritesuit = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The check for tranlvshow happens once, at 0.3 s; a transform assigned after that is
        // never straightened.
        Invoke("addevent", 0.3f);
    }

    private void addevent()
    {
        if (tranlvshow != null)
        {
            InvokeRepeating("Updaterotation", 0.1f, 0.1f);
        }
    }


    /// <summary>
    /// 强制转正
    /// </summary>
    private void Updaterotation()
    {
        // Sets world rotation, not local, so it cancels any rotation inherited from parents.
        tranlvshow.rotation = Quaternion.Euler(0, 0, 0);
    }
}
