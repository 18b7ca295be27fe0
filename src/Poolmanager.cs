/*
 * Keeps two ring buffers of pooled objects for coin pickups: twenty coin copies built in Start,
 * and an effect set filled from the player controller's EffectNew array. Checkcoins credits one or
 * two coins to the UI and mission totals. It then takes the next coin slot and tweens it to the
 * player's collision object, and 0.07 s later Showcoineffect turns on the next effect slot.
 * Playercontrols.Mee must exist when Start runs, and Start must run before any Checkcoins call.
 */
using UnityEngine;

public class Poolmanager : MonoBehaviour {
	
	
	public GameObject Coinsprefab,Coineffectprefab;
	public GameObject[] Effectset,Coinsset;
	public static Poolmanager Mee;
	/// <summary>
	/// Ring indices that advance before use, so the first pickup takes slot 1 and slot 0 is used
	/// only after a wrap.
	/// </summary>
	private int Coincount,Effectcount;
	
	// Use this for initialization
	void Start () {
		
		Mee = this;
		for(int i=0;i<Effectset.Length;i++){
			Effectset[i] = Playercontrols.Mee.EffectNew[i];
		}
		
		for(int i=0;i<Effectset.Length;i++){
			Effectset[i].SetActive(false);
		}
		
		Coinsset = new GameObject[20];
		for(int i=0;i<Coinsset.Length;i++){
			Coinsset[i] = Instantiate(Coinsprefab,Vector3.zero,Quaternion.identity) as GameObject;
			Coinsset[i].SetActive(false);
		}
		
	}
		
	
	public void Checkcoins(Vector3 pos,Vector3 Rot){
		if(Playercontrols.Mee.Coinsoundobj && Playercontrols.Mee.Coinsoundobj.GetComponent<AudioSource>()){
			Playercontrols.Mee.Coinsoundobj.GetComponent<AudioSource>().Play();
		}
		if(!Playercontrols.Mee.Isdouble){
			UIcontrol.Mee.Coinscollected ++;
			if(Missiondata.Obj){
				Missiondata.Obj.Totalcoins ++;
				Missiondata.Obj.Checkmissionstatus("Coin");			
			}
		}else{
			UIcontrol.Mee.Coinscollected +=2;
			if(Missiondata.Obj){
				Missiondata.Obj.Totalcoins +=2;
				Missiondata.Obj.Checkmissionstatus("Coin");			
			}
		}
		UIcontrol.Mee.Coins.text = "" + UIcontrol.Mee.Coinscollected;
		Debug.Log("Showcoins:="+StoreManager.SHOWCOINS());
		// With 20 slots the index runs 1, 2 … 19, then resets to 0.
		if(Coincount<Coinsset.Length-1){
			Coincount++;
		}else{
			Coincount = 0;
		}
		// A slot that is still active is skipped for this pickup, but the coin has already been
		// counted above.
		if(!Coinsset[Coincount].activeSelf){
		Coinsset[Coincount].transform.position = pos;
		Coinsset[Coincount].transform.eulerAngles = Rot;
		Coinsset[Coincount].SetActive(true);					
			iTween.MoveTo(Coinsset[Coincount],iTween.Hash("position",Playercontrols.Mee._Collsionref.transform.position,"time",0.08f,"easetype","Linear","islocal",true));
			Invoke("Showcoineffect",0.07f);
		}
	}
	
	public void Showcoineffect(){
		if(Effectcount<Effectset.Length-1){
			Effectcount++;
		}else{
			Effectcount = 0;
		}
		if(!Effectset[Effectcount].activeSelf){
			Effectset[Effectcount].SetActive(true);
		}
	}
}
