/*
 * Animates a water mesh each physics step by raising or lowering each vertex with a sine wave of
 * time and its world x and z. Only vertices within distance of the camera move. Offsets are always
 * computed from the vertices saved at Start, so waves never build up, and normals are recalculated
 * after each write.
 */
using UnityEngine;

public class MakeWave : MonoBehaviour {

	public Camera viewCamera;

	public float scale = 0.1f;
	public float speed = 1.0f;
	public float waveDistance = 1.0f;
	public float noiseStrength = 1.0f;
	public float noiseWalk = 1.0f;
	public float distance = 10.0f;
	private Mesh waterMesh;
	private Vector3[] newVertices;
	private Vector3[] originalVertices;

	void Start () {
		waterMesh = GetComponent<MeshFilter>().mesh;
		originalVertices = waterMesh.vertices;
		// Overrides any camera assigned in the Inspector with the main camera.
		viewCamera = Camera.main;
	}
	
	void FixedUpdate () {
		newVertices = new Vector3[originalVertices.Length];
		for(int i = 0; i < originalVertices.Length; i++){
			Vector3 v = originalVertices[i];
			v = transform.TransformPoint(v);

			if(Vector3.Distance(viewCamera.transform.position, v) < distance){
				v.y += Mathf.Sin((Time.time * speed + Mathf.Sin (v.x) + v.z) / waveDistance) * scale;
			}
			newVertices[i] = transform.InverseTransformPoint(v);
		}

		waterMesh.vertices = newVertices;
		waterMesh.RecalculateNormals();
	}

	float GetWaveYPos(float x_coord, float z_coord){
		float yPos = 0;
		yPos += Mathf.Sin((Time.time * speed + Mathf.Sin(x_coord) + z_coord) / waveDistance) * scale;
		return yPos;
	}

	void OnDestroy(){
		// .mesh gives this object its own mesh copy, so that copy is destroyed here along with the
		// script.
		Destroy (waterMesh);
		waterMesh  = null;
		newVertices = null;
		originalVertices = null;
		Resources.UnloadUnusedAssets ();
	}
}
