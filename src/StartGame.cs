using UnityEngine;

public class StartGame : MonoBehaviour{
	 
	// Use this for initialization.
     void Start(){
        Kongregate.LoadAPI();
	}
	
	// Update is called once per frame.
	void Update () {
        // Poll every frame until the logo scene has finished streaming, because loading it any
        // earlier fails.
        if(Application.CanStreamedLevelBeLoaded("StartLogo"))
            Application.LoadLevel("StartLogo");
	}
}
