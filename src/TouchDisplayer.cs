using UnityEngine;

public class TouchDisplayer : MonoBehaviour 
{

	
	public RectTransform[] fingerIcons;

	public Canvas guiCanvas;
	
	public bool forceDisable;
	public RectTransform panelRect;
	
	public void Update()
	{

		if(Input.touchCount>0){
			// Icons are indexed by fingerId. Fingers whose id is beyond the icon array are
			// ignored.
			for(int i = 0 ; i < Input.touches.Length ; ++ i) {
	            MoveFingerIcon(Input.touches[i]);
	        }
        }else if(forceDisable){
			for(int i = 0 ; i < fingerIcons.Length ; ++ i) {
	            ToggleFingerIcon(i,false);
	        }        
        }
	}
	
	void ToggleFingerIcon(int id, bool st){
		if(id<fingerIcons.Length){
			EasyTween et=fingerIcons[id].gameObject.GetComponent<EasyTween>();
			if(et!=null){
				if(st){
					et.OpenObject();
				}else{
					et.CloseObject();
				}
			}else{
				fingerIcons[id].gameObject.SetActive(st);
			}
		}
	}
	
	
	void MoveFingerIcon(Touch tc){
		if(tc.fingerId<fingerIcons.Length){ 
			if(tc.phase==TouchPhase.Began){
				ToggleFingerIcon(tc.fingerId,true);
			}else if(tc.phase==TouchPhase.Ended || tc.phase==TouchPhase.Canceled){
				ToggleFingerIcon(tc.fingerId,false);
				return;
			}
			Vector2 posVector=Vector2.zero;
			// Maps screen pixels to panel coordinates centred on the panel. For example, x=540 on
			// a 1080-wide screen with an 800-wide panel gives 400-400=0.
			posVector.x=(tc.position.x/Screen.width)*panelRect.rect.width;
			posVector.x-=panelRect.rect.width/2;
			posVector.y=(tc.position.y/Screen.height)*panelRect.rect.height;
			posVector.y-=panelRect.rect.height/2;
			fingerIcons[tc.fingerId].anchoredPosition=posVector;
		}
	}
	
	public void OnDisable(){
	}

}
