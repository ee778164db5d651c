/*
 * Shows how far the player, each rival car and an optional ghost have come between the start and
 * finish x positions. The coroutine Start waits frame by frame until the race manager, the object
 * tagged Start, the finish and the player car all exist. It then clones the enemy slider once per
 * rival, and clones the progress slider for a ghost. CarsList and ThumbsList are kept
 * index-aligned, so thumb i always shows car i. Update maps each x position into the range 0 to 1
 * and retires rivals whose AI controller has been disabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class CarsPositionsControll : MonoBehaviour {
    private RaceManager rm;
    private float startPos;
    public Slider _progressSlider;
    public Slider _enemySlider;
    public Texture2D DeadIco;
    Transform _car;
    Transform _ghost;
    /// <summary>
    /// Replaced in Start by the finish x; Update reads it only after _car is set, which happens
    /// after this assignment.
    /// </summary>
    float endPos=1;
    /// <summary>
    /// Parallel to CarsList: every add or remove must touch both lists at the same index.
    /// </summary>
    List<Slider> ThumbsList=new List<Slider>();
    List<Car> CarsList=new List<Car>();
    IEnumerator Start () {
	    while (rm == null){
            rm = RaceManager.instance;
            yield return 0;
        }
        var start = GameObject.FindGameObjectWithTag("Start");
        while (start == null) {
            start = GameObject.FindGameObjectWithTag("Start");
            yield return 0;
        }
        var finish = RaceManager.instance.finish;
        while (finish == null) {
            finish = RaceManager.instance.finish;
            yield return 0;
        }
        startPos = start.transform.position.x;
        endPos = finish.transform.position.x;

        // _car is assigned only after startPos and endPos are known, so Update, which waits on
        // _car, never reads the defaults.
        while (rm.car==null){
            yield return 0;
        }
        _car=rm.car;
        foreach (var carTR in rm.carTransforms) {
            // Skips the player and the finish entry, so only rivals get an enemy thumb.
            if(carTR==rm.car || carTR==rm.finish){continue;}
            var thumb=Instantiate(_enemySlider.gameObject);
            thumb.transform.SetParent(_enemySlider.transform.parent);
            thumb.transform.localPosition=_enemySlider.transform.localPosition;
            thumb.transform.localScale=Vector3.one;
            CarsList.Add(new Car());
            CarsList[CarsList.Count-1].transform=carTR;
            CarsList[CarsList.Count-1].aicont=carTR.GetComponent<Car2DAIController>();
            ThumbsList.Add(thumb.GetComponentInChildren<Slider>());
        }
        _ghost=rm.ghost;
        if(_ghost!=null){
            AddGhost(_ghost);
        }
        // The template is hidden once its clones exist, so only the copies are visible.
        _enemySlider.gameObject.SetActive(false);
            
	}
    /// <summary>
    /// A ghost clones the player's slider rather than the enemy template, tinted half transparent
    /// and moved to first sibling so it draws behind the others. It is stored with a null aicont,
    /// so Update never removes it.
    /// </summary>
    public void AddGhost(Transform t){
        var thumb=Instantiate(_progressSlider.gameObject);
        thumb.GetComponent<Slider>().GetComponent<CarsPositionsEnemyHolder>().ObjAlive.GetComponent<Image>().color=new Color(1,1,1,0.5f);
        thumb.transform.SetParent(_progressSlider.transform.parent);
        thumb.transform.localPosition=_progressSlider.transform.localPosition;
        thumb.transform.localScale=Vector3.one;
        thumb.transform.SetAsFirstSibling();
        CarsList.Add(new Car());
        CarsList[CarsList.Count-1].transform=t;
        CarsList[CarsList.Count-1].aicont=null;
        ThumbsList.Add(thumb.GetComponentInChildren<Slider>());
        thumb.transform.Find("pbr").gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	public void Update () {
        if(_car!=null && _progressSlider!=null){

            _progressSlider.value=RawVal(_car);

            // After a removal a is decremented, so the car that shifted into slot a is still
            // updated this frame.
            for (var a = 0; a < CarsList.Count; a++) {
            
                if(CarsList[a].aicont!=null){ 
                    if(CarsList[a]==null || CarsList[a].aicont.enabled==false){
                        CarsList.RemoveAt(a);
                        // The thumb is switched to its dead graphic before it leaves the list, so
                        // it stays on screen frozen at its last value.
                        ThumbsList[a].GetComponent<CarsPositionsEnemyHolder>().SetDead();
                        ThumbsList.RemoveAt(a);
                        a--;
                        continue;
                    }
                }
                ThumbsList[a].value=RawVal(CarsList[a].transform);

            }
        }
	}
    /// <summary>
    /// Fraction of the start-to-finish span covered along x, clamped to 0..1. Example: start 0,
    /// finish 200, car at 50 gives 0.25; a car at 250 gives 1.
    /// </summary>
    public float RawVal(Transform tr){
        return Mathf.Clamp01(((tr.position.x-startPos)/(endPos-startPos)));
    }
    public class Car{
        public Transform transform;
        public Car2DAIController aicont;
    }
}
