/*
 * Moves this object from where it stood at StartMoving to Target over moveTime seconds of physics
 * steps, eased by curve. It then fires OnComplete once and clears it. Enabling the object again
 * cancels any move in progress.
 */
using System;
using UnityEngine;

namespace Railways.Extra
{
    public class MoveToTarget : MonoBehaviour
    {
        [SerializeField] private float moveTime = 0.2f;
        [SerializeField] private AnimationCurve curve;
        private float timer;
        public Transform Target { get; private set; }
        private Vector3 startPosition;
        public Action OnComplete { get; set; }

        private bool toMove;

        private void OnEnable()
        {
            timer = 0;
            toMove = false;
        }

        public void StartMoving(Transform target)
        {
            Target = target;
            toMove = true;
            startPosition = transform.position;
        }

        private void FixedUpdate()
        {
            if (toMove)
            {
                // timer holds progress from 0 to 1: with moveTime 0.2 and a 0.02 fixed step, it
                // reaches 1 after ten steps.
                timer += Time.fixedDeltaTime / moveTime;
                float value = curve.Evaluate(timer);
                // Target's position is read every step, so a moving target is followed.
                transform.position = Vector3.Lerp(startPosition, Target.position, value);
                WhenCompleted();
            }
        }

        private void WhenCompleted()
        {
            if (timer >= 1.0f)
            {
                toMove = false;
                OnComplete?.Invoke();
                OnComplete = null;
            }
        }
    }
}
