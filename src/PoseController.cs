/*
 * Runs a sequence of poses, each a list of keys to press one at a time and keep held. CheckInput
 * resets the current pose when a held key is released or a wrong key goes down. After each correct
 * key, NextKeyRoutine pauses new input for one second while still checking the held keys, then
 * prompts the next key. Finishing a pose moves poseIndex on, and finishing the last pose ends the
 * mini-game.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoseController : MonoBehaviour
{
    [System.Serializable]
    public class Pose
    {
        public string poseName;
        public List<KeyCode> keys;
    }

    [Header("Poses")]
    [SerializeField] private List<Pose> poses;

    private Pose currentPose;
    private int poseIndex;
    private int keyIndex;
    /// <summary>
    /// True during NextKeyRoutine's one-second pause; Update then skips CheckInput, so presses in
    /// that second are ignored.
    /// </summary>
    private bool waitingForNext;

    private void Start()
    {
        StartPose();
    }

    private void Update()
    {
        if (waitingForNext) return;

        CheckInput();
    }

    private void StartPose()
    {
        // Needs a non-empty poses list and at least one key per pose, since keys[0] is read here.
        currentPose = poses[poseIndex];
        keyIndex = 0;
        waitingForNext = false;

        Debug.Log("Новая поза: " + currentPose.poseName);
        Debug.Log("Зажми: " + currentPose.keys[keyIndex]);
    }

    private void ResetPose()
    {
        StopAllCoroutines();
        // A reset only restarts the current pose; poseIndex is kept, so earlier poses stay done.
        keyIndex = 0;
        waitingForNext = false;

        Debug.Log("Сброс! Начинаем позу заново: " + currentPose.poseName);
        Debug.Log("Зажми: " + currentPose.keys[keyIndex]);
    }

    private void CheckInput()
    {
        // Only keys before keyIndex must be held; at keyIndex 2, the first two keys.
        for (int i = 0; i < keyIndex; i++)
        {
            if (!Input.GetKey(currentPose.keys[i]))
            {
                ResetPose();
                return;
            }
        }

        if (Input.anyKeyDown)
        {
            KeyCode needed = currentPose.keys[keyIndex];

            // The needed key counts even if another key goes down in the same frame; any other new
            // key alone resets.
            if (Input.GetKeyDown(needed))
            {
                Debug.Log("Верно! Зажата: " + needed);
                keyIndex++;

                if (keyIndex >= currentPose.keys.Count)
                {
                    PoseComplete();
                }
                else
                {
                    StartCoroutine(NextKeyRoutine());
                }
            }
            else
            {
                ResetPose();
            }
        }
    }

    private System.Collections.IEnumerator NextKeyRoutine()
    {
        waitingForNext = true;

        float timer = 0f;
        while (timer < 1f)
        {
            timer += Time.deltaTime;

            // Releasing any already-pressed key during the pause resets the pose at once.
            for (int i = 0; i < keyIndex; i++)
            {
                if (!Input.GetKey(currentPose.keys[i]))
                {
                    waitingForNext = false;
                    ResetPose();
                    yield break;
                }
            }

            yield return null;
        }

        waitingForNext = false;
        Debug.Log("Зажми: " + currentPose.keys[keyIndex]);
    }

    private void PoseComplete()
    {
        StopAllCoroutines();

        Debug.Log("Поза выполнена: " + currentPose.poseName);
        poseIndex++;

        if (poseIndex >= poses.Count)
        {
            MiniGameComplete();
        }
        else
        {
            StartPose();
        }
    }

    private void MiniGameComplete()
    {
        Debug.Log("Все позы выполнены! Мини-игра пройдена!");
        // The game is won: no more input, so letting go of the keys doesn't restart the last pose.
        enabled = false;
    }
}
