/*
 * Plays a trumpet animation and swings a snake. Init finds the trumpet holder, the Animator on
 * trumpetOld and centersnake, and records the snake's rest pose. StartScene plays AnimPlay and
 * starts moveSnake, and ResetScene returns the Animator to Idle and stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SceneTrumpet : SceneLocket
{
    Animator anim;
    Transform trumpet;
    Transform snake;
    Vector3 baseSnakePos;
    Quaternion baseSnakeRot;

    public override void Init()
    {
        base.Init();
        trumpet = transform.Find("Scene/trumpetholder");
        anim = transform.Find("Scene/trumpetholder/trumpetOld").GetComponent<Animator>();
        snake = transform.Find("Scene/centersnake");
        baseSnakePos = snake.localPosition;
        baseSnakeRot = snake.localRotation;
    }

    public override void ResetScene()
    {
        base.ResetScene();
        anim.Play("Idle");
        StopAllCoroutines();
    }

    public override void StartScene()
    {
        base.StartScene();
        anim.Play("AnimPlay");
        StopAllCoroutines();
        StartCoroutine("moveSnake");
    }

    IEnumerator moveSnake()
    {
        // The trail is cleared before the snap back to rest, so the jump is not drawn as a streak.
        snake.GetComponentInChildren<TrailRenderer>().Clear();
        snake.localPosition = baseSnakePos;
        snake.localRotation = baseSnakeRot;
        while (true)
        {
            // The pitch rate swings between ±240 degrees per second with sin(5t). The next line
            // adds a steady yaw of 60 degrees per second.
            snake.Rotate(Vector3.right * Mathf.Sin(Time.time * 5) * 240 * Time.deltaTime);
            snake.Rotate(Vector3.up * Time.deltaTime * 60);
            yield return null;
        }
    }
}
