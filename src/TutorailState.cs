/*
 * Base for every tutorial step. The manager calls Awake once at startup and Begin when the step
 * becomes current, and both store the manager. Finish fades the tutorial text and raises
 * OnStateFinish, which the manager uses to move on, so overrides run their cleanup before calling
 * it.
 */
using UnityEngine;
using Railways.VehicleClasses;
using System;

namespace Railways
{
    namespace TutorialSystem
    {
    public abstract class TutorailState
    {
        public TutorialManager Manager { get; private set; }

        public Action OnStateStart { get; set; }
        public Action OnStateFinish { get; set; }
        public virtual void Awake(TutorialManager manager)
        {
            this.Manager = manager;
        }
        public virtual void Begin(TutorialManager manager)
        {
            this.Manager = manager;
            OnStateStart?.Invoke();
        }
        public virtual void Update() { }
        public virtual void FixedUpdate() { }

        public virtual void Finish()
        {
            Manager.UI.FadeOutText();
            OnStateFinish?.Invoke();
        }
    }
    }
}
