/*
 * Two-state button: a click flips CurrentState, swaps the image sprite and raises OnStateChanged,
 * while ChangeState sets the state from code without raising it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Helper.UI
{
    public class OnOffButton : MonoBehaviour
    {
        public enum State { On, Off }

        [SerializeField] Button button;
        [SerializeField] Image image;
        [SerializeField] Sprite onSprite;
        [SerializeField] Sprite offSprite;

        public State CurrentState { get; private set; }
        public Action<State> OnStateChanged { get; set; }

        protected virtual void Start()
        {
            button.onClick.AddListener(Toggle);
            // Shows On, the enum default, unless ChangeState already ran.
            ShowState();
        }

        public void ChangeState(State state)
        {
            CurrentState = state;
            ShowState();
        }

        void Toggle()
        {
            ChangeState(CurrentState == State.On ? State.Off : State.On);
            // Raised after the sprite is updated, and only for clicks.
            OnStateChanged?.Invoke(CurrentState);
        }

        void ShowState()
        {
            image.sprite = CurrentState == State.On ? onSprite : offSprite;
        }
    }
}
