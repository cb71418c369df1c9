/*
 * Runs a mirror that, until clicked, shows a background, a stencil and a flame effect while tilted
 * past 100 degrees. A click breaks it once: it calls QuitKalei and the shard trigger, swaps the
 * glass renderers, activates the first link and switches the loop. OnStart restores the unbroken
 * state and may send the snake away.
 */
using UnityEngine;

public class Mirror : ObjectBase {
    /// <summary>
    /// Only OnStart sets this back to false, so a mirror stays broken until the next start.
    /// </summary>
    bool isBroken;

    MeshRenderer glass;
    MeshRenderer glassBroken;
    MeshRenderer glassBreach;
    MeshRenderer stencil;
    MeshRenderer background;

    MeshRenderer mirrorBackNormal;

    ParticleSystem flame;

    AudioSource interactionClip;
    AudioSource loopDay;

    public override void Init(ObjectData _objectData){

        base.Init(_objectData);

        glass = transform.Find("mirror_glass").GetComponent<MeshRenderer>();
        glassBroken = transform.Find("mirror_glassBroken").GetComponent<MeshRenderer>();
        glassBreach = transform.Find("mirror_glassBreach").GetComponent<MeshRenderer>();
        background = transform.Find("mirrorBack").GetComponent<MeshRenderer>();
        stencil = transform.Find("mirrorOutside").GetComponent<MeshRenderer>();
        mirrorBackNormal = transform.Find("mirrorBackNormal").GetComponent<MeshRenderer>();

        flame = GetComponentInChildren<ParticleSystem>();

        interactionClip = R.get.sound.Get(name, 3);
        loopDay = R.get.sound.Get(name, 4);
        loopDay.loop = true;
    }

    public override void OnStart(){
        base.OnStart();
        
        glass.enabled = true;
        background.enabled = false;
        mirrorBackNormal.enabled = false;
        stencil.enabled = false;

        glassBroken.enabled = false;
        glassBreach.enabled = false;

        isBroken = false;

        flame.Stop();
        listLinks[0].Deactivate();

        // The loop is only assigned here, not played.
        currentLoop = loopClip;

        // SnakeLeave is called only when a snake event is active and alwaysSnake is not set.
        if (R.get.eventManager.onSnake && !R.get.eventManager.alwaysSnake){
            
            R.get.freesnake.SnakeLeave();
        }
    }

    protected override void Update() {
        base.Update();

        // Branching on background.enabled means each crossing of the 100° line toggles the effects
        // once, instead of calling Play or Stop every frame.
        if (!isBroken) {
            if (!background.enabled) {
                // Vector3.Angle gives 0 to 180 degrees. For example, if the mirror's −up points
                // 120° from world forward, the background and flame turn on.
                if (Vector3.Angle(-transform.up, Vector3.forward) >= 100f) {
                    background.enabled = true;
                    stencil.enabled = true;
                    flame.Play();
                }
            } else {
                if (Vector3.Angle(-transform.up, Vector3.forward) < 100f) {
                    background.enabled = false;
                    stencil.enabled = false;
                    flame.Stop();
                    // Clear removes particles already emitted, so no flame lingers after Stop.
                    flame.Clear();
                }
            }
        }
    }

    protected override void OnClick() {
        base.OnClick();

        // Breaking happens only once, and later clicks are ignored.
        if (!isBroken) {

            R.get.eventManager.QuitKalei();
            R.get.kaleiShards.trigger();

            glass.enabled = false;
            background.enabled = false;
            stencil.enabled = false;
            flame.Stop();
            flame.Clear();
            glassBreach.enabled = true;
            glassBroken.enabled = true;

            mirrorBackNormal.enabled = true;

            isBroken = true;

            listLinks[0].Activate();

            currentLoop.Stop();
            currentLoop = loopDay;
            currentLoop.Play();
            interactionClip.Play();
        }
    }

    protected override void MouseEnter(){

        // The click cursor is shown only while the mirror can still be broken.
        if (!isBroken) {
            R.get.SetCursorClick();
        }
    }

    protected override void MouseExit(){

        R.get.SetCursorNormal();
    }
}
