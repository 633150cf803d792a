using UnityEngine;

/// <summary>
/// Launches orcCount copies of rusherTemplate, one every staggerCount frames, each shifted along x
/// within range, with target z and speed varied by up to 5 percent. After that it activates one
/// inactive child per frame and then disables itself.
/// </summary>
public class StaggeredLauncher : MonoBehaviour
{
	public GameObject rusherTemplate;
	public int orcCount;
	public int staggerCount;
	public Vector2 range;
	
	private int launchedOrcCounter = 0;
	private int skipCounter = 0;

	void Update()
	{
		if ((launchedOrcCounter < orcCount) && (rusherTemplate != null)) {
			// With staggerCount 3, launches happen on frames 3, 6 and 9; a value of 1 or less
			// launches every frame.
			if (++skipCounter < staggerCount) {
				return;
			}
			skipCounter = 0;
			GameObject go = (GameObject) Instantiate(rusherTemplate);
			go.transform.position = this.transform.position + new Vector3(Random.Range(this.range.x, this.range.y), 0, 0);
			SimpleMovementController smc = (SimpleMovementController) go.GetComponent(typeof(SimpleMovementController));
			smc.target.x = go.transform.position.x;
			smc.target.z *= Random.Range(0.95f, 1.05f);
			smc.speed *= Random.Range(0.95f, 1.05f);
			++launchedOrcCounter;
		} else {
			foreach (Transform child in this.transform) {
				if (!child.gameObject.active) {
					child.gameObject.SetActiveRecursively(true);
					return;
				}
			}
			enabled = false;
		}
	}
}
