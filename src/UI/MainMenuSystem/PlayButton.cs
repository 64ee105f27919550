/*
 * Controls one play button on a list item. Init finds the parent ScrollList and its own Animator
 * and Button. Locked and Unlocked set the button's interactability and the matching animation, and
 * a click loads the item's level or the tutorial scene. OnEnable replays the saved locked state,
 * so a reactivated button shows its last look. AnimationCompleted makes Update fire the play
 * animation again once the list stops moving.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI.MainMenuSystem
{
    public class PlayButton : MonoBehaviour
    {
        [SerializeField] private string PlayAnimation;
        [SerializeField] private string LockAnimation;

        private ScrollList scrollList;
        private Animator animator;
        private Button button;

        private bool animationCompleted;
        private bool locked;
        /// <summary>
        /// Must run before Locked or Unlocked, which use button.
        /// </summary>
        public void Init()
        {
            scrollList = GetComponentInParent<ScrollList>();
            animator = GetComponent<Animator>();
            button = GetComponent<Button>();   
        }
        
        private void OnEnable()
        {
            if (locked)
            {
                PlayLockedAnimation();
            }
            else
            {
                PlayUnlockedAnimation();    
            }
        }

        public void OnClick_Play()
        {
            ListItem item = GetComponentInParent<ListItem>();

            // Levels load by zero-based index. The tutorial loads scene 3 directly, like the main
            // menu's first-play path.
            if (!item.IsTutorial)
                LevelTransition.LoadLevel(item.Index);
            else
            {
                LevelTransition.LoadScene(3);
            }
        }
        
        
        
        private void Update()
        {
            // Fires once after AnimationCompleted, but only while the list is not moving, then
            // clears the flag.
            if(animationCompleted && scrollList && !scrollList.IsMoving)
            {
                PlayUnlockedAnimation();
                animationCompleted = false;
            }
        }

        public void AnimationCompleted()
        {
            animationCompleted = true;
        }
        
        private void PlayUnlockedAnimation()
        {
            locked = false;
            
            // The animator is optional. Without it, only the locked flag changes.
            if(animator)
            animator.SetTrigger(PlayAnimation);
        }
        
        private void PlayLockedAnimation()
        {
            locked = true;
            
            if(animator)
                animator.Play(LockAnimation);
        }

        public void Unlocked()
        {
            PlayUnlockedAnimation();
            button.interactable = true;
        }
        
        public void Locked()
        {
            PlayLockedAnimation();
            button.interactable = false;
        }

    }
}
