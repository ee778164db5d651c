using UnityEngine;

public class ScalerForIPhoneX : MonoBehaviour {
	//positive x moves to the right; the offset is applied only on iPhone X
	public Vector3 position;
	
	public GameObject ObjectForChangePosition;
	
	void Start(){
		if(ThisPlatform.IsIphoneX)
		{
			if(ObjectForChangePosition == null)
			      {ObjectForChangePosition = gameObject;}
			
			RectTransform rect = ObjectForChangePosition.GetComponent<RectTransform>();

			rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x + position.x, rect.anchoredPosition3D.y + position.y, rect.anchoredPosition3D.z + position.z);
		}
	}
}
