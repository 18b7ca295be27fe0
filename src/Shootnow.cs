/*
 * While enabled, casts a 100-unit ray forward every Shootrate seconds and flickers the bullet
 * sprite every 0.05 s. When the ray hits an AI-tagged object, it calls CarExplosion on the
 * EnemyCar found on that object or its parent. Disabling cancels both repeats.
 */
using UnityEngine;

public class Shootnow : MonoBehaviour {

	[HideInInspector]
	public float Shootrate = 0.5f;
	public Sprite[] Bulletsprites;
	public SpriteRenderer Bulletobj;
		
	LayerMask Ignorelayer;
	RaycastHit hit;
	
	
	void OnEnable(){
		
		InvokeRepeating("Shootnowfunc",0.0f,Shootrate);
		InvokeRepeating("ChangeBullet",0.0f,0.05f);
		// Masks in every layer except layer 1, so the ray passes through objects on that layer.
		Ignorelayer = 1<<1;
		Ignorelayer = ~Ignorelayer;
		
	}
	
	void ChangeBullet(){
		Bulletobj.sprite = Bulletsprites[ Random.Range(0,Bulletsprites.Length)];
	}
	
	void Shootnowfunc(){

		Debug.DrawRay(transform.position,transform.forward*100,Color.red);
		
		if(Physics.Raycast(transform.position,transform.forward,out hit,100.0f,Ignorelayer)){
			Debug.Log("Hit :="+hit.transform.tag);
			if(hit.transform.tag=="AI"){
				
				print ("Shooting...");
				if(hit.transform.gameObject.GetComponent<EnemyCar>()){
					hit.transform.gameObject.GetComponent<EnemyCar>().CarExplosion();
				}else if(hit.transform.parent.gameObject.GetComponent<EnemyCar>()){
					hit.transform.parent.gameObject.GetComponent<EnemyCar>().CarExplosion();
				}
				
			}			
		}

	}
	
	void OnDisable(){
		CancelInvoke();
	}
	
	
}
