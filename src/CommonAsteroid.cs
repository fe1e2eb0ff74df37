/*
 * Gives each asteroid a random sprite from images; the integer upper bound is exclusive, so any
 * index is possible.
 */
using UnityEngine;

public class CommonAsteroid : MonoBehaviour
{
	public Sprite[] images;

	protected void Awake()
	{
		GetComponent<SpriteRenderer>().sprite = images[Random.Range(0, images.Length)];
	}
}
