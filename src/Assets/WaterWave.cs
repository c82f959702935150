/*
 * Animates the height of a mesh's vertices as the sum of two travelling waves, each with its own
 * amplitude, angular speed, wavelength, phase and direction. Start takes the vertex array once,
 * and FixedUpdate rewrites y in place and pushes the array back to the mesh. Vertices farther than
 * maxEyelength from eyepos, or from the main camera when none is set, are skipped and keep their
 * last height.
 */
using UnityEngine;

public class WaterWave : MonoBehaviour {

    public float amp_1;
    public float omega_1;
    public float length_1;
    public float phase_1;
    public float amp_2;
    public float omega_2;
    public float length_2;
    public float phase_2;
    public Transform eyepos;

    public Vector3 waveDirection_1 = new Vector3(5f, 0f, 4f);
    public Vector3 waveDirection_2 = new Vector3(5f, 0f, -4f);
    
    //add distance culling 
    public float maxEyelength = 15f; //very far distance from eye->plane will not work

    #region Caching
    float waveMag_1;
    float waveMag_2;

    Mesh waveMesh;
    Vector3[] vertices;
    #endregion
    #region Unity Method
    void Start()
    {
        MeshFilter mf = transform.GetComponent<MeshFilter>();
        waveMesh = mf.mesh;
        vertices = waveMesh.vertices;
        // Directions are normalized so that the dot products give distance along each wave.
        waveDirection_1.Normalize();
        waveDirection_2.Normalize();
        if (eyepos == null)
            eyepos = Camera.main.transform;
    }
    void OnDestroy()
    {
        vertices = null;
        waveMesh = null;
    }
    void FixedUpdate()
    {
        // Wave number from wavelength: a length of 4 gives 2π / 4 ≈ 1.57.
        waveMag_1 = 2 * Mathf.PI / length_1;
        waveMag_2 = 2 * Mathf.PI / length_2;
        Vector3 eye = eyepos.position;
        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 v = vertices[i];
            float diff = (eye - transform.TransformPoint(v)).magnitude;
            if(diff < maxEyelength)
            {
                float effectAmp1 = amp_1;
                float effectAmp2 = amp_2;
                // Vertices with local z below -3 get 20% of the amplitude, and those from -3 up to
                // -1 get 60%.
                if (v.z < -3f)
                {
                    effectAmp1 *= 0.2f;
                    effectAmp2 *= 0.2f;
                }
                else if(v.z < -1f)
                {
                    effectAmp1 *= 0.6f;
                    effectAmp2 *= 0.6f;
                }
                Vector3 originPos = new Vector3(v.x, 0, v.z);
                // Shifts the sample point back along each direction by that wave's horizontal
                // offset, scaled by amplitude over wave number. Only the height is then taken from
                // the shifted point, and the vertex's x and z stay as they were.
                originPos -= (waveDirection_1 / waveMag_1) * effectAmp1 * Mathf.Sin(Vector3.Dot(waveDirection_1, originPos) - omega_1 * Time.time + phase_1 * Mathf.Deg2Rad) +
                          (waveDirection_2 / waveMag_2) * effectAmp2 * Mathf.Sin(Vector3.Dot(waveDirection_2, originPos) - omega_2 * Time.time + phase_2 * Mathf.Deg2Rad);
                vertices[i].y = Mathf.Cos(Vector3.Dot(waveDirection_1, originPos) - omega_1 * Time.time) * effectAmp1 + Mathf.Cos(Vector3.Dot(waveDirection_2, originPos) - omega_2 * Time.time) * effectAmp2;
            }
        }
        waveMesh.vertices = vertices;
    }
    #endregion
}
