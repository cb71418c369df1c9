/*
 * Spawns a snake that flies in, circles and leaves. SpawnSnake places this rig at a given position
 * and direction, grows the rig and the snake from zero scale, eases the rig toward the world
 * origin and sets active. While active, Update rolls the rig, steers it toward a point ahead of
 * R.get.objHolder, and snaps the snake onto the rig's first child, facing its direction of travel.
 * SnakeLeave pushes the rig away, shortens the trail and schedules HideSnake; those tweens share
 * the "snakeLeave" id so a new spawn can cancel them. Init must run first to fetch the trail.
 */
using UnityEngine;
using DG.Tweening;

public class FreeSnake : MonoBehaviour
{
    float minSpeed = 60;
    float reactivity = 5;
    float snakeStep = 0.2f;
    Vector3 baseOffset;
    Transform target;
    public Transform snake;
    Vector3 prevSnakePos;
    float dragOnSpawn;
    public bool active;
    public TrailRenderer trail;
    public AnimationCurve curveOut;

    public void Init()
    {
        target = R.get.objHolder.transform;
        baseOffset = transform.eulerAngles - target.eulerAngles;
        prevSnakePos = snake.position;
        active = false;
        trail = snake.Find("tail_trailrend").GetComponent<TrailRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (active)
        {
            // Rolls the rig around its own forward axis at minSpeed degrees per second, so the
            // first child swings in a circle.
            transform.Rotate(-Vector3.forward * Time.deltaTime * minSpeed, Space.Self);
            Vector3 targetPos = Vector3.forward * 1 + R.get.objHolder.transform.forward * 2;
            // Aims at a point blended from one unit ahead toward targetPos. The blend factor,
            // deltaTime * 0.3 * dragOnSpawn, starts at zero on spawn, so steering fades in: about
            // 0.005 per frame at 60 fps once dragOnSpawn reaches 1.
            transform.LookAt(Vector3.Lerp(transform.position + transform.forward, targetPos, Time.deltaTime * 0.3f * dragOnSpawn), transform.up);
            snake.position = transform.GetChild(0).position;
            // Looks past the snake along the step it just took; prevSnakePos must be updated only
            // after this line.
            snake.LookAt(snake.position - (prevSnakePos - snake.position), Vector3.up);
            prevSnakePos = snake.position;
        }
    }

    public void SnakeLeave()
    {
        Vector3 moveDirection = new Vector3(snake.forward.x, snake.forward.y, 0).normalized;

        transform.DOMove(transform.position + (snake.forward) * 20, 6).SetEase(Ease.InQuad).SetId("snakeLeave");
        // Hides the snake 12 seconds after it leaves, well after the 6 second move ends.
        DOVirtual.DelayedCall(12, HideSnake).SetId("snakeLeave");

        trail.DOTime(2, 3).SetEase(Ease.InQuad).SetDelay(1).SetId("snakeLeave");

        R.get.eventManager.onSnake = false;
        R.get.sound.FadeLoopOut(R.get.sound.loopSnake);
    }

    public void HideSnake()
    {
        snake.gameObject.SetActive(false);
        active = false;
        R.get.eventManager.onSnake = false;
    }

    public void SpawnSnake(Vector3 _position, Vector3 _forward)
    {
        // Cancels a pending leave so its delayed HideSnake cannot hide the newly spawned snake.
        DOTween.Kill("snakeLeave");
        snake.gameObject.SetActive(true);

        // Restores the trail length that SnakeLeave shrank to 2.
        trail.time = 4;

        transform.position = _position;
        transform.LookAt(transform.position + _forward);

        float snakeInitScale = 0;
        snakeInitScale = snake.localScale.x;
        snake.localScale = Vector3.zero;
        snake.DOScale(snakeInitScale, 1).SetEase(Ease.InOutQuad);

        float initScale = transform.localScale.x;
        transform.localScale = Vector3.zero;
        transform.DOScale(initScale, 1.5f).SetEase(Ease.InOutSine);
        
        transform.DOMove(Vector3.zero, 6).SetEase(curveOut);
        snake.position = transform.GetChild(0).position;
        // Clearing the trail after the jump keeps a streak from the old position from showing.
        snake.GetComponentInChildren<TrailRenderer>().Clear();

        target = R.get.objHolder.transform;
        baseOffset = transform.eulerAngles - target.eulerAngles;
        prevSnakePos = snake.position;
        dragOnSpawn = 0;
        // Ramps dragOnSpawn from 0 to 1 over 7 seconds, which fades in the steering in Update.
        DOTween.To(()=> dragOnSpawn, x => dragOnSpawn = x, 1, 7).SetEase(Ease.InOutSine);

        active = true;
        R.get.eventManager.onSnake = true;

        if (!R.get.eventManager.alwaysSnake)
        {
            R.get.objHolder.currentObject.MuteClipTemp();
            R.get.sound.FadeLoopIn(R.get.sound.loopSnake);
        }
    }

}
