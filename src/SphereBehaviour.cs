/*
 * Gives each sphere a random palette colour and a random spin, and fades its colour back and forth
 * to white until StopRotation freezes both.
 */
using UnityEngine;

public class SphereBehaviour : MonoBehaviour
{	
	Vector3 rotationDirection;
	bool rotationActive = true;
	Color[] startingColors = {
		new Color(0.54f, 0.5f, 0.62f),
		new Color(0.62f, 0.61f, 0.31f),
		new Color(0.62f, 0.27f, 0.23f),
		new Color(0.31f, 0.62f, 0.46f),
		new Color(0.62f, 0.42f, 0.25f),
		new Color(0.31f, 0.57f, 0.62f),
		new Color(0.62f, 0.25f, 0.62f),
		new Color(0.32f, 0.22f, 0.32f),
		new Color(0.62f, 0.45f, 0.31f),
		new Color(0.32f, 0.03f, 0f),
		new Color(0f, 0.62f, 0.5f),
	};
	Color startingColor;
	Color color;
	float progress;
	
	
	// Use this for initialization
	void Start ()
	{
		startingColor = startingColors[Random.Range(0, startingColors.Length)];
		GetComponent<Renderer>().material.color = startingColor;
		
		rotationDirection = new Vector3(
			Random.Range(5f, -5f),
			Random.Range(10f, -10f),
			Random.Range(2.5f, -2.5f)
		);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (rotationActive)
		{
			color = Color.Lerp(startingColor, Color.white, progress);
			GetComponent<Renderer>().material.color = color;
			// The PingPong climbs from 0 to 1 over about 1.33 seconds and back, and is used on the
			// next frame.
			progress = Mathf.PingPong(Time.time * 0.75f, 1);
			transform.Rotate(rotationDirection);
		}
	}
	
	void StopRotation()
	{
		rotationActive = false;
	}
}
