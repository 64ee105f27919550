/*
 * A pooled passenger that waits at a station, then either boards a vehicle of matching color or
 * dies when a vehicle keeps touching it. The station's spawner sets its color, its station and
 * both callbacks. Boarding walks it to the carrier, reports through OnLeftStation and returns it
 * to the pool. Death reports through OnDead and leaves the body in place until the station raises
 * OnStationEmpty; then it fades and despawns. Active is cleared on either outcome, so neither path
 * can start twice.
 */
using System;

using UnityEngine;

using DG.DeInspektor.Attributes;
using DG.Tweening;

using Railways.Extra;
using Railways.VehicleClasses;

namespace Railways.PassengerSystem {
    public class Passenger : MonoBehaviour, ISpawnable {
    static int ShadowHide = Animator.StringToHash("Hide");
    static int Dead = Animator.StringToHash("Dead");

    /// <summary>
    /// Seconds of continuous vehicle contact before death. At the default fixed step of 0.02 s, the
    /// total reaches about 0.2 after ten OnTriggerStay2D calls, so death comes on the call after
    /// that.
    /// </summary>
    const float DieTimeThreshold = 0.2f;

    [SerializeField] SpriteRenderer spriteRenderer;
    [SerializeField] Animator animator;
    [SerializeField] Animator shadowAnimator;
    [SerializeField] private MoveToTarget moveToVehicle;
    [SerializeField, DeSortingLayerAttribute] int OnStationLayer;
    [SerializeField, DeSortingLayerAttribute] int OnBoardLayer;

    GameColorType colorType;
    public Station AtStation { get; set; }

    public Action OnLeftStation { get; set; }
    public Action<Passenger> OnDead { get; set; }

        public bool Active { get; set; } = true;

        public SpawnType Spawning => SpawnType.Pooled;

    float collision_Time;

    /// <summary>
    /// Runs on each reuse from the pool and again when the station activates the passenger, so the
    /// layer, timer and Active flag start fresh. The color animation is replayed only once a
    /// GameColorType exists, which SetColor adds on first use.
    /// </summary>
    void OnEnable() {
      Active = true;
      spriteRenderer.sortingLayerID = OnStationLayer;
      collision_Time = 0;
      if(colorType && animator) {
        animator.Play(colorType.MyColorType.ToString());
      }
    }

    public void SetColor(GameColorType.ColorType type) {

      if(colorType == null) {
        colorType = gameObject.AddComponent<GameColorType>();
      }
      colorType.SetColor(type);

      if(spriteRenderer) {
        spriteRenderer.color = Color.white;
      }

      if(animator) {
        animator.Play(type.ToString());
      }
    }

    public void GetOnVehicle(VehiclePassengerCarrier carrier) {
      if(!gameObject.activeSelf || !Active || !carrier) {
        return;
      }

      if(CanGetOnVehicle(carrier)) {
        MoveToVehicle(carrier);
      }
    }

    bool CanGetOnVehicle(VehiclePassengerCarrier c) {
      return GameColorType.Match(colorType, c.GetColorType());
    }

    void MoveToVehicle(VehiclePassengerCarrier carrier) {
      PlayHideAnimation();
      MoveAnimation(carrier);
      ChangeLayer();
      Active = false;
    }

    void PlayHideAnimation() {
      if(animator && colorType) {
        animator.Play("Hide_" + colorType.MyColorType.ToString());
      }
            if(shadowAnimator) {
        shadowAnimator.Play(ShadowHide);
      }
    }

    void MoveAnimation(VehiclePassengerCarrier carrier) {
      moveToVehicle.StartMoving(carrier.transform);
      // The carrier learns of the boarding only after the walk ends; then the station is told and
      // the passenger goes back to the pool.
      moveToVehicle.OnComplete += ()=> {
        carrier.PassengerBoaredOnVehicle(this);
        LeftStation();
      };
    }

    void ChangeLayer() {
      spriteRenderer.sortingLayerID = OnBoardLayer;
    }

    void LeftStation() {
      OnLeftStation?.Invoke();
      Despawn();
    }

    void OnTriggerEnter2D(Collider2D collision) {
      if(!Active) {
        return;
      }
      collision_Time = 0;
    }

    void OnTriggerStay2D(Collider2D collision) {
      if(!Active) {
        return;
      }
      if(collision.CompareTag("Vehicle")) {
        if(collision_Time >= DieTimeThreshold) {
          PassengerDead();
        }
        collision_Time += Time.fixedDeltaTime;
      }
    }

    void PassengerDead() {
      if(animator) {
        animator.Play(Dead);
      }
            if(shadowAnimator) {
        shadowAnimator.Play(Dead);
      }
      OnDead?.Invoke(this);
      AtStation.OnStationEmpty += FadeAndDespawn;
      transform.parent = null;
      Active = false;
    }

    public void FadeAndDespawn() {
      AtStation.OnStationEmpty -= FadeAndDespawn;
      spriteRenderer.DOFade(0, 2.0f).onComplete += Despawn;
    }

    void ResetEvents() {
      OnLeftStation = null;
      OnDead = null;
    }

    /// <summary>
    /// Clears both callbacks before pooling so a reused instance cannot report to its previous
    /// station; CreatePassenger sets them again.
    /// </summary>
    void Despawn() {
      ResetEvents();
      SpawnManager.Despawn(this);
    }
  }
}
