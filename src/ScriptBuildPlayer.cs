/*
 * Each instance runs one player building. Once ScriptGameManager sets m_isGameStart,
 * e_BuildDuration raises b_duration by b_damage every 0.1 s. Pressing the arrow key that matches
 * b_SideLeft while the building is selected takes b_defense off and picks a new side. Update
 * breaks the building when b_duration reaches ScriptGameManager.b_durationlimit, and the coroutine
 * marks it safe when b_duration falls to zero or below. Both outcomes change shared statics such
 * as BuildCount and m_bonus, which the manager uses to end and score the round. AnimationManager
 * picks animator states from how close b_duration is to the limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScriptBuildPlayer : MonoBehaviour {

    /// <summary>
    /// Index passed to ScriptGameManager.UpdateBuildMini, so it must be lower than the number of
    /// mini markers the manager finds.
    /// </summary>
    public int b_id;

    /// <summary>
    /// Once true, Update returns at once and the duration loop stops, so a broken building never
    /// recovers.
    /// </summary>
    public bool b_broken;
    /// <summary>
    /// Set when the building is defended down to zero; the manager's Space cycling skips buildings
    /// that are safe or broken.
    /// </summary>
    public bool b_safe;
    public bool b_select;
    /// <summary>
    /// Works as a latch against b_select so that the colour and arrow updates in Update run once
    /// per change; the manager sets it true along with b_select to force the selected look to be
    /// painted.
    /// </summary>
    public bool b_color;

    /// <summary>
    /// Which arrow key currently defends this building: left when true, right when false.
    /// </summary>
    public bool b_SideLeft;
    public Animator anim;
    /// <summary>
    /// Which animation set plays, the L states when true and the R states when false; it also
    /// chooses the broken clip.
    /// </summary>
    public bool b_AniLeft;

    public Canvas m_canvas;

    /// <summary>
    /// Damage so far. With the defaults it rises 0.5 per 0.1 s tick, so going from 5 to the limit
    /// of 130 takes 250 ticks, about 25 s, if the building is never defended.
    /// </summary>
    public float b_duration = 5f;
    public float b_damage = 5f;
    public float b_defense = 20f;

    void Start () {
        StartCoroutine("e_BuildDuration");
        // The Animator on the child named Build drives the building states; the broken clips play
        // on this object's own Animator instead.
        anim = transform.FindChild("Build").GetComponent<Animator>();
    }

    void Update () {

        if (b_broken) return;

        // Example: b_duration at 130.2 against a limit of 130 breaks the building on the next
        // frame.
        if (b_duration >= ScriptGameManager.b_durationlimit) {

            b_broken = true;
            GetComponent<Renderer> ().material.color = Color.gray;

            // Taking one off BuildCount lets the manager end the round once no building is still
            // in play; the running bonus streak is lost, but m_totalbonus keeps its best value.
            ScriptGameManager.BuildCount--;
            ScriptGameManager.BuildBrokenCount++;
            Debug.Log ("ABonus : " + ScriptGameManager.m_bonus);
            ScriptGameManager.m_bonus = 0;
            Debug.Log ("BBonus : " + ScriptGameManager.m_bonus);

            transform.FindChild ("Smoke").gameObject.SetActive (true);
            GameObject.FindGameObjectWithTag ("GameManager").GetComponent < ScriptGameManager > ().UpdateBuildMini (b_id, Color.red);

            transform.FindChild ("cursor").gameObject.SetActive (false);
            transform.FindChild ("ArrowL").gameObject.SetActive (false);
            transform.FindChild ("ArrowR").gameObject.SetActive (false);

            // Stop before Play makes the sound start over from the beginning if it is already
            // playing.
            GameObject.FindGameObjectWithTag ("sfx_BuildBroken").GetComponent<AudioSource> ().Stop ();
            GameObject.FindGameObjectWithTag ("sfx_BuildBroken").GetComponent<AudioSource> ().Play ();
            StartCoroutine ("e_BuildBroken");
            return;
        }

        // Only the key matching the current side counts, and only on the selected building before
        // the round ends; the wrong key does nothing.
        if (b_SideLeft && Input.GetKeyDown (KeyCode.LeftArrow) && b_select && !ScriptGameManager.m_RoundEnd) {
            f_DefenseBuild ();
            // The side is picked again after each good press, and the arrows are refreshed so the
            // player can see the next key.
            RandomSide ();
            if (b_SideLeft) {
                transform.FindChild ("ArrowL").gameObject.SetActive (true);
                transform.FindChild ("ArrowR").gameObject.SetActive (false);
            } else {
                transform.FindChild ("ArrowL").gameObject.SetActive (false);
                transform.FindChild ("ArrowR").gameObject.SetActive (true);
            }

        } else if (!b_SideLeft && Input.GetKeyDown (KeyCode.RightArrow) && b_select && !ScriptGameManager.m_RoundEnd) {
            f_DefenseBuild ();
            RandomSide ();
            if (b_SideLeft) {
                transform.FindChild ("ArrowL").gameObject.SetActive (true);
                transform.FindChild ("ArrowR").gameObject.SetActive (false);
            } else {
                transform.FindChild ("ArrowL").gameObject.SetActive (false);
                transform.FindChild ("ArrowR").gameObject.SetActive (true);
            }
        }

        //Set Color
        if (b_select && b_color) {
            // Selected: paint green and show the cursor and the arrow for the current side, then
            // clear the latch so this runs once.
            b_color = false;
            GetComponent<Renderer> ().material.color = Color.green;
            transform.FindChild ("cursor").gameObject.SetActive (true);
            if (b_SideLeft) {
                transform.FindChild ("ArrowL").gameObject.SetActive (true);
                transform.FindChild ("ArrowR").gameObject.SetActive (false);
            } else {
                transform.FindChild ("ArrowL").gameObject.SetActive (false);
                transform.FindChild ("ArrowR").gameObject.SetActive (true);
            }
        } else if(!b_select && !b_color) {
            // Deselected: paint red and hide all markers, then set the latch again so the next
            // selection repaints.
            b_color = true;
            GetComponent<Renderer> ().material.color = Color.red;
            transform.FindChild ("cursor").gameObject.SetActive (false);
            transform.FindChild ("ArrowL").gameObject.SetActive (false);
            transform.FindChild ("ArrowR").gameObject.SetActive (false);
        }

    }

    void RandomSide() {
        // Random.Range with int bounds excludes the maximum, so this gives 0 to 99; values 0 to 50
        // (51 of 100) choose left, so left comes up slightly more often than right.
        int randSideDirec = Random.Range (0, 100);
        if (randSideDirec <= 50) {
            b_SideLeft = true;
        } else {
            b_SideLeft = false;
        }
    }

    void f_DefenseBuild() {
        b_duration -= b_defense;
        // Only values at or below -1 are clamped. For example, 15 - 20 = -5 becomes 0, while 19.5
        // - 20 = -0.5 stays at -0.5; either way the next duration check sees a value of 0 or less.
        if (b_duration <= -1) {
            b_duration = 0;
        }
        GameObject.FindGameObjectWithTag ("sfx_Tick").GetComponent<AudioSource> ().Play ();
    }

    IEnumerator e_BuildBroken() {
        yield return new WaitForSeconds (0f);
    }

    IEnumerator e_BuildDuration() {
        // Checks every 0.5 s until the manager's wave sequence or the A key sets the shared start
        // flag.
        while (!ScriptGameManager.m_isGameStart) {
            yield return new WaitForSeconds (0.5f);
        }
        StartCoroutine("AnimationManager");
        yield return new WaitForSeconds (0f);
        while (!b_broken) {
            // The increase happens before the wait and the checks, so a building that has just
            // been defended to 0 gains 0.5 before it is tested. It still counts as safe only if a
            // press brings it to 0 or below after the increase.
            b_duration += (b_damage * 0.1f);
            UI_Update();
            yield return new WaitForSeconds (0.1f);
            // Stopping here when the round ends leaves b_duration as the final value that
            // ScriptGameManager.Result adds up.
            if (ScriptGameManager.m_RoundEnd) break;
            // Buildings cannot become safe in stages 3 and 4 (global_id), so there they can only
            // survive or break.
            if (b_duration <= 0 && ScriptGameManager.global_id != 3 && ScriptGameManager.global_id != 4) {
                b_safe = true;
                anim.SetInteger("BuildAnim",0);
                ScriptGameManager.BuildCount--;

                // m_bonus counts a streak of safe buildings and m_totalbonus keeps the best one.
                // Example: three safes give a streak of 3, and a later break resets m_bonus to 0
                // while m_totalbonus stays 3.
                ScriptGameManager.m_bonus++;
                if(ScriptGameManager.m_bonus > ScriptGameManager.m_totalbonus) {
                    ScriptGameManager.m_totalbonus = ScriptGameManager.m_bonus;
                }

                GetComponent<Renderer> ().material.color = Color.red;

                transform.FindChild ("cursor").gameObject.SetActive (false);
                transform.FindChild ("ArrowL").gameObject.SetActive (false);
                transform.FindChild ("ArrowR").gameObject.SetActive (false);

                GameObject.FindGameObjectWithTag ("GameManager").GetComponent < ScriptGameManager > ().UpdateBuildMini (b_id, Color.green);
                // Leaving the loop stops further damage; b_safe also ends AnimationManager on its
                // next check.
                break;
            }
        }
    }

    IEnumerator AnimationManager() {
        yield return new WaitForSeconds (0f);
        Debug.Log ("Animation Start!!");
        float calcupercent = 0;
        while (true) {
            // Example: 91 / 130 * 100 = 70, which falls in the highest band.
            calcupercent = (b_duration / ScriptGameManager.b_durationlimit) * 100;
            // There are three bands: 70 and above uses codes 4 (R) and 1 (L), 30 to 69 uses 5 and
            // 2, and 29 and below uses 6 and 3. When the animator reaches an R state the flag
            // flips and the L code is set, and the other way round, so the building sways back and
            // forth. Because && binds tighter than ||, the parameter test applies only to the _1
            // state name. A fractional percentage such as 69.5 matches no band, and the parameter
            // stays as it was for that tick.
            if(!b_AniLeft && calcupercent >= 70) {
                anim.SetInteger ("BuildAnim", 4);
                if (anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_R_3") || anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_R_2") || anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_R_1") && (anim.GetInteger ("BuildAnim") == 4 || anim.GetInteger ("BuildAnim") == 5 || anim.GetInteger ("BuildAnim") == 6)) {
                    b_AniLeft = true;
                    anim.SetInteger ("BuildAnim", 1);
                }
            }else if (b_AniLeft && calcupercent >= 70) {
                anim.SetInteger ("BuildAnim", 1);
                if (anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_L_3") || anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_L_2") || anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_L_1") && (anim.GetInteger ("BuildAnim") == 1 || anim.GetInteger ("BuildAnim") == 2 || anim.GetInteger ("BuildAnim") == 3)) {
                    b_AniLeft = false;
                    anim.SetInteger ("BuildAnim", 4);
                }
            }else if (!b_AniLeft && (calcupercent <= 69 && calcupercent >= 30)) {
                anim.SetInteger ("BuildAnim", 5);
                if (anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_R_3") || anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_R_2") || anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_R_1") && (anim.GetInteger ("BuildAnim") == 4 || anim.GetInteger ("BuildAnim") == 5 || anim.GetInteger ("BuildAnim") == 6)) {
                    b_AniLeft = true;
                    anim.SetInteger ("BuildAnim", 2);
                }
            }else if(b_AniLeft && (calcupercent <= 69 && calcupercent >= 30)) {
                anim.SetInteger ("BuildAnim", 2);
                if (anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_L_3") || anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_L_2") || anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_L_1") && (anim.GetInteger ("BuildAnim") == 1 || anim.GetInteger ("BuildAnim") == 2 || anim.GetInteger ("BuildAnim") == 3)) {
                    b_AniLeft = false;
                    anim.SetInteger ("BuildAnim", 5);
                }
            }else if(!b_AniLeft && calcupercent <= 29) {
                anim.SetInteger ("BuildAnim", 6);
                if (anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_R_3") || anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_R_2") || anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_R_1") && (anim.GetInteger ("BuildAnim") == 4 || anim.GetInteger ("BuildAnim") == 5 || anim.GetInteger ("BuildAnim") == 6)) {
                    b_AniLeft = true;
                    anim.SetInteger ("BuildAnim", 3);
                }
            }else if(b_AniLeft && calcupercent <= 29) {
                anim.SetInteger ("BuildAnim", 3);
                if (anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_L_3") || anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_L_2") || anim.GetCurrentAnimatorStateInfo (0).IsName ("Build_L_1") && (anim.GetInteger ("BuildAnim") == 1 || anim.GetInteger ("BuildAnim") == 2 || anim.GetInteger ("BuildAnim") == 3)) {
                    b_AniLeft = false;
                    anim.SetInteger ("BuildAnim", 6);
                }
            }

            // On a break the Build child is hidden and the broken clip plays on this object's
            // Animator, facing the side set by b_AniLeft.
            if (b_broken) {
                transform.FindChild ("Build").gameObject.SetActive (false);
                if (!b_AniLeft) {
                    GetComponent<Animator> ().Play ("BuildBrokenL");
                } else {
                    GetComponent<Animator> ().Play ("BuildBrokenR");
                }

                break;
            }

            if (b_safe) {
                anim.SetInteger ("BuildAnim", 0);
                break;
            }

            // Break and safe changes are noticed only at this 0.5 s pace.
            yield return new WaitForSeconds (0.5f);
        }

    }

    private void UI_Update() {
        // Writes the raw float to the lbl_duration label under m_canvas on every 0.1 s tick.
        m_canvas.transform.FindChild ("lbl_duration").GetComponent<Text> ().text = b_duration.ToString ();
    }
}
