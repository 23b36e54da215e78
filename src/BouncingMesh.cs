/*
 * Makes a mesh shiver by adding random offsets to its vertices every frame, and periodically snaps
 * it back to the shape cached in Start through a Reshape coroutine that restarts itself.
 * StartBoucing is received by message and starts this once per object. It also tells the main
 * camera an element was destroyed and passes it a background colour halfway between the current
 * one and this object's colour.
 */
using UnityEngine;
using System.Collections;

public class BouncingMesh : MonoBehaviour {
	public bool startWhenAwake = true;
	public bool destroyAfterFirstLoop;
	public float recoveryTime = 0.5f;
	public float pauseBeforeRecoveryDelayMin = 0.01f;
	public float pauseBeforeRecoveryDelayMax = 0.02f;
	public float minX, maxX, minY, maxY, minZ, maxZ;
	Vector3[] initialVertices;
	bool canFlick = true;
	bool started = false;
	bool destroyed = false;
	
	Transform playerTransform;
	
	void Start() {
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		initialVertices = mesh.vertices;
		if (startWhenAwake)
		{
			StartCoroutine("Reshape");
			started = true;
		}
	}
	
	void StartBoucing() 
	{
		// The flag stops repeated clicks from restarting the loop or counting the same object
		// twice.
		if (!destroyed)
		{
			destroyed = true;
			StartCoroutine("Reshape");
			started = true;
			GetComponent<AudioSource>().Play(); 
			Camera.main.SendMessage("ElementDestroyed");
			Color c1 = Camera.main.backgroundColor;
			Color c2 = GetComponent<Renderer>().material.color;
			Camera.main.SendMessage("SetNewBackground", Color.Lerp(c1, c2, 0.5f));
		}
		
	}

	void Update() {
		if (!started)
			return;
		
		transform.localRotation = new Quaternion(0, transform.localRotation.y, transform.localRotation.z, transform.localRotation.w);
		if (canFlick)
		{
			Mesh mesh = GetComponent<MeshFilter>().mesh;
			Vector3[] vertices = mesh.vertices;
			for (int i = 0; i < vertices.Length; i++) {
				// Offsets add to the previous frame's vertices, so the shape keeps drifting
				// further until Reshape restores initialVertices.
				vertices[i] += new Vector3(
					Random.Range(minX, maxX),
					Random.Range(minY, maxY),
					Random.Range(minZ, maxZ)
				);
			}
			mesh.vertices = vertices;
			mesh.RecalculateNormals();
		}
	}
	
	IEnumerator Reshape() {
		transform.rotation = Quaternion.identity;
		
		yield return new WaitForSeconds(recoveryTime);
		
		if (destroyAfterFirstLoop)
			Destroy(gameObject);
		
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.vertices = initialVertices;
		mesh.RecalculateNormals();
		canFlick = false;
		
		yield return new WaitForSeconds(Random.Range(pauseBeforeRecoveryDelayMin, pauseBeforeRecoveryDelayMax));
		
		canFlick = true;
		StartCoroutine("Reshape");
	}

}
