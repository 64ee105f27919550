/*
 * Runs the front path queue of a train. It follows the front VehicleMovement found among its
 * children and creates a TrainCarriagePathQueue on each carriage as the manager adds it. Whenever
 * the front switches to the next queued path, it hands that path to every carriage together with
 * the front's current point index. The OnPathCompleted event is moved onto the last carriage, so
 * completion is reported when the tail, not the front, finishes a path.
 */
using Railways.PathClasses;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Railways.VehicleClasses.TrainSystem
{
    public class TrainPathQueue : VehiclePathQueue
    {
        private Train train;
        private List<TrainCarriagePathQueue> carriageList = new List<TrainCarriagePathQueue>(5);

        private TrainCarriagePathQueue LastCarriage 
        {
            get => carriageList.Count > 0 ? carriageList[carriageList.Count - 1] : null;
        }

        private Action<Path> onPathCompleted;
        public override Action<Path> OnPathCompleted 
        {
            get => carriageList.Count > 0 ? LastCarriage.OnPathCompleted : onPathCompleted;
            
            set 
            {
                if (carriageList.Count > 0) LastCarriage.OnPathCompleted = value;
                else onPathCompleted = value;
            }
        }

        protected override IPathFollower GetFollower()
        {
            return transform.GetComponentInChildren<VehicleMovement>();
        }

        protected override void Awake()
        {
            base.Awake();
            // With this handler removed, the front's own completion no longer raises
            // OnPathCompleted; the tail carriage's queue raises it instead.
            follower.OnPathCompleted -= CurrentPathCompleted;
            train = transform.GetComponent<Train>();
            train.CarriageManager.OnTrainCarriageAdded += CarriageAdded;
        }

        private void CarriageAdded(TrainCarriage carriage) 
        {
            TrainCarriagePathQueue newCarriage = carriage.gameObject.AddComponent<TrainCarriagePathQueue>();

            SwitchPathCompletedEvent(newCarriage);

            carriageList.Add(newCarriage);
        }

        /// <summary>
        /// Moves the handlers from the current tail, or from this queue when there is no carriage
        /// yet, onto the new carriage and clears them at the old place. This keeps the handlers
        /// only on the newest tail.
        /// </summary>
        private void SwitchPathCompletedEvent(VehiclePathQueue newCarriage) 
        {
            VehiclePathQueue lastQueue = carriageList.Count == 0 ? this : LastCarriage;
            newCarriage.OnPathCompleted = lastQueue.OnPathCompleted;
            lastQueue.OnPathCompleted = null;
        }

        protected override void ChangePath()
        {
            if (queue.Count > 0) 
            {
                foreach (TrainCarriagePathQueue carriageQueue in carriageList) 
                {
                    // Peek rather than Dequeue, because base.ChangePath below still dequeues the
                    // same path for the front. Each carriage records the index at which the front
                    // made the switch.
                    carriageQueue.Add(queue.Peek(), follower.CurrentPathPointIndex);
                }
            }
            base.ChangePath();
        }
    }
}
