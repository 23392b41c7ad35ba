/*
 * Creates a textured plane from the prefab and keeps it at a fixed distance from this object,
 * scaled to the screen's aspect ratio. Start builds and textures it once, and Update re-applies
 * the placement every frame so it follows this object and screen resizes.
 */
using UnityEngine;

public class Background : MonoBehaviour {
    public static Background Instance = null;

    public Transform m_prefabPlane = null;
    public Texture m_BackgroundImage = null;

    private Transform m_plane = null;
    public float m_BackgroundScale = 115.2f;

    private float m_dist = 1000;

    void Awake() {
        Instance = this;
    }

	// Use this for initialization
	void Start () {
        float w = Screen.width;
        float h = Screen.height;

        m_plane = (Transform) Object.Instantiate(m_prefabPlane);
        {
            Vector3 e = transform.eulerAngles;
            e.x -= 90;
            m_plane.eulerAngles = e;

            m_plane.Rotate(0, 180, 0);
        }
        m_plane.position = transform.position;
        // Translate defaults to the plane's own axes, so this offset depends on the rotation set
        // just above.
        m_plane.Translate(0, -m_dist, 0);
        // On 1920x1080 the width becomes about 1.78 * 115.2 ≈ 204.8 while depth stays 115.2.
        m_plane.localScale = new Vector3((w / h) * m_BackgroundScale, 1, m_BackgroundScale);

        // Writing to sharedMaterial changes the material for every renderer that uses it.
        m_plane.renderer.sharedMaterial.mainTexture = m_BackgroundImage;
        m_plane.renderer.sharedMaterial.SetTexture("_BumpMap", m_BackgroundImage);
       
	}
	
	// Update is called once per frame
	void Update () {
        ForceUpdate();
	}

    /// <summary>
    /// Needs Start to have run first, because m_plane is null until then.
    /// </summary>
    public void ForceUpdate() 
    {
        float w = Screen.width;
        float h = Screen.height;

        {
            Vector3 e = transform.eulerAngles;
            e.x -= 90;
            m_plane.eulerAngles = e;

            m_plane.Rotate(0, 180, 0);
        }
        m_plane.position = transform.position;
        m_plane.Translate(0, -m_dist, 0);
        m_plane.localScale = new Vector3((w / h) * m_BackgroundScale, 1, m_BackgroundScale);
    }
}
