/*
 * Plays a suit animation trigger and keeps this sprite drawn at its parent sprite's sorting order.
 * updateorder runs every 0.3 seconds, copies the order and reopens cansuit, so at most one
 * changesuit call takes effect per tick.
 */
using System.Collections.Generic;
using UnityEngine;

public class Personsuit : MonoBehaviour
{
    private Animator animator;
    private SpriteRenderer spriteRenderer;
    private SpriteRenderer partspriteRenderer;
    private List<string> suitaction = new List<string>() { "red", "blue", "bottom" };
    private bool cansuit;

    private void Start()
    {
        animator = this.GetComponent<Animator>();
        cansuit = true;
        spriteRenderer = this.GetComponent<SpriteRenderer>();
        partspriteRenderer = transform.parent.GetComponent<SpriteRenderer>();
        InvokeRepeating("updateorder", 0.3f, 0.3f);
    }
    public void changesuit(string suitname)
    {
        if (cansuit == false)
        {
            return;
        }
        if (suitaction.Contains(suitname))
        {
            animator.SetTrigger(suitname);
        }
        // Closed even for names not in suitaction, so an unknown name also blocks changes until
        // the next tick.
        cansuit = false;
    }
    private void updateorder()
    {
        spriteRenderer.sortingOrder = partspriteRenderer.sortingOrder;
        if (cansuit == false)
        {
            cansuit = true;
        }
    }
}
