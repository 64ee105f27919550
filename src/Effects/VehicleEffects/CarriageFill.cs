/*
 * Keeps a carriage sprite's shader fill value in step with a 0–1 fill level and plays short fade
 * flashes on a second sprite. Start copies the shared material of each renderer, so writing
 * _FillAmount changes only this carriage. Each frame, Update maps FillAmount into fillRange and
 * moves the shown value toward it at a capped rate. PassengerEntered gives a half-strength flash.
 * FillCompleted stops that easing, forces the value to 1, gives a full flash and spawns the
 * completion animator.
 */
using System;
using DG.DeInspektor.Attributes;
using DG.Tweening;
using UnityEngine;

namespace Railways.Effects.VehicleEffects
{
    public class CarriageFill : MonoBehaviour
    {
        [HeaderAttribute("Carriage Fill Settings")]
        [SerializeField] private SpriteRenderer sprite;
        /// <summary>
        /// Shader values that a FillAmount of 0 and 1 map to; Update lerps between Minimum and
        /// Maximum.
        /// </summary>
        [SerializeField, MinMax(0,1)] private Helper.Range fillRange;
        /// <summary>
        /// Largest change of the shown shader value per second, so 0 freezes the shown fill.
        /// </summary>
        [SerializeField] private float Smoothness;

        [HeaderAttribute("Flash Settings")]
        [SerializeField] private SpriteRenderer flash;
        [SerializeField] private float flashInTime = 0.1f;

        [HeaderAttribute("Fill Complete Effect")]
        [SerializeField] private Animator fillCompletePrefab;

        /// <summary>
        /// Target level in 0..1; mat_amount is the value actually shown, which chases it.
        /// </summary>
        private float fillAmount;
        private Material carriage_mat, flash_Mat;
        private float mat_amount;
        private int mat_amount_id;

        // Fill Amount Property
        public float FillAmount
    
        {
            get { return fillAmount; }
            // Out-of-range input is clamped, so 1.4 is stored as 1 and -0.2 as 0.
            set { fillAmount = Mathf.Clamp01(value); }
        }

        private void Start()
        {
            // The id is looked up once and reused by Update and Flash.
            mat_amount_id = Shader.PropertyToID("_FillAmount");
            CreateCarriageMaterial();
            CreateFlashMaterial();
        }

        private void CreateCarriageMaterial()
        {
            if (sprite != null)
            {
                // The copy replaces the shared material, so SetFloat does not reach other
                // renderers using the original.
                carriage_mat = new Material(sprite.sharedMaterial);
                sprite.sharedMaterial = carriage_mat;
            }
        }
        private void CreateFlashMaterial()
        {
            if (flash != null)
            {
                flash_Mat = new Material(flash.sharedMaterial);
                flash.sharedMaterial = flash_Mat;
            }
        }

        private void Update()
        {
            if (carriage_mat != null)
            {
                // Convert the 0-1 fill amount to a range amount
                float convertedValue = Mathf.Lerp(fillRange.Minimum, fillRange.Maximum, FillAmount);

                // With a range of 0.2–0.8 and FillAmount 0.5, the target is 0.5; with Smoothness 2
                // at 0.02 s per frame, the value moves at most 0.04 per frame.
                mat_amount = Mathf.MoveTowards(mat_amount, convertedValue, Smoothness * Time.deltaTime);
                carriage_mat.SetFloat(mat_amount_id, mat_amount);
            }
        }


        public void PassengerEntered()
        {
            Flash(0.5f);
        }
        public void FillCompleted()
        {
            // Disabling stops Update, which would otherwise ease the forced 1 back toward the
            // lerped target.
            enabled = false;
            carriage_mat.SetFloat(mat_amount_id, 1);
            CarriageFullFlash();
            CreateFullEffect();
        }


        public void CarriageFullFlash()
        {
            Flash(1);
        }
        private void Flash(float withAplha)
        {
            if (flash == null) return;

            // The flash material gets the target level, not the eased mat_amount.
            flash_Mat.SetFloat(mat_amount_id, FillAmount);
            Sequence flashSequence = DOTween.Sequence();
            // The fade up and the fade back to 0 each take flashInTime, so a default flash lasts
            // 0.2 s.
            flashSequence.Append(flash.DOFade(withAplha, flashInTime));
            flashSequence.Append(flash.DOFade(0, flashInTime));
            flashSequence.Play();
        }

        private void CreateFullEffect()
        {
            Animator fullEffect = SpawnManager.SpawnAndDespawnAfter(fillCompletePrefab, transform, 2);
            fullEffect.transform.localPosition = Vector3.zero;
        }
    }
}
