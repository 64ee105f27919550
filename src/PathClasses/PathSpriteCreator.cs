using UnityEngine;


namespace Railways.PathClasses {
	/// <summary>
	/// Use this to create sprite line from Path.
	/// </summary>
	public class PathSpriteCreator : MonoBehaviour {
    /// <summary>
    /// Seconds for a full fade. Zero ends the fade in one frame.
    /// </summary>
    [SerializeField] float FadeDuration = 1;

    /// <summary>
    /// Reference to Path attached to same gameobject. Auto calculated if null.
    /// </summary>
    Path path;

    PerformantList<Vector3> points;

    [SerializeField] PerformantLineRenderer line;
    [SerializeField] Color lineColor;

    Color neededColor;
    float timer;

    public float GetFadeDuration() {
      return FadeDuration;
    }

    void GetPath() {
      path = GetComponent<Path>();
    }

    void Awake() {
      // Starting capacity only.
      line.Initialise(1000);
      points = new PerformantList<Vector3>(1000);
    }

    void OnEnable() {
      neededColor = lineColor;
      // A timer of 1 or more means no fade is running.
      timer = 1;
    }

    /// <summary>
    /// Creates the line sprite from path.
    /// </summary>
    public void CreateSprite() {
      if(path == null) {
        GetPath();
      }
      // Takes the PathPoints list itself, replacing the one made in Awake.
      points = path.GetPathPoints().ToList();
      line.SetPositions(points);
      line.Color = lineColor;
    }
    public void FadeOut() {
      neededColor = lineColor;
      neededColor.a = 0;

      // Restarts the fade from lineColor's alpha.
      timer = 0;
    }

    void Update() {
      if(timer < 1) {
        // Normalised 0–1 over FadeDuration.
        timer += Time.deltaTime / FadeDuration;
        var newColor = lineColor;
        newColor.a = Mathf.Lerp(lineColor.a, 0, timer);
        line.Color = newColor;
      }
    }
  }
}
