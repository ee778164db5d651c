/*
 * Fades the splash camera's background from white to black, then activates the second logo object
 * while the first stays hidden. LoadMenu loads the preloader scene whenever it is called.
 */
using UnityEngine;

public class SplashManager : MonoBehaviour
{
    public GameObject LogoSelrinex;
    public GameObject LogoLorvizo;
    public Camera SplashCamera;

    private bool _isActive;
    private float brightness = 1;
    private float speed = 2;

    private void Awake()
    {
        LogoSelrinex.SetActive(false);
        ShowLorvizoLogo();
    }
    
    public void ShowLorvizoLogo()
    {
        // The fade steps by scaled deltaTime, so a zero time scale would freeze it.
        Time.timeScale = 1;
        _isActive = true;        
    }

    public void LoadMenu()
    {
        Application.LoadLevel("MainPreloader");
    }

    void Update()
    {
        if(_isActive)
        {
            // Starting at 1 with speed 2, brightness goes negative after about 0.5 seconds.
            brightness -= Time.deltaTime * speed;
            SplashCamera.backgroundColor = new Color(brightness, brightness, brightness, 1);
            if(brightness < 0)
            {
                _isActive = false;
                LogoLorvizo.SetActive(true);
            }
        }
    }

}
