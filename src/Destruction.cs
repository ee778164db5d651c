using UnityEngine;

public class Destruction : MonoBehaviour {
    private bool destroyToggle = false;
    public ParticleSystem par;
	// Use this for initialization
	void Start () {
	
        // Possibility to get all HillNodes in the scene, if you want to 
        // offer a interactive level editor, or if you want to get a hint which nodes can be modified
        EasyHill2DManager.Instance().getAllHill2DNodes();
	}
	
	// Update is called once per frame
	void Update () {

        // Handle both Mouse and Touch Destruction
        if (Input.GetMouseButtonDown(0))
        {
            // Needs a Camera on this GameObject to map the click into world space.
            Vector3 pos = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
            EasyHill2DManager.Instance().DestructSegmentCircle(pos.x, pos.y, 5f, 0.2f);
            Instantiate(par, pos, Quaternion.identity).gameObject.SetActive(true);
        }
        // A touch also reports a mouse click by default, so it is handled above once.
        else if (Input.touchCount > 0)
        {
            // Only the Began phase counts, so a held finger destroys once rather than every frame.
            if (Input.GetTouch(0).phase == TouchPhase.Began) 
            { 
            Vector3 pos = GetComponent<Camera>().ScreenToWorldPoint(Input.touches[0].position);
            EasyHill2DManager.Instance().DestructSegmentCircle(pos.x, pos.y, 5f, 0.2f);
            // The copy is activated so the effect plays even if par itself is inactive.
            Instantiate(par, pos, Quaternion.identity).gameObject.SetActive(true);
            }
        }

        if (Input.GetKeyUp(KeyCode.Escape)) 
        {
            Application.Quit();
        }
	}

    void OnGUI()
    {
        GUI.Label(new Rect(25, 25, 400, 200), "Click or Touch on the terrain to destroy it.");
    }
}
