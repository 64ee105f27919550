/*
 * Reports a follower's Path, direction and point index, plus a completion callback.
 */
using System;

namespace Railways.PathClasses {
  public interface IPathFollower {
    Path CurrentPath { get; set; }
    Direction CurrentDirection { get; }
    int CurrentPathPointIndex { get; }
    Action OnPathCompleted { get; set; }
  }
}
