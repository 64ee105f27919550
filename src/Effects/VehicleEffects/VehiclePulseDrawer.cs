/*
 * Awake caches the vehicle, its path queue and its colour, then builds a forward pulse and a loop
 * pulse that is given the forward one. Each connection of a connector the vehicle spawns rebuilds
 * them, and FixedUpdate drives both, with DelayedUpdate throttled to updateInterval.
 */
using System;
using Railways.PathClasses;
using Railways.PathConnectorClasses;
using Railways.VehicleClasses;
using UnityEngine;

namespace Railways.Effects.VehicleEffects
{
    // Shows the route a vehicle will take once the player connects it to another path.
    public class VehiclePulseDrawer : MonoBehaviour
    {
        [SerializeField] private PulseEffect pulsePrefab;
        [SerializeField] private float updateInterval = 0.1f;

        private Vehicle vehicle;
        private VehiclePathQueue pathQueue;
        private GameColorType color;
        private ForwardPulse forwardPulse;
        private LoopPulse loopPulse;
        private float timer;

        public Action OnPulseSpawn { get; set; }

        public Vehicle GetVehicle() => vehicle;
        public VehiclePathQueue GetPathQueue() => pathQueue;
        public GameColorType GetColor() => color;

        private void Awake()
        {
            vehicle = GetComponent<Vehicle>();
            pathQueue = GetComponent<VehiclePathQueue>();
            color = GetComponent<GameColorType>();
            forwardPulse = new ForwardPulse(this, pulsePrefab);
            // The loop pulse takes the forward pulse, so the forward pulse must be built first.
            loopPulse = new LoopPulse(this, pulsePrefab, forwardPulse);
        }

        private void Start()
        {
            // The lambda subscribes PathConnected to every connector the vehicle's handler spawns
            // from then on.
            GetComponent<VehiclePathConnectorHandler>().OnPathConnectorSpawn += connector => connector.OnPathConnected += PathConnected;
        }

        private void PathConnected(PathConnector connector)
        {
            // The old pulses are destroyed before new ones are created, so only one set exists at
            // a time.
            forwardPulse.Destroy();
            loopPulse.Destroy();
            forwardPulse.CreateNew();

            // The snapped path is always a Normal one; it loops when it has end points.
            if (connector.SnapedPath.GetComponent<PathEndPoints>())
            {
                // Only a snapped path with a PathEndPoints component gets a loop pulse.
                loopPulse.CreateNew(connector.SnapedPath);
            }
            OnPulseSpawn?.Invoke();
        }

        private void FixedUpdate()
        {
            // The loop pulse's FixedUpdate runs on every fixed step, unthrottled.
            loopPulse.FixedUpdate();

            timer += Time.fixedDeltaTime;
            if (timer >= updateInterval)
            {
                // The timer is reset to 0 rather than reduced by the interval, so any overshoot is
                // dropped; at 0.1 s and a 0.02 s fixed step this is about every fifth step.
                timer = 0;
                forwardPulse.DelayedUpdate();
                loopPulse.DelayedUpdate();
            }
        }

        private void OnDestroy()
        {
            forwardPulse.Destroy();
            loopPulse.Destroy();
        }
    }
}
