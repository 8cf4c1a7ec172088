/*
 * Spins the object every frame and, once StartChase is called, steps it one unit upward every
 * chasingTime seconds while the game state is RUNTIME, gliding to each target in a coroutine.
 * After each glide it compares its world height with the game level: reaching 0.5 above the level
 * reports a failure to the game manager, and sinking more than 15 below pulls it back up. Reset
 * cancels pending invokes and plays either the success or the shrink animation before moving it to
 * chaserDist below its parent's origin. Start must run first, because it fetches the Animator and
 * the inverse speed.
 */
using UnityEngine;
using System.Collections;

public class Chaser : MonoBehaviour
{
    private GameManager gm;
    /// <summary>
    /// Copied into chasingTime by StartChase; it is both the delay before the first step and the
    /// gap between steps.
    /// </summary>
    public float orgChasingTime;
    private float chasingTime;


    public float moveTime = 1f;

    private Vector3 vtr;
    /// <summary>
    /// Speed in units per second, 1/moveTime; moveTime 1 gives 1 unit/s, so each one-unit step
    /// takes about a second.
    /// </summary>
    private float inverseMoveTime;

    public float spinSpeed = 1f;

    /// <summary>
    /// Reads and writes an Animator bool, so it only works after Start has assigned _anim.
    /// </summary>
    public bool shrink
    {
        get { return _anim.GetBool("Shrink"); }
        set { _anim.SetBool("Shrink", value); }
    }
    public bool success
    {
        get { return _anim.GetBool("Success"); }
        set { _anim.SetBool("Success", value); }
    }
    private Animator _anim;

    /// <summary>
    /// Set by Reset so that a glide finishing after the chase ended skips the height check;
    /// StartChase clears it.
    /// </summary>
    private bool endSoon;

    // Use this for initialization
    void Start()
    {
        gm = GameManager.instance;

        _anim = GetComponent<Animator>();
        inverseMoveTime = 1f / moveTime;
        shrink = true;
    }

    void Update()
    {
        //rotate
        Vector3 chaserRotation = transform.rotation.eulerAngles;
        // Adds spinSpeed degrees per second around the y axis, independent of the chase.
        chaserRotation.y += spinSpeed * Time.deltaTime;
        transform.rotation = Quaternion.Euler(chaserRotation);
    }

    public void StartChase()
    {
        endSoon = false;
        if (success) success = false;
        if (shrink) shrink = false;

        chasingTime = orgChasingTime;
        // Chase reschedules itself by name, so this one call starts the whole chain.
        Invoke("Chase", chasingTime);
    }

    void Chase()
    {
        vtr = transform.localPosition;
        // The target is one unit above the current local position, and each call starts a new
        // coroutine.
        vtr.y += 1;

        StartCoroutine(SmoothMovement(vtr));

        // Once the state leaves RUNTIME no further step is scheduled, so the chain stops on its
        // own.
        if (gm.gState == GameState.RUNTIME)
        {
            Invoke("Chase", chasingTime);
        }

    }

    public void SuccessChase()
    {
        success = true;


        // A success waits 2 seconds before repositioning, while EndChase waits 1 second.
        Invoke("DelayEndChase", 2f);
    }

    public void EndChase()
    {
        shrink = true;
        Invoke("DelayEndChase", 1f);
    }

    void DelayEndChase()
    {
        transform.localPosition = new Vector3(0, -1 * gm.chaserDist, 0);
    }



    public IEnumerator SmoothMovement(Vector3 end)
    {
        float sqrRemainingDistance = (transform.localPosition - end).sqrMagnitude;

        // The loop ends when the target is reached or the state leaves RUNTIME, and CheckChase
        // runs in both cases.
        while (sqrRemainingDistance > float.Epsilon && gm.gState == GameState.RUNTIME)
        {
            Vector3 newPostion = Vector3.MoveTowards(transform.localPosition, end, inverseMoveTime * Time.deltaTime);
            transform.localPosition = newPostion;
            sqrRemainingDistance = (transform.localPosition - end).sqrMagnitude;

            yield return null;
        }

        CheckChase();
    }

    void CheckChase()
    {
        if (endSoon)
        {
            return;
        }

        int maxDepth = 15;
        // World height is used; with level 10, a y of 10.5 triggers FailGrow(true).
        if (transform.position.y >= 0.5f + gm.level)
        {
            gm.FailGrow(true);
        }
        //바닥과 너무 멀리 떨어질 경우
        else if ((gm.level - transform.position.y) > maxDepth)
        {
            // With level 20 and y 4 the gap is 16 > 15, so the object moves to (0, 5, 0); x and z
            // are zeroed too.
            Vector3 vtr = Vector3.zero;
            vtr.y = gm.level - maxDepth;
            transform.position = vtr;
        }
    }

    public void Reset(bool isChaseSuccess)
    {
        endSoon = true;
        // Cancels every pending Invoke, both the Chase chain and any earlier DelayEndChase.
        CancelInvoke();

        if (!isChaseSuccess)
        {
            EndChase();
        }
        else
        {
            SuccessChase();

        }
    }
}
