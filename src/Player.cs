/*
 * Turns the main camera while the mouse is in the outer 15% at either screen edge. A click on an
 * object tagged Element sends it StopRotation and StartBoucing, and such objects message back
 * ElementDestroyed and SetNewBackground. When the count reaches zero, or after six seconds without
 * input, Conclusion shows the prompt. A left click then hides it and destroys every Element, and a
 * right click calls Reset, which spawns 40 more.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Player : MonoBehaviour
{
	float minSpeed = 10, maxSpeed = 50;
	float speed = 10;
	float lastInputTime;
	int ElementCount;
	bool done;
	
	public Text conclusionText;
	public GameObject sphere;
	
	// Use this for initialization
	void Start ()
	{
		Reset();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!done)
		{
			if (Input.mousePosition.x < Screen.width * 0.15f)
			{
				Camera.main.transform.Rotate(new Vector3(0, -1 * speed * Time.deltaTime, 0));
				// Speed rises by 2 per frame at an edge and falls by 10 per frame in the middle,
				// clamped to 10–50, so from 10 it takes 20 edge frames to reach 50.
				speed += 2;
				lastInputTime = Time.time;
			}
			else if (Input.mousePosition.x > Screen.width * 0.85f)
			{
				Camera.main.transform.Rotate(new Vector3(0, 1 * speed * Time.deltaTime, 0));
				speed += 2;
				lastInputTime = Time.time;
			}
			else if (speed > minSpeed)
			{
				speed -= 10;
			}
			speed = Mathf.Clamp(speed, minSpeed, maxSpeed);
			
			if (Input.GetMouseButtonDown(0))
            {
                lastInputTime = Time.time;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 100)) {
					if (hit.collider.tag == "Element")
					{
						hit.collider.SendMessage("StopRotation");
						hit.collider.SendMessage("StartBoucing");
					}
				}
			}
			
			if (Time.time > lastInputTime + 6)
			{
				Conclusion();
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				conclusionText.gameObject.SetActive(false);
				GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Element");
				for (int i = 0; i < gameObjects.Length; i++)
				{
					Destroy(gameObjects[i]);
				}
			}
			else if (Input.GetMouseButtonDown(1))
			{
				Reset();
			}
		}
	}
	
	void ElementDestroyed()
	{
		ElementCount--;
	}
	
	IEnumerator RedrawBackground(Color newColor)
	{
		float progress = 0;
		Color bgColor = Camera.main.backgroundColor;
		while (progress < 1)
		{
			// At 2.5 per second the fade takes about 0.4 seconds.
			progress += 2.5f * Time.deltaTime;
			Camera.main.backgroundColor = Color.Lerp(bgColor, newColor, progress);
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
	
	void SetNewBackground(Color newColor)
	{
		// The string form of StopCoroutine matches the string StartCoroutine, so a new colour
		// replaces any fade still running. The count checked next was already lowered by
		// ElementDestroyed, which BouncingMesh sends first.
		StopCoroutine("RedrawBackground");
		StartCoroutine("RedrawBackground", newColor);
		
		if (ElementCount <= 0)
			Conclusion();
	}
	
	void Conclusion()
	{
		done = true;
		conclusionText.text = "So, this is your mood...\n\nLeft click: yes\nRight click:no";
		conclusionText.gameObject.SetActive(true);
	}
	
	void Reset() {
		done = false;
		conclusionText.gameObject.SetActive(false);
		conclusionText.text = string.Empty;
		StopCoroutine("RedrawBackground");
		Camera.main.backgroundColor = Color.white;
		for (int i = 0; i < 40; i++)
			Instantiate(sphere, new Vector3(Random.Range(5f, 45f) * (Random.value > 0.5f ? 1 : -1), Random.Range(2f, 10f), Random.Range(5f, 40f) * (Random.value > 0.5f ? 1 : -1)), Quaternion.identity);
		ElementCount = GameObject.FindGameObjectsWithTag("Element").Length;
		lastInputTime = Time.time;
	}
}
