/*
 * Shows an icon for each touch, picked by finger id, over a UI panel. A touch that begins opens
 * its icon, one that ends or is cancelled closes it, and the others move it to the touch's place
 * on the panel. Icons use EasyTween to open and close when they have it and are simply turned on
 * and off when not. With forceDisable set, every icon is hidden while no finger is down.
 */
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
			for(int i = 0 ; i < Input.touches.Length ; ++ i) {
	            MoveFingerIcon(Input.touches[i]);
	        }
        }else if(forceDisable){
			for(int i = 0 ; i < fingerIcons.Length ; ++ i) {
	            ToggleFingerIcon(i,false);
	        }        
        }
	}
	
	void ToggleFingerIcon(int id, bool show){
		if(id<fingerIcons.Length){
			EasyTween tween=fingerIcons[id].gameObject.GetComponent<EasyTween>();
			if(tween!=null){
				if(show){
					tween.OpenObject();
				}else{
					tween.CloseObject();
				}
			}else{
				fingerIcons[id].gameObject.SetActive(show);
			}
		}
	}
	
	
	void MoveFingerIcon(Touch touch){
		// Fingers whose id is beyond the icon array are ignored.
		if(touch.fingerId<fingerIcons.Length){ 
			if(touch.phase==TouchPhase.Began){
				ToggleFingerIcon(touch.fingerId,true);
			}else if(touch.phase==TouchPhase.Ended || touch.phase==TouchPhase.Canceled){
				ToggleFingerIcon(touch.fingerId,false);
				// Ends here so an ended touch does not move the icon it just closed.
				return;
			}
			Vector2 posVector=Vector2.zero;
			// Scales the screen position to the panel and moves the origin to its centre: on a
			// 1920-pixel-wide screen, x 960 with a panel width of 800 gives 400 - 400 = 0.
			posVector.x=(touch.position.x/Screen.width)*panelRect.rect.width;
			posVector.x-=panelRect.rect.width/2;
			posVector.y=(touch.position.y/Screen.height)*panelRect.rect.height;
			posVector.y-=panelRect.rect.height/2;
			fingerIcons[touch.fingerId].anchoredPosition=posVector;
		}
	}
	
	public void OnDisable(){
	}

}
