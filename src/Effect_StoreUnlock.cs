/*
 * Plays a one-shot store-unlock animation built from Spine skeleton graphics, then destroys its
 * own GameObject. Start hides all seven graphics, collapses the child "Mask" to zero scale and
 * starts the coroutine. The coroutine shows the door and mask, then the hammers in the order 1, 4,
 * 2, 3 at 0.2 s steps, then the smoke, the door animation and the star. Every wait uses realtime
 * or frame ends, so a zero timeScale does not stall the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class Effect_StoreUnlock : MonoBehaviour
{
    public SkeletonGraphic Door;//门
    public SkeletonGraphic Smoke;//烟雾
    public SkeletonGraphic Hummer1;//锤子1
    public SkeletonGraphic Hummer2;//锤子2
    public SkeletonGraphic Hummer3;//锤子3
    public SkeletonGraphic Hummer4;//锤子4
    public SkeletonGraphic Star;//星星

    #region INIT
    private void Start()
    {
        Door.gameObject.SetActive(false);
        Smoke.gameObject.SetActive(false);
        Hummer1.gameObject.SetActive(false);
        Hummer2.gameObject.SetActive(false);
        Hummer3.gameObject.SetActive(false);
        Hummer4.gameObject.SetActive(false);
        Star.gameObject.SetActive(false);
        // Find without a slash looks only at direct children; if no child is named Mask it returns
        // null and this line throws.
        transform.Find("Mask").transform.localScale = Vector3.zero;
        StartCoroutine(IE_Start());
    }

    private System.Collections.IEnumerator IE_Start()
    {
        //等待開始
        yield return new WaitForSecondsRealtime(0.0f);
        //等待動畫開始
        yield return new WaitForEndOfFrame();

        Door.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(0.0f);
        transform.Find("Mask").transform.localScale = Vector3.one;


        // The animation is set on the still-hidden graphic and one frame passes before it is
        // activated; the hammers, smoke and star all follow this pattern.
        Hummer1.AnimationState.SetAnimation(0, "animation", false);
        //等待動畫開始
        yield return new WaitForEndOfFrame();

        Hummer1.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(0.2f);

        Hummer4.AnimationState.SetAnimation(0, "animation", false);
        //等待動畫開始
        yield return new WaitForEndOfFrame();

        Hummer4.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(0.2f);

        Hummer2.AnimationState.SetAnimation(0, "animation", false);
        //等待動畫開始
        yield return new WaitForEndOfFrame();

        Hummer2.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(0.2f);

        Hummer3.AnimationState.SetAnimation(0, "animation", false);
        //等待動畫開始
        yield return new WaitForEndOfFrame();

        // No wait follows Hammer3, so the smoke is set up in the same step.
        Hummer3.gameObject.SetActive(true);

        Smoke.AnimationState.SetAnimation(0, "Mist", false);
        //等待動畫開始
        yield return new WaitForEndOfFrame();

        Smoke.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(1.5f);

        // The door has been active since the start of the sequence, so only its animation begins
        // here; SetActive(true) on an active object changes nothing.
        Door.AnimationState.SetAnimation(0, "animation", false);
        Door.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(0.5f);


        Star.AnimationState.SetAnimation(0, "opening", false);
        //等待動畫開始
        yield return new WaitForEndOfFrame();

        Star.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(2);

        // About 4.6 s of timed waits plus a few frames pass before the object is removed.
        Destroy(gameObject);
    }
    #endregion
    private void Update()
    {
    }
}
