/*
 * Holds the paths a vehicle will follow next and feeds them to its IPathFollower one at a time.
 * Awake subscribes to the follower's completion in two steps: first it raises OnPathCompleted,
 * then it advances to the next queued path. Add enqueues a path, clearing the queue first when the
 * path is a connector. It switches at once unless the vehicle is currently on a connector.
 * Subclasses override the follower lookup and the switching steps.
 */
using Railways.PathClasses;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Railways.VehicleClasses
{
    public class VehiclePathQueue : MonoBehaviour
    {
        protected Queue<Path> queue = new Queue<Path>();

        protected IPathFollower follower;

        public Path[] ToArray() 
        {
            return queue.ToArray();
        }

        public Path LastAddedPath { get; private set;}

        public virtual Action<Path> OnPathAdded { get; set; }
        public virtual Action<Path> OnPathCompleted { get; set; }
        public virtual Action<Path> OnPathDeleted { get; set; } 


        protected virtual void Awake() 
        {
            // The queue is recreated here, so anything enqueued before Awake is discarded.
            queue = new Queue<Path>();
            follower = GetFollower();

            if (follower == null) 
            {
                Debug.LogError("Vehicle Movement Is Not Attached. Deactivating");
                enabled = false;
                return;
            }

            // The order of these two subscriptions matters: the completion event reports the path
            // just finished before ChangePath replaces the follower's current path.
            follower.OnPathCompleted += CurrentPathCompleted;
            follower.OnPathCompleted += ChangePath;
        }

        protected virtual IPathFollower GetFollower() 
        {
            return GetComponent<VehicleMovement>();
        }

        public virtual void Add(Path path) 
        {
            if (path == null) return;

            CheckIfNeedToReset(path);
            queue.Enqueue(path);

            CheckIfToChangePath();
            OnPathAdded?.Invoke(path);
            LastAddedPath = path;
        }

        protected virtual void CheckIfNeedToReset(Path addedPath) 
        {
            if (addedPath.PathType == Path.Type.Connector) 
            {
                ResetQueue();
            }
        }

        protected virtual void CheckIfToChangePath() 
        {
            // While the vehicle is on a connector, a new path waits until the connector completes
            // and its completion handler calls ChangePath.
            if (follower.CurrentPath.PathType != Path.Type.Connector) 
            {
                ChangePath();
            }
        }

        protected virtual void ChangePath() 
        {
            if (queue.Count > 0) 
            {
                Path path = queue.Dequeue();
                follower.CurrentPath = path;
            }
        }

        protected virtual void CurrentPathCompleted() 
        {
            OnPathCompleted?.Invoke(follower.CurrentPath);
        }

        public virtual void ResetQueue() 
        {
            // When there are listeners, each removed path is reported one by one so they can
            // despawn it; otherwise the queue is simply cleared.
            if (OnPathDeleted != null) 
            {
                while (queue.Count > 0) 
                {
                    OnPathDeleted(queue.Dequeue());
                }
            }
            else 
            {
                queue.Clear(); 
            }
        }
    }
}
