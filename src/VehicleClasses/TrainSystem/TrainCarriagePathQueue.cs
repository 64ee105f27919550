/*
 * Keeps a carriage's path queue and switches paths by position along the track rather than on path
 * completion. Each queued path is paired with the path-point index the front was at when it
 * switched. FixedUpdate compares the carriage's own point index with the pending index and changes
 * path once the carriage reaches it, so carriages turn at the same spot the front did. A
 * ChangeOnIndex of -1 means no switch is pending.
 */
using Railways.PathClasses;
using Railways.VehicleClasses;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Railways.VehicleClasses.TrainSystem
{
    public class TrainCarriagePathQueue : VehiclePathQueue
    {
        /// <summary>
        /// A switch fires only while the carriage is within five points past the target index,
        /// counted in the direction of travel.
        /// </summary>
        private const int CHANGEPATH_RANGE_MAX = 5;
        
        protected Queue<int> changeOnIndexQueue = new Queue<int>();

        public int ChangeOnIndex { get; set;} = -1;

        public IPathFollower Follower() 
        {
            return follower;
        }

        protected override void Awake()
        {
            base.Awake();
            // Removing the base completion handler leaves FixedUpdate as the only trigger for path
            // changes on a carriage.
            follower.OnPathCompleted -= ChangePath;
        }

        public void Add(Path path, int index) 
        {
            queue.Enqueue(path);
            changeOnIndexQueue.Enqueue(index);
            SetChangeOnIndex();
        }

        /// <summary>
        /// The first index is taken only when none is pending; later indexes wait in the queue
        /// until UpdateChangeOnIndex takes them.
        /// </summary>
        private void SetChangeOnIndex() 
        {
            if (ChangeOnIndex == -1) 
            {
                ChangeOnIndex = changeOnIndexQueue.Dequeue();
            }
        }

        private void FixedUpdate() 
        {
            if (ChangeOnIndex != -1 && ToChangePath()) 
            {
                ChangePath();
                UpdateChangeOnIndex();
            }
        }

        private void UpdateChangeOnIndex() 
        {
            if (changeOnIndexQueue.Count > 0) 
            {
                ChangeOnIndex = changeOnIndexQueue.Dequeue();
            }
            else 
            {
                ChangeOnIndex = -1;
            }
        }

        private bool ToChangePath() 
        {
            int currentPathPointDiff = follower.CurrentPathPointIndex - ChangeOnIndex;

            // Connector paths always use the forward range. Example with a target of 20: moving
            // forward, indexes 20 to 24 switch and 25 does not; moving backward on a normal path,
            // indexes 20 down to 16 switch.
            if (follower.CurrentPath.PathType == Path.Type.Connector || follower.CurrentDirection == Direction.Forward) 
            {
                return currentPathPointDiff >= 0 && currentPathPointDiff < CHANGEPATH_RANGE_MAX;
            }

            return currentPathPointDiff <= 0 && currentPathPointDiff > -CHANGEPATH_RANGE_MAX;
        }

        protected override void ChangePath()
        {
            base.ChangePath();
        }

        public override void ResetQueue()
        {
            base.ResetQueue();
            changeOnIndexQueue.Clear();
            ChangeOnIndex = -1;
        }

        /// <summary>
        /// The other queue's pending ChangeOnIndex has already been dequeued, so it pairs with the
        /// first queued path. Each later path pairs with the index stored one position earlier.
        /// </summary>
        public void CopyQueueFrom(TrainCarriagePathQueue otherQueue) 
        {
            Path[] pathQueue = otherQueue.ToArray();
            int[] changeOnIndexQueue = otherQueue.changeOnIndexQueue.ToArray();

            for (int i = 0; i < pathQueue.Length; i++) 
            {
                if (i == 0) 
                {
                    Add(pathQueue[i], otherQueue.ChangeOnIndex);
                }
                else if (i - 1 < changeOnIndexQueue.Length) 
                {
                    Add(pathQueue[i], changeOnIndexQueue[i - 1]);
                }
            }
        }
    }
}
