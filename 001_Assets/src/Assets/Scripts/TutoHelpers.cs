/*
 * Plays short tutorial gestures with DOTween: a hand, an arrow with a trail, a ring of blips, and
 * the props eyeoutline/eyepupil, carre, phone, bowl and pan. Init records each piece's resting
 * transform into the base fields and hides everything by zeroing its scale. Every public animation
 * method calls reset and then starts one coroutine that scales pieces in, tweens them, scales them
 * out and finally calls reset again. Every tween is tagged "tutohelper", so reset can cancel an
 * animation that is still running before the next one starts. Init must run before any other
 * method, because reset walks the blips list that Init builds.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class TutoHelpers : MonoBehaviour {

    //Component
    public Transform hand;
    public Transform arrow;
    public Transform blipCont;
    /// <summary>
    /// Filled in Init with the direct children of blipCont. Because they are children, rotating
    /// blipCont turns their local up axes, which steers the direction the tap coroutines move them.
    /// </summary>
    private List<Transform> blips;
    public Transform eyeoutline;
    public Transform eyepupil;
    public Transform carre;
    public Transform phone;
    public Transform bowl;
    public Transform pan;

    //basePos
    private Vector3 baseArrowPos;
    /// <summary>
    /// Also serves as the parking spot for every blip in reset.
    /// </summary>
    private Vector3 baseHandPos;
    private Vector3 baseHandRot;
    private Vector3 baseEyePos;
    /// <summary>
    /// Captured in Init before the scale is zeroed. The carre swipe grows carre back to this size.
    /// </summary>
    private Vector3 baseCarreScale;
    private Vector3 baseCarrePos;
    private Vector3 basePhoneRot;
    private Vector3 baseBowlRot;
    private Vector3 baseBowlPos;
    private Vector3 basePanRot;
    private Vector3 basePanPos;
    /// <summary>
    /// Used as the shown size for phone, bowl and pan alike.
    /// </summary>
    private Vector3 basePhoneScale;
    /// <summary>
    /// Recorded after the iphoneX height change, so reset puts the phone back at the adjusted
    /// height.
    /// </summary>
    private Vector3 basePhonePos;
    //Var
    private bool altPhoneAngle = false;

    /// <summary>
    /// Builds the blip list, stores the resting transforms and hides every piece. It must precede
    /// all other calls.
    /// </summary>
    public void Init() {
        hand.localScale = Vector3.zero;
        arrow.localScale = Vector3.zero;
        arrow.GetComponent<TrailRenderer>().enabled = false;

        blips = new List<Transform>();
        for ( int i = 0; i < blipCont.childCount; i++ ) {
            blips.Add( blipCont.GetChild( i ) );
            blips[i].localScale = Vector3.zero;
        }

        // The carre and phone sizes must be read before the scales below are zeroed, or the stored
        // sizes would be zero and those pieces could never reappear.
        baseCarreScale = carre.localScale;

        basePhoneScale = phone.localScale;

        eyeoutline.localScale = Vector3.zero;
        eyepupil.localScale = Vector3.zero;
        carre.localScale = Vector3.zero;
        phone.localScale = Vector3.zero;
        bowl.localScale = Vector3.zero;
        pan.localScale = Vector3.zero;

        // Positions are world-space, and reset and the tweens later move the pieces back to these
        // exact points.
        baseArrowPos = arrow.position;
        baseHandPos = hand.position;
        baseHandRot = hand.rotation.eulerAngles;
        baseEyePos = eyeoutline.position;
        baseCarrePos = carre.position;
        basePhoneRot = phone.rotation.eulerAngles;
        baseBowlRot = bowl.rotation.eulerAngles;
        basePanRot = pan.rotation.eulerAngles;

        {
            // When R.get.iphoneX is true, phone, bowl and pan are lifted to local y 0.7 before
            // their positions are stored.
            if ( R.get.iphoneX ) {
                phone.localPosition = new Vector3( phone.localPosition.x, 0.7f, phone.localPosition.z );
                bowl.localPosition = new Vector3( bowl.localPosition.x, 0.7f, bowl.localPosition.z );
                pan.localPosition = new Vector3( pan.localPosition.x, 0.7f, pan.localPosition.z );
            }
        }

        basePhonePos = phone.position;
        baseBowlPos = bowl.position;
        basePanPos = pan.position;

    }

    /// <summary>
    /// Returns every piece to its hidden resting state. It runs at the start and end of each
    /// animation, so a new call interrupts the current one cleanly.
    /// </summary>
    public void reset() {
        // Coroutines are stopped before the tweens are killed. Otherwise a paused coroutine could
        // resume and start new tweens after the kill.
        this.StopAllCoroutines();
        // Undoes the larger root scales set by tapAnimUpBig (0.6) and tapAnimUpMidBig (0.51).
        gameObject.transform.localScale = new Vector3( 0.31f, 0.31f, 0.31f );
        // Kills every tween tagged "tutohelper", which is all tweens this component starts.
        DOTween.Kill( "tutohelper" );
        hand.localScale = Vector3.zero;
        arrow.localScale = Vector3.zero;
        // The trail is cleared before the arrow snaps back to its base position, so no streak is
        // drawn across the jump.
        arrow.GetComponent<TrailRenderer>().Clear();
        arrow.GetComponent<TrailRenderer>().enabled = false;
        foreach ( Transform t in blips ) {
            t.localScale = Vector3.zero;
            // Blips are scaled to zero and parked at the hand's base position.
            t.position = baseHandPos;
        }
        eyeoutline.localScale = Vector3.zero;
        eyepupil.localScale = Vector3.zero;
        arrow.position = baseArrowPos;
        hand.position = baseHandPos;
        hand.rotation = Quaternion.Euler( baseHandRot );
        blipCont.rotation = Quaternion.identity;
        eyeoutline.position = baseEyePos;
        eyepupil.position = baseEyePos;
        carre.localScale = Vector3.zero;
        carre.position = baseCarrePos;
        phone.localScale = Vector3.zero;
        phone.position = basePhonePos;
        phone.rotation = Quaternion.Euler( basePhoneRot );
        bowl.localScale = Vector3.zero;
        bowl.rotation = Quaternion.Euler( baseBowlRot );
        pan.localScale = Vector3.zero;
        pan.rotation = Quaternion.Euler( basePanRot );
    }

    public void swipeAnim() {
        reset();
        StartCoroutine( "_swipeAnim" );
    }
    /// <summary>
    /// The hand and arrow start 1.5 units left of their bases and sweep right. The total run is 0.1
    /// + 1.4 + 0.2 + 0.4 = 2.1 seconds before the final reset.
    /// </summary>
    IEnumerator _swipeAnim() {
        // World-space offset. Each piece begins 1.5 units left of its base, so the 1-second move
        // to base + 1.5 right covers 3 units.
        hand.Translate( Vector3.left * 1.5f, Space.World );
        arrow.Translate( Vector3.left * 1.5f, Space.World );
        hand.DOScale( 1, 0.2f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.1f );
        arrow.DOScale( 1, 0.3f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        // The trail is enabled and then cleared, so it starts from the arrow's current spot
        // instead of joining up with older points.
        arrow.GetComponent<TrailRenderer>().enabled = true;

        arrow.GetComponent<TrailRenderer>().Clear();
        hand.DOMove( baseHandPos + Vector3.right * 1.5f, 1 ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
        // The arrow takes 1.2 s against the hand's 1 s, so it trails behind the hand and leaves a
        // visible streak.
        arrow.DOMove( baseArrowPos + Vector3.right * 1.5f, 1.2f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );

        // Waits until both moves have finished (the longest is 1.2 s) before hiding the pieces.
        yield return new WaitForSeconds( 1.4f );
        arrow.GetComponent<TrailRenderer>().enabled = false;
        arrow.DOScale( 0, 0.15f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.2f );
        hand.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.4f );
        // Final reset hides everything and restores the base transforms for the next call.
        reset();
    }

    public void swipeWithEyeAnim() {
        reset();
        StartCoroutine( "_swipeWithEyeAnim" );
    }
    /// <summary>
    /// Same swipe as _swipeAnim with a shorter offset, while the eye outline and pupil slide
    /// together from opposite sides.
    /// </summary>
    IEnumerator _swipeWithEyeAnim() {
        hand.Translate( Vector3.left * 0.7f, Space.World );
        arrow.Translate( Vector3.left * 0.7f, Space.World );
        hand.DOScale( 1, 0.2f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        // Left times -0.4 moves the outline 0.4 to the right, while the pupil moves 0.4 to the
        // left. Both then tween back to baseEyePos and meet there.
        eyeoutline.Translate( Vector3.left * -0.4f, Space.World );
        eyepupil.Translate( Vector3.left * 0.4f, Space.World );
        eyeoutline.DOScale( 1, 0.25f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        eyepupil.DOScale( 1, 0.27f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.1f );
        arrow.DOScale( 1, 0.3f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        arrow.GetComponent<TrailRenderer>().enabled = true;

        arrow.GetComponent<TrailRenderer>().Clear();
        // Subtracting left adds right. With a 0.7 left start and a 0.7 right end, the hand travels
        // 1.4 units in 0.7 s.
        hand.DOMove( baseHandPos - Vector3.left * 0.7f, 0.7f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
        arrow.DOMove( baseArrowPos - Vector3.left * 0.7f, 1 ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
        eyeoutline.DOMove( baseEyePos, 0.7f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
        eyepupil.DOMove( baseEyePos, 0.7f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );

        yield return new WaitForSeconds( 1.4f );
        arrow.GetComponent<TrailRenderer>().enabled = false;
        arrow.DOScale( 0, 0.15f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        // The small delays stagger the shrink: the arrow goes first, then the pupil, then the
        // outline at 0.05 s, then the hand at 0.1 s.
        hand.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetDelay( 0.1f ).SetId( "tutohelper" );
        eyeoutline.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetDelay( 0.05f ).SetId( "tutohelper" );
        eyepupil.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.4f );
        reset();
    }

    public void swipeWithCarreAnim() {
        reset();
        StartCoroutine( "_swipeWithCarreAnim" );
    }
    IEnumerator _swipeWithCarreAnim() {
        hand.Translate( Vector3.left * 0.7f, Space.World );
        arrow.Translate( Vector3.left * 0.7f, Space.World );
        hand.DOScale( 1, 0.2f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        // Carre appears at 20% of its stored width with full height. During the swipe it widens
        // back to baseCarreScale in 0.7 s, the same time the hand takes.
        carre.DOScale( new Vector3( baseCarreScale.x * 0.2f, baseCarreScale.y, baseCarreScale.z ), 0.25f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );


        yield return new WaitForSeconds( 0.1f );
        arrow.DOScale( 1, 0.3f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        arrow.GetComponent<TrailRenderer>().enabled = true;

        arrow.GetComponent<TrailRenderer>().Clear();
        hand.DOMove( baseHandPos - Vector3.left * 0.7f, 0.7f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
        arrow.DOMove( baseArrowPos - Vector3.left * 0.7f, 1 ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );

        carre.DOScale( baseCarreScale, 0.7f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );

        yield return new WaitForSeconds( 1.4f );
        arrow.GetComponent<TrailRenderer>().enabled = false;
        arrow.DOScale( 0, 0.15f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        hand.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetDelay( 0.1f ).SetId( "tutohelper" );
        eyeoutline.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetDelay( 0.05f ).SetId( "tutohelper" );
        // All shrinks stay within the 0.4 s wait, so reset finds them finished.
        carre.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.4f );
        reset();
    }

    public void swipeWithPhoneAnim() {
        reset();
        StartCoroutine( "_swipeWithPhoneAnim" );
    }
    /// <summary>
    /// Off mobile, the hand, arrow and phone are moved to fixed local positions before the swipe
    /// begins.
    /// </summary>
    IEnumerator _swipeWithPhoneAnim() {

        {
            if ( !R.get.mobile ) {
                hand.localPosition = new Vector3( 21.5f, 11.38f, 2.51f );
                arrow.localPosition = new Vector3( 21.5f, 11.38f, 2.51f );
                phone.localPosition = new Vector3( 17.41f, 15.48f, 2.51f );
            }
        }

        hand.Translate( Vector3.left * 0.7f, Space.World );
        arrow.Translate( Vector3.left * 0.7f, Space.World );
        hand.DOScale( 1, 0.2f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        // The phone grows to the size recorded in Init while the hand appears.
        phone.DOScale( basePhoneScale, 0.25f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );


        yield return new WaitForSeconds( 0.1f );
        arrow.DOScale( 1, 0.3f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        arrow.GetComponent<TrailRenderer>().enabled = true;

        arrow.GetComponent<TrailRenderer>().Clear();

        {
            if ( !R.get.mobile ) {
                // The target is relative to the hand's position after the 0.7 left shift. Off
                // mobile, 2.4 - 0.7 puts the hand 1.7 right of its placed spot. On mobile, 1.5 -
                // 0.7 ends it 0.8 right of baseHandPos.
                hand.DOMove( hand.position - Vector3.left * 2.4f, 0.7f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
                arrow.DOMove( arrow.position - Vector3.left * 2.4f, 1 ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
            } else {
                hand.DOMove( hand.position - Vector3.left * 1.5f, 0.7f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
                arrow.DOMove( arrow.position - Vector3.left * 1.5f, 1 ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
            }
        }

        // Alternates between two end orientations, each reached over 0.9 s while the hand swipes.
        if ( altPhoneAngle )
            phone.DORotate( new Vector3( 90, 90, 0 ), 0.9f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
        else
            phone.DORotate( new Vector3( 0, 0, -90 ), 0.9f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );

        yield return new WaitForSeconds( 1.4f );
        arrow.GetComponent<TrailRenderer>().enabled = false;
        arrow.DOScale( 0, 0.15f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        hand.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetDelay( 0.1f ).SetId( "tutohelper" );
        phone.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.4f );
        // The flag is toggled before reset on purpose. reset stops coroutines, so a toggle placed
        // after it would never run.
        altPhoneAngle = !altPhoneAngle;
        reset();
    }

    public void swipeWithBowlAnim() {
        reset();
        StartCoroutine( "_swipeWithBowlAnim" );
    }
    /// <summary>
    /// Same flow as the phone swipe, with bowl as the prop.
    /// </summary>
    IEnumerator _swipeWithBowlAnim() {

        {
            if ( !R.get.mobile ) {
                hand.localPosition = new Vector3( 21.5f, 11.38f, 2.51f );
                arrow.localPosition = new Vector3( 21.5f, 11.38f, 2.51f );
                bowl.localPosition = new Vector3( 17.41f, 15.48f, 2.51f );
            }
        }

        hand.Translate( Vector3.left * 0.7f, Space.World );
        arrow.Translate( Vector3.left * 0.7f, Space.World );
        hand.DOScale( 1, 0.2f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        // Uses basePhoneScale as the bowl's shown size.
        bowl.DOScale( basePhoneScale, 0.25f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );


        yield return new WaitForSeconds( 0.1f );
        arrow.DOScale( 1, 0.3f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        arrow.GetComponent<TrailRenderer>().enabled = true;

        arrow.GetComponent<TrailRenderer>().Clear();

        {
            if ( !R.get.mobile ) {
                hand.DOMove( hand.position - Vector3.left * 2.4f, 0.7f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
                arrow.DOMove( arrow.position - Vector3.left * 2.4f, 1 ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
            } else {
                hand.DOMove( hand.position - Vector3.left * 1.5f, 0.7f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
                arrow.DOMove( arrow.position - Vector3.left * 1.5f, 1 ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
            }
        }
        // Rotates the bowl from its stored base rotation to zero Euler angles over 0.9 s.
        bowl.DORotate( Vector3.zero, 0.9f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );

        yield return new WaitForSeconds( 1.4f );
        arrow.GetComponent<TrailRenderer>().enabled = false;
        arrow.DOScale( 0, 0.15f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        hand.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetDelay( 0.1f ).SetId( "tutohelper" );
        bowl.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.4f );
        reset();
    }

    public void swipeWithPanAnim() {
        reset();
        StartCoroutine( "_swipeWithPanAnim" );
    }
    /// <summary>
    /// Same flow as the bowl swipe, with pan as the prop.
    /// </summary>
    IEnumerator _swipeWithPanAnim() {

        {
            if ( !R.get.mobile ) {
                hand.localPosition = new Vector3( 21.5f, 11.38f, 2.51f );
                arrow.localPosition = new Vector3( 21.5f, 11.38f, 2.51f );
                pan.localPosition = new Vector3( 17.41f, 15.48f, 2.51f );
            }
        }

        hand.Translate( Vector3.left * 0.7f, Space.World );
        arrow.Translate( Vector3.left * 0.7f, Space.World );
        hand.DOScale( 1, 0.2f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        pan.DOScale( basePhoneScale, 0.25f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );


        yield return new WaitForSeconds( 0.1f );
        arrow.DOScale( 1, 0.3f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        arrow.GetComponent<TrailRenderer>().enabled = true;

        arrow.GetComponent<TrailRenderer>().Clear();
        {
            if ( !R.get.mobile ) {
                hand.DOMove( hand.position - Vector3.left * 2.4f, 0.7f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
                arrow.DOMove( arrow.position - Vector3.left * 2.4f, 1 ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
            } else {
                hand.DOMove( hand.position - Vector3.left * 1.5f, 0.7f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
                arrow.DOMove( arrow.position - Vector3.left * 1.5f, 1 ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );
            }
        }
        // Rotates the pan from its stored base rotation to zero over 0.9 s.
        pan.DORotate( Vector3.zero, 0.9f ).SetEase( Ease.InOutQuad ).SetId( "tutohelper" );

        yield return new WaitForSeconds( 1.4f );
        arrow.GetComponent<TrailRenderer>().enabled = false;
        arrow.DOScale( 0, 0.15f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        hand.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetDelay( 0.1f ).SetId( "tutohelper" );
        pan.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.4f );
        reset();
    }

    public void tapAnim() {
        reset();
        StartCoroutine( "_tapAnim" );
    }
    /// <summary>
    /// The hand pulls back 0.6 units, presses down to its base position, bounces once while the
    /// blips burst outward, then withdraws and fades.
    /// </summary>
    IEnumerator _tapAnim() {
        // Self space moves the hand along its own up axis, so the pull-back direction depends on
        // baseHandRot. tempHandPos keeps that pulled-back point.
        hand.Translate( Vector3.up * -0.6f, Space.Self );
        Vector3 tempHandPos = hand.position;
        hand.DOScale( 1, 0.2f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.1f );
        // The press takes 0.5 s and the wait after it matches, so the blips burst exactly when the
        // hand lands.
        hand.DOMove( baseHandPos, 0.5f ).SetEase( Ease.InSine ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.5f );

        // Each blip grows to 1 and shrinks back (two yoyo loops of 0.25 s). At the same time it
        // moves 0.3 units along its own up axis, which is set by blipCont's rotation.
        foreach ( Transform t in blips ) {
            t.DOScale( 1, 0.25f ).SetLoops( 2, LoopType.Yoyo ).SetId( "tutohelper" );
            t.DOMove( t.position + t.up * 0.3f, 0.5f ).SetEase( Ease.InQuad ).SetId( "tutohelper" );
        }
        // Lerp at 0.15 picks a point 15% of the way back, 0.09 units of the 0.6 pull-back. The two
        // yoyo loops make a 0.2 s bounce out and back.
        hand.DOMove( Vector3.Lerp( baseHandPos, tempHandPos, 0.15f ), 0.1f ).SetLoops( 2, LoopType.Yoyo ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.8f );
        // The hand withdraws to the pulled-back point, and 0.2 s later starts fading, so the two
        // overlap.
        hand.DOMove( tempHandPos, 0.4f ).SetEase( Ease.InSine ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.2f );
        hand.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.4f );
        reset();
    }
    /// <summary>
    /// Runs the tap with the hand first placed at world x 0, y 0, keeping its z. The blips are also
    /// moved to that point, since basePos replaces baseHandPos.
    /// </summary>
    IEnumerator _tapAnimBig() {
        hand.position = new Vector3( 0, 0, hand.position.z );
        Vector3 basePos = hand.position;

        hand.Translate( Vector3.up * -0.6f, Space.Self );
        Vector3 tempHandPos = hand.position;
        hand.DOScale( 1, 0.2f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.1f );
        hand.DOMove( basePos, 0.5f ).SetEase( Ease.InSine ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.5f );

        foreach ( Transform t in blips ) {
            // Blips are placed on the press point each run, because reset parks them at
            // baseHandPos.
            t.position = basePos;
            t.DOScale( 1, 0.25f ).SetLoops( 2, LoopType.Yoyo ).SetId( "tutohelper" );
            t.DOMove( t.position + t.up * 0.3f, 0.5f ).SetEase( Ease.InQuad ).SetId( "tutohelper" );
        }
        hand.DOMove( Vector3.Lerp( basePos, tempHandPos, 0.15f ), 0.1f ).SetLoops( 2, LoopType.Yoyo ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.8f );
        hand.DOMove( tempHandPos, 0.4f ).SetEase( Ease.InSine ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.2f );
        hand.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.4f );
        reset();
    }
    /// <summary>
    /// Runs the same steps as _tapAnimBig. Only the root scale chosen by its caller differs.
    /// </summary>
    IEnumerator _tapAnimMidBig() {
        hand.position = new Vector3( 0, 0, hand.position.z );
        Vector3 basePos = hand.position;

        hand.Translate( Vector3.up * -0.6f, Space.Self );
        Vector3 tempHandPos = hand.position;
        hand.DOScale( 1, 0.2f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.1f );
        hand.DOMove( basePos, 0.5f ).SetEase( Ease.InSine ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.5f );

        foreach ( Transform t in blips ) {
            t.position = basePos;
            t.DOScale( 1, 0.25f ).SetLoops( 2, LoopType.Yoyo ).SetId( "tutohelper" );
            t.DOMove( t.position + t.up * 0.3f, 0.5f ).SetEase( Ease.InQuad ).SetId( "tutohelper" );
        }
        hand.DOMove( Vector3.Lerp( basePos, tempHandPos, 0.15f ), 0.1f ).SetLoops( 2, LoopType.Yoyo ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.8f );
        hand.DOMove( tempHandPos, 0.4f ).SetEase( Ease.InSine ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.2f );
        hand.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.4f );
        reset();
    }
    /// <summary>
    /// Taps at the world origin through _tapAnim0, at the default root scale of 0.31.
    /// </summary>
    public void tapAnimUp() {
        reset();
        StartCoroutine( _tapAnim0( Vector3.zero ) );
    }

    public void tapAnimUpBig() {
        reset();
        // The root scale is set after reset, because reset itself sets it back to 0.31.
        gameObject.transform.localScale = new Vector3( .6f, .6f, .6f );
        StartCoroutine( _tapAnimBig() );
    }

    public void tapAnimUpMidBig() {
        reset();
        gameObject.transform.localScale = new Vector3( .51f, .51f, .51f );
        StartCoroutine( _tapAnimMidBig() );
    }

    /// <summary>
    /// Picks the hand pose and offset from idAnim. Cases 0 and 3 tap upright 0.2 right and 0.7
    /// below pos. Cases 1 and 2 use the flipped hand 0.6 above pos, and case 4 uses it 2.2 above.
    /// Any other id leaves everything hidden after reset.
    /// </summary>
    public void TapAtPosition( Vector3 pos, int idAnim ) {
        reset();
        switch ( idAnim ) {
            case 0:
                StartCoroutine( _tapAnim0( new Vector3( pos.x + 0.2f, pos.y - 0.7f, pos.z ) ) );
                break;
            case 1:
                StartCoroutine( _tapAnim1( new Vector3( pos.x, pos.y + 0.6f, pos.z ) ) );
                break;
            case 2:
                StartCoroutine( _tapAnim1( new Vector3( pos.x, pos.y + 0.6f, pos.z ) ) );
                break;
            case 3:
                StartCoroutine( _tapAnim0( new Vector3( pos.x + 0.2f, pos.y - 0.7f, pos.z ) ) );
                break;
            case 4:
                StartCoroutine( _tapAnim1( new Vector3( pos.x, pos.y + 2.2f, pos.z ) ) );
                break;
            // Unknown ids fall through with no coroutine started.
            default:
                break;

        }
    }
    /// <summary>
    /// Tap at a given point with the hand in its base rotation. Only x and y of pos are used, and
    /// the hand keeps its own z.
    /// </summary>
    IEnumerator _tapAnim0( Vector3 pos ) {
        hand.position = new Vector3( pos.x, pos.y, hand.position.z );
        Vector3 basePos = hand.position;

        hand.Translate( Vector3.up * -0.6f, Space.Self );
        Vector3 tempHandPos = hand.position;
        hand.DOScale( 1, 0.2f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.1f );
        hand.DOMove( basePos, 0.5f ).SetEase( Ease.InSine ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.5f );

        foreach ( Transform t in blips ) {
            // Blips go to the press point, which has the hand's z rather than pos.z.
            t.position = basePos;
            t.DOScale( 1, 0.25f ).SetLoops( 2, LoopType.Yoyo ).SetId( "tutohelper" );
            t.DOMove( t.position + t.up * 0.3f, 0.5f ).SetEase( Ease.InQuad ).SetId( "tutohelper" );
        }
        hand.DOMove( Vector3.Lerp( basePos, tempHandPos, 0.15f ), 0.1f ).SetLoops( 2, LoopType.Yoyo ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.8f );
        hand.DOMove( tempHandPos, 0.4f ).SetEase( Ease.InSine ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.2f );
        hand.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.4f );
        reset();
    }
    IEnumerator _tapAnim1( Vector3 pos ) {
        // Euler (0, -180, 180) turns the hand's local up into world down. The 0.6 pull-back below
        // therefore places it 0.6 above the press point, and it then presses downward onto it.
        hand.rotation = Quaternion.Euler( new Vector3( 0, -180, 180 ) );
        hand.position = new Vector3( pos.x, pos.y, hand.position.z );
        Vector3 basePos = hand.position;

        // Because of that flip, the Self-space move of -0.6 along up is +0.6 in world y.
        hand.Translate( Vector3.up * -0.6f, Space.Self );
        Vector3 tempHandPos = hand.position;
        hand.DOScale( 1, 0.2f ).SetEase( Ease.OutQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.1f );
        hand.DOMove( basePos, 0.5f ).SetEase( Ease.InSine ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.5f );

        // Turning the container 160 degrees about z swings each blip's up axis, so the burst fans
        // out in a rotated direction. reset restores the identity rotation.
        blipCont.rotation = Quaternion.Euler( new Vector3( 0, 0, 160 ) );
        foreach ( Transform t in blips ) {
            // Blips start at pos itself, so they keep pos.z, unlike the hand, which keeps its own
            // z.
            t.position = pos;
            t.DOScale( 1, 0.25f ).SetLoops( 2, LoopType.Yoyo ).SetId( "tutohelper" );
            t.DOMove( t.position + t.up * 0.3f, 0.5f ).SetEase( Ease.InQuad ).SetId( "tutohelper" );
        }
        hand.DOMove( Vector3.Lerp( basePos, tempHandPos, 0.15f ), 0.1f ).SetLoops( 2, LoopType.Yoyo ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.8f );
        hand.DOMove( tempHandPos, 0.4f ).SetEase( Ease.InSine ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.2f );
        hand.DOScale( 0, 0.3f ).SetEase( Ease.InQuart ).SetId( "tutohelper" );
        yield return new WaitForSeconds( 0.4f );
        reset();
    }
}
