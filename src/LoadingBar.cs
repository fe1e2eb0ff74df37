/*
 * Slides a bar filler horizontally to barWidth times targetPosition, easing there each frame with
 * SmoothDamp. Values come directly from SetBarValue or in partition-sized steps from
 * LoadPartition.
 */
using UnityEngine;

public class LoadingBar : MonoBehaviour {

	public float targetPosition;

	private Vector3 currentPos;
	private Vector3 targetPos;

	private float barWidth;
	private int partitions = 10;

	public float smoothDeltaTime = 0.5F;
	private Vector3 velocity = Vector2.zero;

	private void Awake()
	{
		targetPosition = 0;
		// Width is read once in Awake, so later resizing does not change the travel.
		barWidth = this.GetComponent<RectTransform> ().sizeDelta.x;
	}

	private void Update(){
		Move();
	}

	private void Move () {
		currentPos = this.transform.localPosition;
		targetPos = new Vector3(barWidth * targetPosition, 0, 0);

		// SmoothDamp is skipped once the filler sits exactly at the target.
		if (currentPos != targetPos) {
			this.transform.localPosition = Vector3.SmoothDamp (currentPos, targetPos, ref velocity, smoothDeltaTime);
		}
	}
		
	/// <summary>
	/// Not clamped; values above 1 move the filler past the bar's width.
	/// </summary>
	public void SetBarValue(float value)
	{
		targetPosition = value;
	}

	public void SetPartitionsCant(int value){
		partitions = value;
	}

	public void LoadPartition(){
		// With the default 10 partitions, ten calls fill the bar. The value is capped at 1, and
		// zero partitions gives infinity, which is then capped to 1.
		targetPosition += 1f / partitions;
		if (targetPosition > 1)
			targetPosition = 1;
	}

	public void SetSmoothValue(float value)
	{
		smoothDeltaTime = value;
	}
}
